/*
 * Holds file state for a project: the open file name, the current path, and whether Save and Save
 * As are enabled. Every setter raises BaseModel's OnPropertyChanged so bound views refresh. Two
 * virtual methods supply default results for subclasses to override.
 */
using LocalTool.BaseINotify;
using SafConfigExInterface.InterfaceProject;

namespace SafConfigExInterface.classFileManage
{
    public class CFileManageBase : BaseModel
    {
        #region property
        private string _OpenFileName;
        public string m_OpenFileName
        {
            get => _OpenFileName;
            set
            {
                // The notification fires even when the value is unchanged, and the literal name
                // must match the property if it is renamed.
                _OpenFileName = value;
                OnPropertyChanged("m_OpenFileName");
            }
        }

        private string _strCurrentFilepath;
        public string m_StrCurrentFilepath
        {
            get => _strCurrentFilepath;
            set
            {
                _strCurrentFilepath = value;
                OnPropertyChanged("m_StrCurrentFilepath");
            }
        }

        private bool _isEnabled_SaveFile;//按钮是否可用
        public bool bIsEnabled_SaveFile
        {
            get => _isEnabled_SaveFile;
            set
            {
                _isEnabled_SaveFile = value;
                OnPropertyChanged("bIsEnabled_SaveFile");
            }
        }

        /// <summary>
        /// Starts true while Save starts false, so only Save As is enabled at first.
        /// </summary>
        private bool _isEnabled_SaveAsFile = true;//按钮是否可用
        public bool bIsEnabled_SaveAsFile
        {
            get => _isEnabled_SaveAsFile;
            set
            {
                _isEnabled_SaveAsFile = value;
                OnPropertyChanged("bIsEnabled_SaveAsFile");
            }
        }
        #endregion property
        #region method
        public virtual string SetFilePath()
        {
            return "";
        }
        /// <summary>
        /// By default this reports failure and stores nothing; a subclass must override it to write
        /// the file.
        /// </summary>
        public virtual bool EncryptedStorage(IProject cProject, string strFilePath)
        {
            return false;
        }
        #endregion method
    }
}
