/*
 * Gathers hardware, network and disk facts about the local Windows machine, mostly through WMI
 * queries, and stores them in properties for transfer. GetComputerBasicInfo fills the identity
 * properties by calling each Get* reader in turn. GetComputerRealTimeInfo refreshes the memory
 * figures and a ping delay to a given host. GetComputerDisk builds a text summary of chosen
 * drives. Most readers catch their own errors and return a fallback, usually the string "unknow",
 * while the refresh methods let WMI, ping and drive errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;

namespace BRARENEX.Common
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization, so SystemTime,
    /// DriveCount and DriveDisk are not carried.
    /// </summary>
    [DataContract]
    public class ComputerInfo
    {
        /// <summary>
        /// Every string property stays null until GetComputerBasicInfo or a caller sets it.
        /// </summary>
        public ComputerInfo()
        { }
        /// <summary>
        /// 处理器ID
        /// </summary>
        [DataMember]
        public String CpuID { get; set; }
        /// <summary>
        /// MAC地址
        /// </summary>
        [DataMember]
        public String MacAddress { get; set; }
        /// <summary>
        /// 硬盘ID
        /// </summary>
        [DataMember]
        public String DiskID { get; set; }
        /// <summary>
        /// 服务器IP
        /// </summary>
        [DataMember]
        public String IpAddress { get; set; }
        /// <summary>
        /// 用户登陆名
        /// </summary>
        [DataMember]
        public String LoginUserName { get; set; }

        /// <summary>
        /// 计算机名
        /// </summary>
        [DataMember]
        public String ComputerName { get; set; }

        /// <summary>
        /// 系统类型
        /// </summary>
        [DataMember]
        public String SystemType { get; set; }

        /// <summary>
        /// 总物理内存
        /// </summary>
        [DataMember]
        public String TotalPhysicalMemory { get; set; }

        /// <summary>
        /// 获取CPU编号
        /// </summary>
        /// <returns></returns>
        public string GetCpuID()
        {
            try
            {
                String cpuInfo = "";
                ManagementClass mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();

                // Each pass overwrites cpuInfo, so the last processor listed supplies the ID. With
                // no instances the empty string is returned.
                foreach (ManagementObject mo in moc)
                {
                    // A null ProcessorId makes ToString throw, which lands in the catch and yields
                    // "unknow".
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                }
                moc = null;
                mc = null;
                return cpuInfo;
            }
            catch
            {
                return "unknow";
            }
            finally
            {

            }
        }

        /// <summary>
        /// Reads NumberOfLogicalProcessors from Win32_ComputerSystem, and the using blocks dispose
        /// the searcher and its results. Returns 0 when the query yields no rows.
        /// </summary>
        public int GetCPULogicalProcessorsNumber()
        {
            try
            {
                int retCPUNum = 0;
                using (ManagementObjectSearcher mosCPU=
                    new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
                using (ManagementObjectCollection mocCPU = mosCPU.Get())
                {
                    foreach (ManagementObject moCPU in mocCPU)
                    {
                        // A null property value throws on ToString and a non-numeric one throws in
                        // int.Parse; both end in the catch below.
                        retCPUNum = int.Parse(moCPU["NumberOfLogicalProcessors"].ToString());
                    }
                }
                return retCPUNum;
            }
            catch (Exception)
            {
                // Any failure returns the fixed count 8 instead of an error marker.
                return 8;//defafult set as 8
            }
        }

        /// <summary>
        /// 获取MAC地址
        /// </summary>
        /// <returns></returns>
        public string GetMacAddress()
        {
            try
            {
                String macInfo = "";
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {

                    // Only adapters with IP enabled count. The first one in WMI enumeration order
                    // supplies the address and the loop stops, so with several such adapters the
                    // result follows that order.
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        macInfo = mo["MacAddress"].ToString();
                        break;
                    }
                }
                moc = null;
                mc = null;
                // Returns the empty string, not "unknow", when no adapter has IP enabled.
                return macInfo;
            }
            catch
            {
                return "unknow";
            }
            finally
            {

            }
        }

        /// <summary>
        /// 获取IP地址
        /// </summary>
        /// <returns></returns>
        public string GetIPAddress()
        {
            try
            {
                String ipInfo = "";
                // 使用 Win32_NetworkAdapterConfiguration 获取IP地址信息
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // 如果网卡状态为启用（Up）则取出 IP地址
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        // 读取 IpAddress 项的数据
                        Array ar;
                        // The WMI property is an array, and only its first entry is taken. A null
                        // array or an empty one throws here and sends control to the GetServerIP
                        // fallback.
                        ar = (Array)(mo.Properties["IpAddress"].Value);
                        ipInfo = ar.GetValue(0).ToString();
                        break;
                    }
                }
                moc = null;
                mc = null;
                // Returns the empty string when no adapter has IP enabled. The fallback runs only
                // on an exception.
                return ipInfo;
            }
            catch
            {
                return GetServerIP();
            }
            finally
            {

            }
        }

        /// <summary>
        /// 获取服务器IP
        /// </summary>
        /// <returns></returns>
        public string GetServerIP()
        {
            // Stays "unknow" only when an exception occurs before the final assignment.
            string ipAddress = "unknow";
            try
            {
                IPAddress ip = IPAddress.Parse("0.0.0.0");
                NetworkInterface[] Interfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface networkInterface in Interfaces)
                {
                    // Only Ethernet-type interfaces that are up qualify. Wireless ones have
                    // another type and are skipped, as is any whose description contains
                    // "Virtual", which is a case-sensitive match.
                    if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                         && networkInterface.OperationalStatus == OperationalStatus.Up
                         && !networkInterface.Description.Contains("Virtual"))
                    {
                        foreach (UnicastIPAddressInformation UnicastIPAddressInformation in networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            // Takes the first IPv4 unicast address of the interface and passes
                            // over IPv6 addresses.
                            if (UnicastIPAddressInformation.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                ip = UnicastIPAddressInformation.Address;
                                break;
                            }
                        }
                        // Stops at the first qualifying interface that yielded an IPv4 address;
                        // otherwise the loop moves on with ip still Any.
                        if (!ip.Equals(IPAddress.Any))
                        {
                            break;
                        }
                    }
                }
                ipAddress = ip.ToString();
            }
            catch (Exception)
            {

            }
            return ipAddress;
        }

        /// <summary>
        /// 获取硬盘序列号即硬盘ID
        /// </summary>
        /// <returns></returns>
        public string GetDiskID()
        {
            try
            {
                String HDInfo = "";
                ManagementClass cimobject1 = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection moc1 = cimobject1.GetInstances();
                foreach (ManagementObject mo1 in moc1)
                {
                    // Reads the Model property of each drive, and the last drive listed wins. A
                    // null Model passes the string cast without error and is returned as null.
                    HDInfo = (string)mo1.Properties["Model"].Value;
                }
                moc1 = null;
                cimobject1 = null;
                return HDInfo;
            }
            catch
            {
                return "unknow";
            }
            finally
            {

            }
        }

        /// <summary>
        /// 取登录用户名称
        /// </summary>
        /// <returns></returns>
        public string GetUserName()
        {
            try
            {
                string st = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // A null UserName in WMI makes ToString throw, so the method returns "unknow".
                    st = mo["UserName"].ToString();
                }
                moc = null;
                mc = null;
                return st;
            }
            catch
            {
                return "unknow";
            }
            finally
            {

            }
        }

        /// <summary>
        /// 获取系统类型
        /// </summary>
        /// <returns></returns>
        public string GetSystemType()
        {
            try
            {
                string st = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Win32_ComputerSystem has one instance, so the loop normally runs once.
                    st = mo["SystemType"].ToString();
                }
                moc = null;
                mc = null;
                return st;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }

        /// <summary>
        /// 获取物理内存
        /// </summary>
        /// <returns></returns>
        public string GetTotalPhysicalMemory()
        {
            try
            {
                string st = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // The byte count is kept as WMI's text. GetComputerRealTimeInfo parses the
                    // same value into PhysicalMemory.
                    st = mo["TotalPhysicalMemory"].ToString();
                }
                moc = null;
                mc = null;
                return st;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }

        /// <summary>
        /// 取计算机名
        /// </summary>
        /// <returns></returns>
        public string GetComputerName()
        {
            try
            {
                // Environment variable names are case-insensitive on Windows. A missing variable
                // yields null rather than "unknow", since no exception is thrown.
                return System.Environment.GetEnvironmentVariable("ComputerName");
            }
            catch
            {
                return "unknow";
            }
            finally
            {

            }
        }

        /// <summary>
        /// 获取计算机基本信息
        /// </summary>
        public void GetComputerBasicInfo()
        {
            // Each reader runs its own query and none depends on another's result, so the order
            // only affects timing.
            this.CpuID = GetCpuID();
            this.MacAddress = GetMacAddress();
            this.IpAddress = GetIPAddress();
            this.DiskID = GetDiskID();
            this.LoginUserName = GetUserName();
            this.ComputerName = GetComputerName();
            this.SystemType = GetSystemType();
            this.TotalPhysicalMemory = GetTotalPhysicalMemory();
        }

        /// <summary>
        /// Round-trip time in milliseconds from the last GetComputerRealTimeInfo ping, or -1 when
        /// no host was given or the ping did not succeed.
        /// </summary>
        [DataMember]
        public int NetDelay {get;set;}
        /// <summary>
        /// 可用内存
        /// </summary>
        [DataMember]
        public Int64 AvailableMemory{ get; set;}

        /// <summary>
        /// Total physical memory in bytes, parsed from the same WMI value that
        /// GetTotalPhysicalMemory returns as text.
        /// </summary>
        [DataMember]
        public Int64 PhysicalMemory{ get; set;}

        /// <summary>
        /// 获取计算机实时性能信息
        /// </summary>
        public void GetComputerRealTimeInfo(string masterIP)
        {
            // Both memory assignments are guarded against null, so a missing WMI value leaves the
            // previous figure in place. This method has no try/catch, so query errors propagate.
            using (ManagementClass csProductClass = new ManagementClass("Win32_ComputerSystem"))
            using (ManagementObjectCollection csCollection = csProductClass.GetInstances())
            {
                foreach (ManagementObject mo in csCollection)
                {
                    if (null != mo["TotalPhysicalMemory"])
                    {
                        this.PhysicalMemory = Int64.Parse(mo["TotalPhysicalMemory"].ToString());
                    }
                }
            }

            using (ManagementClass osProductClass = new ManagementClass("Win32_OperatingSystem"))
            using (ManagementObjectCollection osCollection = osProductClass.GetInstances())
            {
                foreach (ManagementObject mo in osCollection)
                {
                    if (null != mo["FreePhysicalMemory"])
                    {
                        // FreePhysicalMemory is reported in kilobytes and is scaled to bytes to
                        // match PhysicalMemory: 2097152 KB becomes 2147483648 bytes.
                        this.AvailableMemory = 1024L * Int64.Parse(mo["FreePhysicalMemory"].ToString());
                    }
                }
            }

            // Only null is checked here. Any other string, empty included, goes to Ping.Send.
            if(null!=masterIP)
            {
                using (Ping pingSender = new Ping())
                {
                    // Create a buffer of data to be transmitted.
                    string data = "test data abcabc";
                    // The 16-character ASCII text gives a 16-byte echo payload.
                    byte[] buffer = Encoding.ASCII.GetBytes(data);

                    // Set Timeout to 120 milliseconds.
                    int timeout = 120;

                    // The data packet cannot be fragmented.
                    PingOptions options = new PingOptions();
                    // With fragmentation forbidden, a path that cannot carry the packet whole
                    // returns a non-success status, and the delay becomes -1.
                    options.DontFragment = true;

                    // Blocks for up to 120 ms. A timeout comes back as a status, but a host name
                    // that cannot be resolved throws a PingException out of this method.
                    PingReply reply = pingSender.Send(masterIP, timeout, buffer, options);
                    if (reply.Status == IPStatus.Success)
                    {
                        // RoundtripTime is a long; any reply within the 120 ms timeout fits in an
                        // int.
                        NetDelay = int.Parse(reply.RoundtripTime.ToString());
                    }
                    else
                    {
                        NetDelay = -1;
                    }
                }
            }
            else
            {
                NetDelay = -1;
            }
        }

        /// <summary>
        /// Set when the object is created and overwritten at the end of each GetComputerDisk call,
        /// so it records when the drive summary was taken.
        /// </summary>
        private DateTime systemTime = DateTime.Now;
        private int driveCount = 0;
        /// <summary>
        /// Starts empty, but GetComputerDisk resets it to null, so after a call with no matching
        /// drive it is null.
        /// </summary>
        private string driveDisk = string.Empty;

        public DateTime SystemTime
        {
            get { return systemTime; }
            set { systemTime = value; }
        }

        public int DriveCount
        {
            get { return driveCount; }
            set { driveCount = value; }
        }

        public string DriveDisk
        {
            get { return driveDisk; }
            set { driveDisk = value; }
        }

        /// <summary>
        /// Builds DriveDisk from the ready drives whose letter is in diskList, and sets DriveCount
        /// to their number. Each entry holds the root name, total size and total free space in
        /// megabytes with two decimals, and entries are joined by ';'. For example, a list of "C"
        /// and a ready 100 GB drive C:\ with 25 GB free give "C:\,102400.00,25600.00". The numbers
        /// use the current culture's decimal separator.
        /// </summary>
        public void GetComputerDisk(List<string> diskList)
        {
            int tempCount = 0;
            this.DriveDisk = null;

            DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            for (int i = 0; i < drives.Length; i++)
            {
                DriveInfo drive = drives[i];
                // Drives that are not ready are skipped before their sizes are read; reading those
                // sizes would throw.
                if (drive.IsReady) //驱动器已就绪
                {
                    // An empty diskList selects nothing, leaving DriveDisk null and DriveCount 0.
                    if (diskList.Count > 0)
                    {
                        // Matches on the first character of the root name, so "C:\" is picked by
                        // "C". List.Contains compares case-sensitively.
                        if (diskList.Contains(drive.Name.Substring(0, 1)))
                        {
                            // DriveDisk starts null, and null concatenated with ";" yields ";".
                            // Every entry, the first included, therefore gets a leading separator,
                            // which is stripped below.
                            this.DriveDisk = this.DriveDisk + ";" + drive.Name + "," + (drive.TotalSize / 1024.0 / 1024).ToString("0.00") + "," + (drive.TotalFreeSpace / 1024.0 / 1024).ToString("0.00");
                            tempCount++;
                        }
                    }
                }
            }
            // The null check is needed because no match leaves DriveDisk null.
            if (this.DriveDisk != null)
            {
                if (this.DriveDisk.StartsWith(";"))
                {
                    this.DriveDisk = this.DriveDisk.Substring(1);
                }
            }
            this.DriveCount = tempCount;
            this.SystemTime = System.DateTime.Now;
        }

        
    }
}
