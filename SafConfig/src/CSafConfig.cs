using System.Collections.Generic;
using SafConfig.AutoSave;
using SafConfig.AutoUpdate.DataBase;
using SafConfig.FileManage;
using SafConfig.ODM_Info;
using SafConfig.ProductModel;
using SafConfig.UserManage;
using SafConfigExInterface.InterfaceProduct;
using SafConfigExInterface.InterfaceProject;

namespace SafConfig
{
    /// <summary>
    /// The program's shared state. App creates the managers at start-up; the current product and
    /// project change as projects are created, opened and closed.
    /// </summary>
    public static class CSafConfig
    {
        public static List<MainWindow> m_MainWindow;
        public static COdmCfgInfo cOdmCfgInfo;
        public static CUserManage cUserManage;
        public static CFileManage cFileManage;
        /// <summary>
        /// The update starter's config (..\StarterConfig.json); null when there is none.
        /// </summary>
        public static CConfigData cStarterConfig;
        public static CAutoSave m_cAutoSave;
        public static CProductManage cProductManage;
        public static IProduct cProduct;
        public static IProject cProject;
        /// <summary>
        /// Folder of the auto-saved project, with a trailing separator.
        /// </summary>
        public static string m_tempPath;
        public static string m_tempFileName;
    }
}
