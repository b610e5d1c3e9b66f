/*
 * Generic XML helpers that write any XmlSerializer-compatible object to a file named after a key
 * and read it back. The files sit in an xml folder, by default under the application base
 * directory. These methods catch nothing, so I/O and serializer errors go to the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace BRARENEX.Common
{
    public static class SerializableToFile
    {
        /// <summary>
        /// 读取配置类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public static T LoadConfig<T>(String name)
        {
            // A name of "Stop" maps to the base directory's xml\Stop.xml, and the file must
            // already exist.
            String path = AppDomain.CurrentDomain.BaseDirectory + "xml\\" + name + ".xml";
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));
                T t = (T)xs.Deserialize(fs);
                return t;
            }
        }

        /// <summary>
        /// 保存配置类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="config"></param>
        /// <param name="name"></param>
        public static void SaveConfig<T>(T config,String name)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory+ "xml\\"+  name + ".xml";
            // Writes in gb2312 encoding, which the serializer also records in the XML declaration.
            // The false argument makes an existing file be replaced.
            using (StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding("gb2312")))
            {
                // The serializer is built from the runtime type, so a derived object is saved with
                // all its members. A null config throws here.
                Type type = config.GetType();
                XmlSerializer xs = new XmlSerializer(type);
                xs.Serialize(sw, config);
            }
        }
        /// <summary>
        /// 保存配置类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="config"></param>
        /// <param name="name"></param>
        public static void SaveConfig<T>(T config, String name,String savePath)
        {
            // Creates the xml subfolder on demand. The two-argument overload does not.
            if(!Directory.Exists(savePath+"\\xml\\"))
            {
                Directory.CreateDirectory(savePath + "\\xml\\");
            }
            string path = savePath + "\\xml\\" + name + ".xml";
            using (StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding("gb2312")))
            {
                Type type = config.GetType();
                XmlSerializer xs = new XmlSerializer(type);
                xs.Serialize(sw, config);
            }
        }
    }
}
