/*
 * Plain settings object serialized by SystemConfig. Every field starts as an empty string, false
 * or an empty list, so a freshly written default file has all its elements present.
 */
using System;
using System.Collections;

namespace BRARENEX.Common
{
    public class SystemConfigContent
    {
        private string formText = "";
        private bool isOpenProject = false;
        private string defaultProjectPath = "";
        private string version = "";
        private string langage = "";
        private string masterIP="";
        private string masterPort="";
        /// <summary>
        /// XmlSerializer writes this untyped list with an xsi:type on each item, which covers
        /// simple values such as strings. No custom item classes are declared to the serializer
        /// here.
        /// </summary>
        private ArrayList slaveList = new ArrayList();         

      
        public string FormText
        {
            get { return formText; }
            set { formText = value; }
        }
        public bool IsOpenProject
        {
            get { return isOpenProject; }
            set { isOpenProject = value; }
        }
        public string DefaultProjectPath
        {
            get { return defaultProjectPath; }
            set { defaultProjectPath = value; }
        }
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        public string Langage
        {
            get { return langage; }
            set { langage = value; }
        }
        public string MasterIP
        {
            get { return masterIP; }
            set { masterIP = value; }
        }
        public string MasterPort
        {
            get { return masterPort; }
            set { masterPort = value; }
        }
        public ArrayList SlaveList
        {
            get { return slaveList; }
            set { slaveList = value; }
        }
    }
}
