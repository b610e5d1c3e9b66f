/*
 * Uses the same load and save scheme as HSAConfig for a second list of HSAConfigContent entries,
 * kept in its own xml\HSAProgramConfig.xml file under the application base directory. LoadConfig
 * swaps in the deserialized list, and SaveConfig overwrites the file. Failures appear in a message
 * box and leave the list unchanged. The two classes hold separate lists, so loading one does not
 * affect the other.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace BRARENEX.Common
{
    /// <summary>
    /// 服务器软件配置类
    /// </summary>
    public static class HSAProgramConfig
    {
        /// <summary>
        /// Private here, so the parameterless methods use this default file, and other files go
        /// through the overloads that take a path.
        /// </summary>
        private static string m_strPathName = AppDomain.CurrentDomain.BaseDirectory + "xml\\HSAProgramConfig.xml";
        private static ArrayList m_winserverList = new ArrayList();
        public static ArrayList WinServerList
        {
            get { return HSAProgramConfig.m_winserverList; }
            set { HSAProgramConfig.m_winserverList = value; }
        }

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
                Type[] types = new Type[1] { typeof(HSAConfigContent) }; 
                // HSAConfigContent is declared as an extra type because the ArrayList elements are
                // typed object, and the serializer could not handle them otherwise.
                XmlSerializer xs = new XmlSerializer(typeof(ArrayList), types);
                using (Stream fs = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    m_winserverList = (ArrayList)xs.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("读取配置文件错误!\nEORROR:" + ex.ToString());
            }
        }
        public static void SaveConfig()
        {
            SaveConfig(m_strPathName);
        }

        public static void SaveConfig(string pathName)
        {
            try
            {
                Type[] types = new Type[1] { typeof(HSAConfigContent) };
                XmlSerializer xs = new XmlSerializer(typeof(ArrayList), types);
                // FileMode.Create truncates any existing file before the full list is written.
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
            // Overwrites the loaded list with five placeholder entries and saves them to the
            // default file at once.
            WinServerList.Clear();
            WinServerList.Add(new HSAConfigContent() { RelativePath = "", ServerName = "", ProgramName = "BRARENEX.Monitor.MasterTest.exe", DescriptionZH = "1", DescriptionEN = "2" });
            WinServerList.Add(new HSAConfigContent() { RelativePath = "", ServerName = "", ProgramName = "BRARENEX.Monitor.SlaveTest.exe", DescriptionZH = "1", DescriptionEN = "2" });
            WinServerList.Add(new HSAConfigContent() { RelativePath = "", ServerName = "", ProgramName = "BRARENEX.Monitor.AlgorithmTest.exe", DescriptionZH = "1", DescriptionEN = "2" });
            WinServerList.Add(new HSAConfigContent() { RelativePath = "", ServerName = "", ProgramName = "BRARENEX.Monitor.DBTest.exe", DescriptionZH = "1", DescriptionEN = "2" });
            WinServerList.Add(new HSAConfigContent() { RelativePath = "", ServerName = "", ProgramName = "BRARENEX.Monitor.ReceiverTest.exe", DescriptionZH = "1", DescriptionEN = "2" });
            SaveConfig();
        }      
    }
}
