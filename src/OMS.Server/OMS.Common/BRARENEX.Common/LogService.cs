/*
 * Appends log lines to one file through the shared Instance. Info and Exception only choose the
 * level text and pass it to Write, which formats one line with the local time and appends it under
 * a lock, so threads in this process don't interleave their lines.
 */
using System;
using System.IO;

namespace BRARENEX.Common
{
    /// <summary>
    /// 日志服务：每条日志追加一行到程序目录下的BRARENEX.Common.log
    /// </summary>
    public class LogService
    {
        public static readonly LogService Instance = new LogService();

        private readonly string m_logPath = AppDomain.CurrentDomain.BaseDirectory + "BRARENEX.Common.log";
        private readonly object m_lock = new object();

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Exception(Exception ex, string message)
        {
            // Only ex.Message is kept; a null ex throws here.
            Write("EXCEPTION", message + " " + ex.Message);
        }

        private void Write(string level, string message)
        {
            lock (m_lock)
            {
                File.AppendAllText(m_logPath, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }
    }
}
