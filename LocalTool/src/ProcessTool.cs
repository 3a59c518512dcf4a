/*
 * Starts helper executables from the program's folder tree and kills processes by name; a launch
 * can wait for the child to exit.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace LocalTool.Tools
{
    /// <summary>
    /// 启动随程序发布的辅助程序（位于程序目录下的文件夹或程序的上级目录），并按进程名关闭它们。
    /// </summary>
    public static class ProcessTool
    {
        /// <summary>
        /// 带参数启动程序目录下的 strFolder\strExeName.exe；未安装的辅助程序跳过。
        /// bWaitForExit 为 true 时等待其结束。
        /// </summary>
        public static void OpenExe(string strFolder, string strExeName, bool bWaitForExit, string strArguments)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strFolder, strExeName + ".exe");
            // A missing executable is skipped silently.
            if (!File.Exists(path))
            {
                return;
            }
            // The working directory is the executable's own folder, so its relative paths resolve
            // there.
            Process process = Process.Start(new ProcessStartInfo(path, strArguments) { WorkingDirectory = Path.GetDirectoryName(path) });
            if (bWaitForExit)
            {
                // Blocks the calling thread until the child exits.
                process.WaitForExit();
            }
        }

        public static void OpenSimulator(string strFolder, string strExeName, bool bWaitForExit)
        {
            OpenExe(strFolder, strExeName, bWaitForExit, "");
        }

        /// <summary>
        /// 从程序的上级目录启动 strExeName.exe；无法启动时抛出异常。
        /// </summary>
        public static void OpenParentSimulator(string strExeName, bool bWaitForExit)
        {
            // BaseDirectory ends with a separator, and without TrimEnd GetParent would return the
            // program folder itself; for C:\Tools\App\ the parent is C:\Tools.
            string parent = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).FullName;
            string path = Path.Combine(parent, strExeName + ".exe");
            // Unlike OpenExe, there is no existence check, so a missing file makes Process.Start
            // throw.
            Process process = Process.Start(new ProcessStartInfo(path) { WorkingDirectory = parent });
            if (bWaitForExit)
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// 结束该名称（不含 ".exe"）的所有进程。
        /// </summary>
        public static void CloseSimulator(string strProcessName)
        {
            foreach (Process process in Process.GetProcessesByName(strProcessName))
            {
                try
                {
                    // Kill failures, such as a process that has already exited, are swallowed so
                    // the remaining processes are still tried.
                    process.Kill();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
