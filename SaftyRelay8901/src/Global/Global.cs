/*
 * Plugin-wide helpers: the path of the settings file, a small key/value store over that JSON file,
 * message boxes that can be raised from non-UI threads, and a daily log file. The store reads the
 * whole file on every call and rewrites it on every write. Values are therefore never stale, but
 * each access costs a file read.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Windows;

namespace Global
{
    /// <summary>
    /// 插件的全局路径
    /// </summary>
    public static class Global_Path
    {
        /// <summary>
        /// 插件记录文件（串口参数等）：%LocalAppData%\SafConfig\SaftyRelay8901.json
        /// </summary>
        public static string appGlobalPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SafConfig", "SaftyRelay8901.json");
    }

    /// <summary>
    /// 以键值对读写一个 JSON 记录文件
    /// </summary>
    public class CJsonFileOper
    {
        private readonly string m_strPath;

        public CJsonFileOper(string strPath)
        {
            m_strPath = strPath;
        }

        private JObject Read()
        {
            if (!File.Exists(m_strPath))
                return new JObject();
            // A file that cannot be read or parsed is treated as an empty record, so the next
            // WriteData replaces it with a file holding only the new key.
            try { return JObject.Parse(File.ReadAllText(m_strPath)); }
            catch (Exception) { return new JObject(); }
        }

        public void WriteData(string key, string value)
        {
            JObject record = Read();
            record[key] = value;
            // This creates the SafConfig folder on the first write; a folder that already exists
            // is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(m_strPath));
            File.WriteAllText(m_strPath, record.ToString());
        }

        public string GetData(string key)
        {
            // A missing key gives null.
            return (string)Read()[key];
        }
    }

    public enum DialogButtons
    {
        OK,
        OKCancel,
        YesNo,
    }

    /// <summary>
    /// 提示框（不带 WPF 类型的签名：串口等不显示界面的类调用它时无需加载 WPF）
    /// </summary>
    public static class MessageDialog
    {
        public static void Show(string strContent, DialogButtons buttons)
        {
            // Any value other than OKCancel or YesNo maps to OK.
            MessageBoxButton button = buttons == DialogButtons.OKCancel ? MessageBoxButton.OKCancel
                : buttons == DialogButtons.YesNo ? MessageBoxButton.YesNo : MessageBoxButton.OK;
            MessageBox.Show(strContent, "SaftyRelay", button);
        }
    }

    /// <summary>
    /// 安全提示框的内容
    /// </summary>
    public class SaftyDialog
    {
        public string m_strContent;
        public DialogButtons m_Buttons;

        public SaftyDialog(string strContent, DialogButtons buttons)
        {
            m_strContent = strContent;
            m_Buttons = buttons;
        }
    }

    public static class Global_Windows
    {
        /// <summary>
        /// 在界面线程上显示安全提示框
        /// </summary>
        public static void SaftyMessageBox(SaftyDialog dialog)
        {
            // Invoke runs the box on the UI thread and blocks the calling thread until the box is
            // closed, so background code can call this.
            Application.Current.Dispatcher.Invoke(() => MessageDialog.Show(dialog.m_strContent, dialog.m_Buttons));
        }
    }

    /// <summary>
    /// 通讯日志：%LocalAppData%\SafConfig\Log\SaftyRelay8901_yyyyMMdd.log
    /// </summary>
    public static class Log
    {
        private static readonly object m_Lock = new object();

        public static void WriteLog(string str)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SafConfig", "Log");
            // The lock makes appends from different threads in this process run one at a time. The
            // date in the file name starts a new file each day.
            lock (m_Lock)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "SaftyRelay8901_" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("HH:mm:ss.fff ") + str + Environment.NewLine);
            }
        }
    }
}
