/*
 * Describes one managed program: its identity, descriptive texts, start and run state, and where
 * its executable lives. Instances are the elements of the ArrayLists that the config classes
 * serialize to XML.
 */
using System;

namespace BRARENEX.Common
{
    /// <summary>
    /// 服务配置文件类
    /// </summary>
    public class HSAConfigContent
    {        
        public string ID { get; set; }
        public string ServerName { get;set;}
        public string StartType { get; set;}
        public string RunState { get; set;}
        public string Healthy { get; set;}
        public string DescriptionZH { get; set;}
        public string DescriptionEN { get; set;}
        public bool Enabled { get; set;}
        public string RelativePath{get;set;}
        public string AbsolutePath { get; set; }
        public string AbsoluteConfigPath { get; set; }
        public string ProgramName { get; set; }
        public string NodeMarkLogo { get; set; }
        public bool Reserve1 { get; set; }
        public string Reserve2 { get; set; }

        /// <summary>
        /// Read-only, so XmlSerializer does not write it. With no AbsolutePath, it joins the base
        /// directory, RelativePath and ProgramName with no separator added; base "D:\App\", "bin\"
        /// and "X.exe" give "D:\App\bin\X.exe".
        /// </summary>
        public string FullPath
        {
            get
            {
                if (this.AbsolutePath == "" || this.AbsolutePath == null)
                {
                    return AppDomain.CurrentDomain.BaseDirectory + this.RelativePath + this.ProgramName;
                }
                else
                {
                    return this.AbsolutePath;
                }
            }
        }

        public HSAConfigContent()
        {
            ServerName = "";
            StartType = "Automatic";
            RunState = "Stop";
            Healthy = "Unknown";
            DescriptionZH = "";
            DescriptionEN = "";
            Enabled = true;        
            RelativePath = "";
        }
    }
}
