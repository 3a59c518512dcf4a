/*
 * Wraps file and folder work behind one path rule: backslashes become the platform separator, and
 * relative paths resolve against the current directory. Reads report a result code instead of
 * throwing for missing or unreadable files, while writes, deletes and the clean-up methods let
 * exceptions through. The text overloads of ReadFile and WriteFile go through the byte versions.
 */
using System;
using System.IO;
using System.Text;

namespace LocalTool.Tools
{
    /// <summary>
    /// 读写整个文件，选择打开/保存路径，清理旧文件和文件夹。
    /// 路径可相对于当前目录，可用 '\' 作分隔符。
    /// </summary>
    public class FileSystem
    {
        public enum RES_FileSystem
        {
            RES_OK,
            RES_FileNotExist,
            RES_ReadError,
        }

        /// <summary>
        /// On Windows the separator is already a backslash, so this changes nothing there.
        /// </summary>
        private static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        public RES_FileSystem ReadFile(string strPath, out byte[] bytes)
        {
            // bytes stays null on every failure path.
            bytes = null;
            string path = LocalPath(strPath);
            if (!File.Exists(path))
            {
                return RES_FileSystem.RES_FileNotExist;
            }
            // Any read exception, such as a locked file or denied access, becomes RES_ReadError.
            try
            {
                bytes = File.ReadAllBytes(path);
                return RES_FileSystem.RES_OK;
            }
            catch (Exception)
            {
                return RES_FileSystem.RES_ReadError;
            }
        }

        /// <summary>
        /// 按 UTF-8 文本读取文件；文件不存在时得到 ""。
        /// </summary>
        public RES_FileSystem ReadFile(string strPath, ref string strContent)
        {
            return ReadFile(strPath, ref strContent, Encoding.UTF8);
        }

        public RES_FileSystem ReadFile(string strPath, ref string strContent, Encoding encoding)
        {
            // Reset first so every failure leaves "".
            strContent = "";
            RES_FileSystem res = ReadFile(strPath, out byte[] bytes);
            if (res == RES_FileSystem.RES_OK)
            {
                // A UTF-8 byte order mark at the start stays in the text as U+FEFF, since
                // GetString keeps preambles.
                strContent = encoding.GetString(bytes);
            }
            return res;
        }

        public void WriteFile(string strPath, string strContent)
        {
            // GetBytes writes no byte order mark.
            byte[] bytes = Encoding.UTF8.GetBytes(strContent);
            WriteFile(strPath, bytes, bytes.Length);
        }

        public void WriteFile(string strPath, byte[] bytes, int length)
        {
            string path = LocalPath(strPath);
            // Missing parent folders are created, and CreateDirectory does nothing if the folder
            // already exists.
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            // FileMode.Create replaces an existing file's content.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                // Only the first length bytes are written; a length past the end of the array
                // throws.
                fs.Write(bytes, 0, length);
            }
        }

        public bool FindFile(string strPath)
        {
            return File.Exists(LocalPath(strPath));
        }

        public void DeleteFileAbsolutePath(string strPath)
        {
            string path = LocalPath(strPath);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void DeleteEntireDir(string strDir)
        {
            string dir = LocalPath(strDir);
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// 删除该文件夹下（不含子文件夹）最后写入时间早于指定天数的文件。
        /// </summary>
        public void DeleteFile(string strDir, int days)
        {
            string dir = LocalPath(strDir);
            if (!Directory.Exists(dir))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                // The cutoff is now minus days: with days 7, a file written eight days ago goes
                // and one written six days ago stays; with days 0, almost every file goes.
                if (File.GetLastWriteTime(file) < DateTime.Now.AddDays(-days))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// 删除最后写入时间早于指定天数的子文件夹。
        /// </summary>
        public void DeleFolder(string strDir, int days)
        {
            string dir = LocalPath(strDir);
            if (!Directory.Exists(dir))
            {
                return;
            }
            foreach (string sub in Directory.GetDirectories(dir))
            {
                // Only the subfolder's own timestamp is compared; a matching subfolder is deleted
                // with all its contents.
                if (Directory.GetLastWriteTime(sub) < DateTime.Now.AddDays(-days))
                {
                    Directory.Delete(sub, true);
                }
            }
        }

        /// <summary>
        /// 所选路径；取消对话框时为 ""。
        /// </summary>
        public string OpenFileDialog(string strInitialDirectory, string strFilter, string strTitle)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
            {
                InitialDirectory = strInitialDirectory,
                Filter = strFilter,
                Title = strTitle,
            };
            // ShowDialog returns a nullable bool, so null and false both count as cancelled.
            return dialog.ShowDialog() == true ? dialog.FileName : "";
        }

        /// <summary>
        /// 所选路径；取消对话框时为 ""。
        /// </summary>
        public string SaveFileDialog(string strInitialDirectory, string strFilter, string strTitle, string strDefaultName)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                InitialDirectory = strInitialDirectory,
                Filter = strFilter,
                Title = strTitle,
                FileName = strDefaultName,
            };
            return dialog.ShowDialog() == true ? dialog.FileName : "";
        }
    }
}
