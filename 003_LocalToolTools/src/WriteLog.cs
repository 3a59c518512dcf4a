using System;
using System.IO;

namespace LocalTool
{
    /// <summary>
    /// Error log: %LocalAppData%\SafConfig\Log\Error_yyyyMMdd.log, one line per entry.
    /// </summary>
    public class WriteLog
    {
        public static readonly WriteLog instance = new WriteLog();

        private readonly object m_Lock = new object();

        public void WriteError(string strError)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SafConfig", "Log");
            lock (m_Lock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "Error_" + DateTime.Now.ToString("yyyyMMdd") + ".log"), strError + Environment.NewLine);
            }
        }
    }
}
