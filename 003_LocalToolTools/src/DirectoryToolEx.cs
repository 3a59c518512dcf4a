using System.IO;

namespace LocalTool.Tools
{
    public static class DirectoryToolEx
    {
        /// <summary>
        /// The current directory, without a trailing separator.
        /// </summary>
        public static string GetCurrentDirectory()
        {
            return Directory.GetCurrentDirectory();
        }
    }
}
