// Stand-in for System.Management (WMI) on machines without Windows, where Mono's throws NotImplementedException.
// The library references it only when not built on Windows. It answers just the WMI classes and properties
// that ComputerInfo reads, each from this machine: /proc, /sys, System.Environment and NetworkInterface.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace System.Management
{
    /// <summary>
    /// Real WMI keeps a live connection, while this stub never connects: each GetInstances or Get
    /// call builds the requested instances anew from this machine's files and settings.
    /// </summary>
    public class ManagementClass : Component
    {
        private readonly string m_path;

        public ManagementClass(string path)
        {
            m_path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return ManagementObjectCollection.Of(m_path);
        }
    }

    public class ManagementObjectSearcher : Component
    {
        private readonly string m_query;

        public ManagementObjectSearcher(string query)
        {
            m_query = query;
        }

        /// <summary>
        /// "Select * from CLASS"
        /// </summary>
        public ManagementObjectCollection Get()
        {
            // Only the last space-separated word of the query is used as the class name, so a
            // WHERE clause or a property list is ignored, unlike WMI, which evaluates the whole
            // WQL query.
            return ManagementObjectCollection.Of(m_query.Split(' ').Last());
        }
    }

    public class PropertyData
    {
        public object Value { get; internal set; }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> m_values;

        internal PropertyDataCollection(Dictionary<string, object> values)
        {
            m_values = values;
        }

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData { Value = m_values[propertyName] }; }
        }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        internal ManagementObject(params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                m_values.Add((string)namesAndValues[i], namesAndValues[i + 1]);
            }
        }

        public object this[string propertyName]
        {
            // A property the instance does not have throws KeyNotFoundException from the
            // dictionary here, where WMI throws ManagementException.
            get { return m_values[propertyName]; }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(m_values); }
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        /// <summary>
        /// Nothing to release: the instances are read into memory.
        /// </summary>
        public void Dispose()
        {
        }

        internal static ManagementObjectCollection Of(string className)
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            switch (className)
            {
                case "Win32_Processor":
                    instances.Add(new ManagementObject("ProcessorId", ProcessorId()));
                    break;
                case "Win32_ComputerSystem":
                    Architecture arch = RuntimeInformation.OSArchitecture;
                    instances.Add(new ManagementObject(
                        "NumberOfLogicalProcessors", (uint)Environment.ProcessorCount,
                        "UserName", Environment.UserDomainName + "\\" + Environment.UserName,
                        "SystemType", (arch == Architecture.X64 ? "x64" : arch.ToString().ToUpperInvariant()) + "-based PC",
                        "TotalPhysicalMemory", 1024UL * MemInfoKB("MemTotal")));
                    break;
                case "Win32_OperatingSystem":
                    instances.Add(new ManagementObject("FreePhysicalMemory", MemInfoKB("MemAvailable")));
                    break;
                case "Win32_NetworkAdapterConfiguration":
                    foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                        string[] ips = adapter.GetIPProperties().UnicastAddresses.Select(u => u.Address)
                            .OrderBy(a => a.AddressFamily != AddressFamily.InterNetwork).Select(a => a.ToString()).ToArray();
                        instances.Add(new ManagementObject(
                            "IPEnabled", adapter.OperationalStatus == OperationalStatus.Up && ips.Length > 0,
                            "MacAddress", string.Join(":", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))),
                            "IpAddress", ips));
                    }
                    break;
                case "Win32_DiskDrive":
                    // disks are the block devices with a device behind them (not loop, ram or zram)
                    foreach (string disk in Directory.GetDirectories("/sys/block").Where(d => Directory.Exists(d + "/device")))
                    {
                        string model = disk + "/device/model";
                        instances.Add(new ManagementObject("Model", File.Exists(model) ? File.ReadAllText(model).Trim()
                            : File.ReadAllLines(disk + "/device/uevent").First(l => l.StartsWith("DRIVER=")).Substring(7)));
                    }
                    break;
            }
            return instances;
        }

        /// <summary>
        /// The identifying fields of the first processor in /proc/cpuinfo (x86: vendor, family, model, stepping; ARM: implementer, architecture, variant, part, revision)
        /// </summary>
        private static string ProcessorId()
        {
            string[] keys = { "vendor_id", "cpu family", "model", "stepping", "CPU implementer", "CPU architecture", "CPU variant", "CPU part", "CPU revision" };
            IEnumerable<string[]> firstProcessor = File.ReadAllLines("/proc/cpuinfo").TakeWhile(l => l.Trim().Length > 0).Select(l => l.Split(':'));
            return string.Join("-", firstProcessor.Where(f => f.Length == 2 && keys.Contains(f[0].Trim())).Select(f => f[1].Trim()));
        }

        private static ulong MemInfoKB(string name)
        {
            string line = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith(name + ":"));
            return ulong.Parse(line.Substring(name.Length + 1).Trim().Split(' ')[0]);
        }
    }
}
