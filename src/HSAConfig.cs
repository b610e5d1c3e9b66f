/*
 * Keeps a process-wide list of HSAConfigContent entries in a static ArrayList and moves it to and
 * from an XML file under the application's xml folder. LoadConfig replaces the list with the
 * file's contents, and SaveConfig overwrites the file with the current list. Both report failures
 * in a message box instead of throwing, so the list keeps its old contents after a failed load.
 * Until a load succeeds, the list is empty.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace BRARENEX.Common
{
    /// <summary>
    /// 配置类
    /// </summary>
    public static class HSAConfig
    {
        public static ArrayList WinServerList
        {
            get { return m_winserverList; }
            set { m_winserverList = value; }
        }
        /// <summary>
        /// Public and writable, so callers can redirect the parameterless Load and Save. The xml
        /// folder is not created here, and a missing folder makes the file open fail into the
        /// message box.
        /// </summary>
        public static string m_strPathName = AppDomain.CurrentDomain.BaseDirectory + "xml\\HSAConfig.xml";
        private static ArrayList m_winserverList = new ArrayList();

        public static void LoadConfig()
        {
            LoadConfig(m_strPathName);
        }

        /// <summary>
        /// 读取当前配置文件的信息到环境变量
        /// </summary>
        public static void LoadConfig(string pathName)
        {
            try
            {                
                // ArrayList items are typed object, so HSAConfigContent is passed as an extra type
                // to let the serializer read and write the elements. SaveConfig declares the same
                // type, so files round-trip.
                Type[] types = new Type[1] { typeof(HSAConfigContent) }; 
                XmlSerializer xs = new XmlSerializer(typeof(ArrayList), types);
                using (Stream fs = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    m_winserverList = (ArrayList)xs.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("fail to read config file!\nEORROR:" + ex.ToString());                
            }
        }

        /// <summary>
        /// 请将序列化项目的根节点设置为Public
        /// </summary>
        public static void SaveConfig()
        {
            SaveConfig(m_strPathName);
        }

        public static void SaveConfig(string pathName)
        {
            try
            {                
                Type[] types = new Type[1] {typeof(HSAConfigContent)};                
                XmlSerializer xs = new XmlSerializer(typeof(ArrayList),types);
                // FileMode.Create truncates an existing file, so after a successful save the file
                // holds exactly the current list.
                using (Stream fs = new FileStream(pathName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    xs.Serialize(fs, m_winserverList);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存配置文件错误!\nEORROR:" + ex.ToString());
            }
        }

        public static void TestInitConfig()
        {
            // Replaces whatever was loaded with five fixed entries and writes them at once to the
            // default file, overwriting it.
            WinServerList.Clear();
            WinServerList.Add(new HSAConfigContent() { ServerName = "HCMonitorDBServer", ProgramName = "BRARENEX.Monitor.DBServer.exe", DescriptionZH = "华测Monitor数据库读写服务，提供对解算结果进行数据存储，批量入库处理等功能服务。", DescriptionEN = "" });
            WinServerList.Add(new HSAConfigContent() { ServerName = "HCMonitorMasterServer", ProgramName = "BRARENEX.Monitor.MasterServer.exe", DescriptionZH = "华测Monitor主控服务，提供系统控制和系统监控数据交换功能服务。", DescriptionEN = "" });
            WinServerList.Add(new HSAConfigContent() { ServerName = "HCMonitorReceiverServer", ProgramName = "BRARENEX.Monitor.ReceiverServer.exe", DescriptionZH = "华测Monitor数据解析服务，提供接收机数据接收、数据解析、数据质检等功能服务。", DescriptionEN = "" });
            WinServerList.Add(new HSAConfigContent() { ServerName = "HCMonitorAlgorithmServer", ProgramName = "BRARENEX.Monitor.AlgorithmServer.exe", DescriptionZH = "华测Monitor核心算法服务，提供RTK、PPP、静态解算等核心解算功能服务。", DescriptionEN = "" });
            WinServerList.Add(new HSAConfigContent() { ServerName = "HCMonitorSlaveServer", ProgramName = "BRARENEX.Monitor.SlaveServer.exe", DescriptionZH = "华测Monitor子服务器控制服务，提供精密星历下载管理、系统监控等功能服务。", DescriptionEN = "" });            
            SaveConfig();
        }
    }    
}
