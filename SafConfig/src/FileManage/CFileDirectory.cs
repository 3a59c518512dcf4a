/*
 * Keeps a history of directory paths for open and save dialogs, with the most recently saved path
 * last in the list. That last path is handed out as the starting directory, and C:\ is used when
 * the history is empty.
 */
using System.Collections.ObjectModel;

namespace SafConfig.FileManage
{
    /// <summary>
    /// 该类提供文件保存、获取操纵
    /// </summary>
    public class CFileDirectory
    {
        //保存劝勉路径的历史 
        public ObservableCollection<string> m_HistoryPathList = new ObservableCollection<string>();

        /// <summary>
        /// 获取文件打开、保存路径
        /// </summary>
        public string GetInitialDirectory()
        {
            if (m_HistoryPathList.Count == 0)
            {
                return @"c:\";
            }
            return m_HistoryPathList[m_HistoryPathList.Count - 1];
        }



        /// <summary>
        /// 保存文件打开、保存路径
        /// </summary>
        /// <param name="path"></param>
        public void SaveInitialDirectory(string path)
        {
            // Removing first and then re-adding moves an existing path to the end, so this call
            // never adds a duplicate and the newest path is the one GetInitialDirectory returns.
            m_HistoryPathList.Remove(path);
            m_HistoryPathList.Add(path);
        }



        /// <summary>
        /// 删除文件打开、保存路径
        /// </summary>
        /// <param name="path"></param>
        public void RemoveInitialDirectory(string path)
        {
            m_HistoryPathList.Remove(path);
        }

    }
}
