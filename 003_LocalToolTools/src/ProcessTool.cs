using System;
using System.Diagnostics;
using System.IO;

namespace LocalTool.Tools
{
    /// <summary>
    /// Starts the helper programs that ship beside the program (a folder under the program's
    /// folder, or its parent folder) and closes them by process name.
    /// </summary>
    public static class ProcessTool
    {
        /// <summary>
        /// Starts strFolder\strExeName.exe under the program's folder with the argument; a helper
        /// that is not installed is skipped. bWaitForExit blocks until it ends.
        /// </summary>
        public static void OpenExe(string strFolder, string strExeName, bool bWaitForExit, string strArguments)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strFolder, strExeName + ".exe");
            if (!File.Exists(path))
            {
                return;
            }
            Process process = Process.Start(new ProcessStartInfo(path, strArguments) { WorkingDirectory = Path.GetDirectoryName(path) });
            if (bWaitForExit)
            {
                process.WaitForExit();
            }
        }

        public static void OpenSimulator(string strFolder, string strExeName, bool bWaitForExit)
        {
            OpenExe(strFolder, strExeName, bWaitForExit, "");
        }

        /// <summary>
        /// Starts strExeName.exe from the program's parent folder; throws when it cannot be started.
        /// </summary>
        public static void OpenParentSimulator(string strExeName, bool bWaitForExit)
        {
            string parent = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).FullName;
            string path = Path.Combine(parent, strExeName + ".exe");
            Process process = Process.Start(new ProcessStartInfo(path) { WorkingDirectory = parent });
            if (bWaitForExit)
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Ends every process of that name (without ".exe").
        /// </summary>
        public static void CloseSimulator(string strProcessName)
        {
            foreach (Process process in Process.GetProcessesByName(strProcessName))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
