/*
 * Tests ComputerInfo against the machine the tests run on. Its results are compared with values
 * read separately from Environment, IPAddress and DriveInfo, rather than with fixed expected
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;

namespace BRARENEX.Common.Tests
{
    public class ComputerInfoTests
    {
        [Fact]
        public void GetComputerBasicInfo_FillsItsFieldsFromThisMachine()
        {
            ComputerInfo info = new ComputerInfo();
            info.GetComputerBasicInfo();

            foreach (string field in new[] { info.CpuID, info.MacAddress, info.IpAddress, info.DiskID, info.LoginUserName, info.SystemType, info.TotalPhysicalMemory })
            {
                Assert.False(string.IsNullOrEmpty(field));
                // Each field must be neither empty nor the literal text unknow.
                Assert.NotEqual("unknow", field);
            }
            Assert.EndsWith(Environment.UserName, info.LoginUserName);
            Assert.True(IPAddress.TryParse(info.IpAddress, out _));
            Assert.True(long.Parse(info.TotalPhysicalMemory) > 0);
            // GetServerIP must return text that parses as an IP address, while
            // GetCPULogicalProcessorsNumber must equal the runtime's processor count.
            Assert.True(IPAddress.TryParse(info.GetServerIP(), out _));
            Assert.Equal(Environment.ProcessorCount, info.GetCPULogicalProcessorsNumber());
        }

        [Fact]
        public void GetComputerRealTimeInfo_ReadsMemory_AndPingsTheMaster()
        {
            ComputerInfo info = new ComputerInfo();
            info.GetComputerRealTimeInfo("127.0.0.1");

            Assert.True(info.AvailableMemory > 0);
            Assert.True(info.PhysicalMemory >= info.AvailableMemory);
            Assert.True(info.NetDelay >= 0);

            info.GetComputerRealTimeInfo(null);
            // With a null master address, no ping is measured and NetDelay is -1.
            Assert.Equal(-1, info.NetDelay);
        }

        [Fact]
        public void GetComputerDisk_CountsTheReadyDrivesOfTheList()
        {
            ComputerInfo info = new ComputerInfo();
            info.GetComputerDisk(new List<string> { "/" });

            // The expected count is taken over every ready drive that DriveInfo reports, so the
            // one-entry list does not limit it here.
            Assert.Equal(DriveInfo.GetDrives().Count(d => d.IsReady), info.DriveCount);
            Assert.Contains("/,", info.DriveDisk);
            // sizes in megabytes, to two decimals
            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady))
            {
                // Sizes are in megabytes with two decimals: for example, 10737418240 bytes gives
                // 10737418240 / 1024 / 1024 = 10240, written as 10240.00.
                Assert.Contains(drive.Name + "," + (drive.TotalSize / 1024.0 / 1024).ToString("0.00") + ",", info.DriveDisk);
            }

            // A list with only C matches no ready drive here, so the count is 0 and DriveDisk
            // stays null rather than empty.
            info.GetComputerDisk(new List<string> { "C" });
            Assert.Equal(0, info.DriveCount);
            Assert.Null(info.DriveDisk);
        }
    }
}
