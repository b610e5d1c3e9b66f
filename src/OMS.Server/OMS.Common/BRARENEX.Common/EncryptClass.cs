/*
 * AES-encrypts strings to Base64 and decrypts them back, and builds a machine key from hardware
 * IDs. Both AES directions go through CreateAes, so a given key string always yields the same key
 * and IV. EncryptAES has no catch, while DecryptAES turns any failure, such as bad Base64 or a
 * padding error from a wrong key, into an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BRARENEX.Common
{
    /// <summary>
    /// AES加解密与机器码
    /// </summary>
    public class EncryptClass
    {
        /// <summary>
        /// 注册表值(SetupTime、RunTime、LastDate、RegDate)的内置密钥
        /// </summary>
        private static string m_defaultKey = "BRARENEX.Common.RegKeyHelper";

        /// <summary>
        /// Always uses m_defaultKey; null text throws from Encoding.GetBytes.
        /// </summary>
        public static string EncryptAES(string text)
        {
            using (Aes aes = CreateAes(m_defaultKey))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DecryptAES(string text)
        {
            return DecryptAES(text, m_defaultKey);
        }

        /// <summary>
        /// 解密，不能解密时返回空字符串
        /// </summary>
        public static string DecryptAES(string text, string key)
        {
            try
            {
                using (Aes aes = CreateAes(key))
                {
                    byte[] data = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 本机机器码：CPU编号、硬盘型号与MAC地址的MD5
        /// </summary>
        public static string GetMachineKey()
        {
            ComputerInfo info = new ComputerInfo();
            using (MD5 md5 = MD5.Create())
            {
                // The three IDs are joined without separators, so the result depends on their
                // concatenation. The 16-byte hash prints as 32 uppercase hex digits once the
                // dashes are removed, for example bytes 0A 1B become "0A1B".
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(info.GetCpuID() + info.GetDiskID() + info.GetMacAddress()));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            // SHA-256 gives 32 bytes, so the key is AES-256; MD5 gives 16 bytes, the AES block
            // size that the IV must have.
            aes.Key = SHA256.Create().ComputeHash(keyBytes);
            aes.IV = MD5.Create().ComputeHash(keyBytes);
            return aes;
        }
    }
}
