/*
 * Returns the process's current directory as Directory.GetCurrentDirectory reports it.
 */
using System.IO;

namespace LocalTool.Tools
{
    public static class DirectoryToolEx
    {
        /// <summary>
        /// 当前目录，末尾不带分隔符。
        /// </summary>
        public static string GetCurrentDirectory()
        {
            return Directory.GetCurrentDirectory();
        }
    }
}
