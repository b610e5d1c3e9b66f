/*
 * Tests the configuration classes. HSAConfig, HSAProgramConfig, SystemConfig, SerializableToFile
 * and iniConfigClass should each read back what they wrote in the program folder. When a file is
 * broken, the error box these classes show must not keep the file open.
 * FileIsFreeWhileTheErrorShows runs the failing load or save on a second thread. IsFree then
 * probes for exclusive access while the box waits, and afterwards the box is closed so the thread
 * can finish.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BRARENEX.Common.Tests
{
    public class ConfigTests
    {
        private static readonly string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

        private static bool IsFree(string path)
        {
            try
            {
                // Opening for read and write with FileShare.None fails with IOException while
                // another handle still holds the file open.
                using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return true;
            }
            catch (IOException)
            {
                // FileNotFoundException derives from IOException, so a missing file also gives
                // false.
                return false;
            }
        }

        /// <summary>
        /// The config classes show a failed load or save in a MessageBox, which waits for a click:
        /// run it on its own thread, see whether the file is free while the box shows, then close the box.
        /// </summary>
        private static bool FileIsFreeWhileTheErrorShows(Action loadOrSave, string path)
        {
            Thread thread = new Thread(() => loadOrSave());
            thread.Start();
            // Waits up to ten seconds for the error box to appear; the case fails if no form ever
            // opens.
            Assert.True(SpinWait.SpinUntil(() => Application.OpenForms.Count > 0, 10000));
            // This is checked while the box is still showing, so loadOrSave has not returned yet.
            // A handle that was only closed on return would therefore be caught here.
            bool free = IsFree(path);
            Form box = Application.OpenForms[0];
            // Forms must be handled on the thread that created them, so Close runs through Invoke
            // on the box's own thread.
            box.Invoke((Action)box.Close);
            // Join makes sure loadOrSave has finished before the case goes on to use the file or
            // the static list again.
            thread.Join();
            return free;
        }

        [Fact]
        public void HSAConfig_TestInitConfig_SavesTheFiveServersThatLoadConfigReadsBack()
        {
            HSAConfig.TestInitConfig();
            // Emptying the list first means the assertion shows what LoadConfig read from the
            // file, not what TestInitConfig left in memory.
            HSAConfig.WinServerList = new ArrayList();
            HSAConfig.LoadConfig();

            Assert.Equal(new[] { "HCMonitorDBServer", "HCMonitorMasterServer", "HCMonitorReceiverServer", "HCMonitorAlgorithmServer", "HCMonitorSlaveServer" },
                HSAConfig.WinServerList.Cast<HSAConfigContent>().Select(c => c.ServerName));
            Assert.Equal("BRARENEX.Monitor.DBServer.exe", ((HSAConfigContent)HSAConfig.WinServerList[0]).ProgramName);

            // a file it cannot read, or a list it cannot write, leaves the file closed
            string path = BaseDirectory + "BrokenHSAConfig.xml";
            // Truncated XML, so deserialising it fails and the error box appears.
            File.WriteAllText(path, "<ArrayOfAnyType><anyType");
            Assert.True(FileIsFreeWhileTheErrorShows(() => HSAConfig.LoadConfig(path), path));
            // The list holds a ServerStopModeContent instead of HSAConfigContent entries. The case
            // expects SaveConfig to fail on this list and show the box.
            HSAConfig.WinServerList = new ArrayList { new ServerStopModeContent() };
            Assert.True(FileIsFreeWhileTheErrorShows(() => HSAConfig.SaveConfig(path), path));
        }

        [Fact]
        public void HSAProgramConfig_TestInitConfig_SavesTheFiveProgramsThatLoadConfigReadsBack()
        {
            HSAProgramConfig.TestInitConfig();
            HSAProgramConfig.WinServerList = new ArrayList();
            HSAProgramConfig.LoadConfig();

            Assert.Equal(new[] { "BRARENEX.Monitor.MasterTest.exe", "BRARENEX.Monitor.SlaveTest.exe", "BRARENEX.Monitor.AlgorithmTest.exe", "BRARENEX.Monitor.DBTest.exe", "BRARENEX.Monitor.ReceiverTest.exe" },
                HSAProgramConfig.WinServerList.Cast<HSAConfigContent>().Select(c => c.ProgramName));

            string path = BaseDirectory + "BrokenHSAProgramConfig.xml";
            File.WriteAllText(path, "<ArrayOfAnyType><anyType");
            Assert.True(FileIsFreeWhileTheErrorShows(() => HSAProgramConfig.LoadConfig(path), path));
            HSAProgramConfig.WinServerList = new ArrayList { new ServerStopModeContent() };
            Assert.True(FileIsFreeWhileTheErrorShows(() => HSAProgramConfig.SaveConfig(path), path));
        }

        [Fact]
        public void HSAConfigContent_FullPath_IsTheAbsolutePathElseRelativeToTheProgram()
        {
            HSAConfigContent content = new HSAConfigContent { RelativePath = "Master/", ProgramName = "BRARENEX.Monitor.MasterServer.exe" };
            // With no AbsolutePath, FullPath is the program folder, then RelativePath, then
            // ProgramName.
            Assert.Equal(BaseDirectory + "Master/BRARENEX.Monitor.MasterServer.exe", content.FullPath);

            content.AbsolutePath = "/opt/HCMonitor/MasterServer.exe";
            // Once AbsolutePath is set, it alone is the full path.
            Assert.Equal("/opt/HCMonitor/MasterServer.exe", content.FullPath);
        }

        [Fact]
        public void SystemConfig_LoadConfig_MakesTheFileWhenMissing_AndKeepsWhatSaveConfigWrote()
        {
            File.Delete(BaseDirectory + "SystemConfig.xml");
            SystemConfig.LoadConfig();
            Assert.True(File.Exists(BaseDirectory + "SystemConfig.xml"));

            SystemConfig.SysConfig.MasterIP = "127.0.0.1";
            SystemConfig.SaveConfig();
            // A fresh object replaces the old one, so MasterIP can only come back from the file.
            SystemConfig.SysConfig = new SystemConfigContent();
            SystemConfig.LoadConfig();
            Assert.Equal("127.0.0.1", SystemConfig.SysConfig.MasterIP);

            File.WriteAllText(BaseDirectory + "SystemConfig.xml", "<SystemConfigContent><MasterIP>");
            Assert.True(FileIsFreeWhileTheErrorShows(SystemConfig.LoadConfig, BaseDirectory + "SystemConfig.xml"));
        }

        [Fact]
        public void SerializableToFile_LoadsWhatItSavedByName()
        {
            SerializableToFile.SaveConfig(new ServerStopModeContent { MasterStopMode = 2, AlgorithmStopMode = 3 }, "ServerStopMode");

            ServerStopModeContent loaded = SerializableToFile.LoadConfig<ServerStopModeContent>("ServerStopMode");
            Assert.Equal(2, loaded.MasterStopMode);
            Assert.Equal(3, loaded.AlgorithmStopMode);
            // DatabaseStopMode was not set before saving, so the 1 read back is the value the new
            // object already held when it was saved.
            Assert.Equal(1, loaded.DatabaseStopMode);

            // Built the same way as the path LoadConfig reads for a name: the program folder, then
            // xml\, then the name, then .xml.
            string path = BaseDirectory + "xml\\BrokenServerStopMode.xml";
            File.WriteAllText(path, "<ServerStopModeContent><MasterStopMode>");
            // The broken XML surfaces to the caller as InvalidOperationException. The next line
            // checks that the file was closed even so.
            Assert.Throws<InvalidOperationException>(() => SerializableToFile.LoadConfig<ServerStopModeContent>("BrokenServerStopMode"));
            Assert.True(IsFree(path));
        }

        [Fact]
        public void SerializableToFile_SavePathOverload_WritesUnderSavePath()
        {
            // A unique temporary folder ending in a separator, so text appended to it forms paths
            // inside it.
            string savePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            try
            {
                SerializableToFile.SaveConfig(new ServerStopModeContent { ReceiverStopMode = 0 }, "ServerStopMode", savePath);

                string path = savePath + "\\xml\\ServerStopMode.xml";
                Assert.True(File.Exists(path));
                Assert.Contains("<ReceiverStopMode>0</ReceiverStopMode>", File.ReadAllText(path));
            }
            finally
            {
                // Deletes the folder recursively, whether or not the save succeeded.
                Directory.Delete(savePath, true);
            }
        }

        [Fact]
        public void IniConfig_ReadsBackWhatItWrites()
        {
            const string file = "BRARENEX.Common.Tests.ini";
            // Deleting the file first stops keys from an earlier run from answering the reads
            // below.
            File.Delete(BaseDirectory + file);

            iniConfigClass.setIniValue("Server", "MasterIP", "127.0.0.1", file);
            iniConfigClass.setIniValue("Server", "MasterPort", "9001", file);
            // Writing an existing key replaces its value, so MasterIP reads back as localhost.
            // Note that getConfigValue takes the key before the section, the reverse of
            // setIniValue.
            iniConfigClass.setIniValue("Server", "MasterIP", "localhost", file);

            Assert.Equal("localhost", iniConfigClass.getConfigValue("MasterIP", "Server", file));
            Assert.Equal("9001", iniConfigClass.getConfigValue("MasterPort", "Server", file));
            // A key missing from its section, or a missing section, gives this fixed message text
            // instead of null or an empty string.
            Assert.Equal("无法读取对应数值！", iniConfigClass.getConfigValue("SlavePort", "Server", file));
            Assert.Equal("无法读取对应数值！", iniConfigClass.getConfigValue("MasterIP", "Slave", file));
        }
    }
}
