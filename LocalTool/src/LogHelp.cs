/*
 * Appends timestamped lines to per-day log files under the program folder, with one tree for info
 * and one for errors.
 */
using System;
using System.IO;

namespace LocalTool
{
    /// <summary>
    /// 程序目录下的信息日志和错误日志：Log\Info 和 Log\Error 下每天一个文件夹，存放当天的日志文件。
    /// </summary>
    public static class LogHelp
    {
        /// <summary>
        /// BaseDirectory ends with a separator, so plain concatenation yields a valid folder; both
        /// fields are public and can be pointed elsewhere.
        /// </summary>
        public static string LogError_DefaultFile = AppDomain.CurrentDomain.BaseDirectory + "Log\\Error\\";
        public static string LogInfo_DefaultFile = AppDomain.CurrentDomain.BaseDirectory + "Log\\Info\\";

        private static readonly object m_Lock = new object();

        public static void WriteInfoLog(string strInfo)
        {
            Write(LogInfo_DefaultFile, "Info.log", strInfo);
        }

        public static void WriteErrorLog(Exception ex)
        {
            WriteErrorLog(ex.ToString());
        }

        public static void WriteErrorLog(string strError)
        {
            Write(LogError_DefaultFile, "Error.log", strError);
        }

        private static void Write(string strFolder, string strFileName, string strText)
        {
            string dir = Path.Combine(strFolder.Replace('\\', Path.DirectorySeparatorChar), DateTime.Now.ToString("yyyy-MM-dd"));
            // The lock keeps threads of this process from opening the same file at once.
            lock (m_Lock)
            {
                Directory.CreateDirectory(dir);
                // Each line starts with the time to the millisecond, and AppendAllText creates the
                // file on the first write.
                File.AppendAllText(Path.Combine(dir, strFileName), DateTime.Now.ToString("HH:mm:ss.fff ") + strText + Environment.NewLine);
            }
        }
    }
}
