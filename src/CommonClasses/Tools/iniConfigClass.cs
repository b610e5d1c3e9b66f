/*
 * Reads and writes INI file values through the Win32 private-profile API, resolving each file name
 * against the application base directory.
 */
namespace BRARENEX.Common
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    public class iniConfigClass
    {
        [DllImport("kernel32", EntryPoint="GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        [DllImport("kernel32", EntryPoint="WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        public static string getConfigValue(string m_key, string section, string filename)
        {
            // Longer values are cut to 254 characters, since the API keeps room for the
            // terminating null in the 255-character buffer.
            StringBuilder retVal = new StringBuilder(0xff);
            string filePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + filename;
            // A missing section or key returns this fixed default text rather than an empty
            // string, so callers must compare against it.
            GetPrivateProfileString(section, m_key, "无法读取对应数值！", retVal, 0xff, filePath);
            return retVal.ToString();
        }

        public static void setIniValue(string section, string key, string m_value, string filename)
        {
            string filePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + filename;
            WritePrivateProfileString(section, key, m_value, filePath);
        }
    }
}
