/*
 * Keeps one SystemConfigContent for the whole process and stores it as SystemConfig.xml directly
 * in the application base directory, not in the xml folder. LoadConfig first writes the defaults
 * if the file is missing, then reads the file back. Errors are shown in a message box.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace BRARENEX.Common
{
    [Serializable]
    public static class SystemConfig
    {
        private static string m_strPathName = AppDomain.CurrentDomain.BaseDirectory + "SystemConfig.xml";
        private static SystemConfigContent m_sysConfig = new SystemConfigContent();

        public static SystemConfigContent SysConfig
        {
            get { return m_sysConfig; }
            set { m_sysConfig = value; }
        }

        public static void LoadConfig()
        {
            try
            {
                // On first run, this saves the in-memory defaults so that the read below has a
                // file to open.
                if (!File.Exists(m_strPathName))
                {

                    SaveConfig();
                }
                XmlSerializer xs = new XmlSerializer(typeof(SystemConfigContent));
                using (Stream fs = new FileStream(m_strPathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    m_sysConfig = (SystemConfigContent)xs.Deserialize(fs);
                }
            }
            catch (Exception objException)
            {
                MessageBox.Show("读取系统配置文件错误!\nEORROR:" + objException.ToString());
            }
        }

        public static void SaveConfig()
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(SystemConfigContent));
                // FileMode.Create empties any existing file before the whole object is written.
                Stream fs = new FileStream(m_strPathName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                xs.Serialize(fs, m_sysConfig);
                fs.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存系统配置文件错误!\nEORROR:" + ex.ToString());
            }
        }
    }
}
