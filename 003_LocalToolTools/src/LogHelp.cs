using System;
using System.IO;

namespace LocalTool
{
    /// <summary>
    /// Info and error logs beside the program: one folder a day under Log\Info and Log\Error,
    /// each holding that day's log file.
    /// </summary>
    public static class LogHelp
    {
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
            lock (m_Lock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, strFileName), DateTime.Now.ToString("HH:mm:ss.fff ") + strText + Environment.NewLine);
            }
        }
    }
}
