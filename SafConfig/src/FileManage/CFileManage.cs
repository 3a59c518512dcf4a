/*
 * Handles the life cycle of the encrypted project file: opening, saving, save-as, autosave and
 * closing, plus persisting dialog directories and cleaning temporary files. To open a file,
 * AppOpenFile calls OpenFile, which checks the extension, reads and AES-decrypts the file, and
 * deserializes a CFileJsonShell. The shell names the product; that product builds the project,
 * which then loads the inner JSON. Every save route ends in SaveFile, which shows the save dialog
 * through SetFilePath when the path is empty and then calls EncryptedStorage. The current path,
 * the display name and m_OperateState are shared by all of these methods; the state setter
 * controls which save commands are enabled and the "*" mark on the name.
 */
using LocalTool.Tools;
using Newtonsoft.Json;
using SafConfig.AutoUpdate.DataBase;
using SafConfig.ViewModel;
using SafConfigExInterface.classFileManage;
using SafConfigExInterface.interfaceProduct;
using SafConfigExInterface.InterfaceProduct;
using SafConfigExInterface.InterfaceProject;
using System;
using System.Linq;
using System.Windows;

namespace SafConfig.FileManage
{
    public class CFileManage : CFileManageBase
    {
        /// <summary>
        /// Performs every disk read, write, dialog and deletion in this class.
        /// </summary>
        public FileSystem fileTool = new FileSystem();
        /// <summary>
        /// Set only by SetFilePath, to the last backslash segment of the chosen save path.
        /// </summary>
        public string m_StrFileName = "Undefined";
        /// <summary>
        /// Initial directory for the open and save dialogs; updated on each open and save, and
        /// replaced as a whole by OpenDirectorys.
        /// </summary>
        public CFileDirectory fileDirectory = new CFileDirectory();
        public AutoSaveState m_autoSaveState = AutoSaveState.NoNeedSave;

        public enum Filestate
        {
            HasFileSaved,
            HasFileNotSaved,
            NoFile,
        };

        public enum AutoSaveState
        {
            NeedSave,
            NoNeedSave,
        };

        SafConfig.UserManage.CUserManage m_cUserManage;
        public bool IsDoublelckOpenFile = false;
        /// <summary>
        /// Setting NoFile before the name disables both save commands and strips any "*" from the
        /// previous name; the display name then starts as the UndefineProjectName resource.
        /// </summary>
        public CFileManage(SafConfig.UserManage.CUserManage cUserManage)
        {
            m_cUserManage = cUserManage;
            m_OperateState=Filestate.NoFile;

            m_OpenFileName = Application.Current.TryFindResource("UndefineProjectName") as string;
        }

        private Filestate _operateState = Filestate.NoFile;
        /// <summary>
        /// Each assignment sets the two enable flags and rewrites the name's "*" mark; for example,
        /// "Demo.scfgx" becomes "*Demo.scfgx" under HasFileNotSaved, stays that way if set again,
        /// and goes back to "Demo.scfgx" under the other two states.
        /// </summary>
        public Filestate m_OperateState
        {
            get { return _operateState; }

            set
            {
                _operateState = value;

                switch(value)
                {
                    case Filestate.HasFileSaved:
                        bIsEnabled_SaveFile = false;
                        bIsEnabled_SaveAsFile = true;
                        break;
                    case Filestate.HasFileNotSaved:
                        bIsEnabled_SaveFile = true;
                        bIsEnabled_SaveAsFile = true;
                        break;
                    case Filestate.NoFile:
                        bIsEnabled_SaveFile = false;
                        bIsEnabled_SaveAsFile = false;
                        break;
                }

                if (value == Filestate.HasFileNotSaved)
                {
                    if (m_OpenFileName != null)
                    {
                        // Every "*" is removed before one is prefixed, so repeated assignments
                        // never stack marks; a "*" inside the real name is removed as well.
                        m_OpenFileName = "*" + m_OpenFileName.Replace("*", string.Empty);
                    }
                }
                else
                {
                    if (m_OpenFileName != null)
                    {
                        m_OpenFileName = m_OpenFileName.Replace("*", string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the caller may treat the project as closed; false means the user
        /// cancelled or a save failed, and the project is left open.
        /// </summary>
        private bool CloseFile(ref IProject cProject)
        {
            if (cProject == null)
            {
                // With no project there is nothing to save, so it only starts the loading window,
                // passing this process's id as the argument.
                ProcessTool.OpenExe("Config", "Wpf.Loading", false, "" + System.Diagnostics.Process.GetCurrentProcess().Id + "");
                return true;
            }

            if (m_OperateState == Filestate.HasFileNotSaved)
            {
                MessageWindow mw = new MessageWindow(Application.Current.TryFindResource("Warning") as string, Application.Current.TryFindResource("NotYetSave") as string, Application.Current.TryFindResource("Yes") as string, Application.Current.TryFindResource("No") as string, Application.Current.TryFindResource("Cancel") as string);
                // OK saves and Cancel aborts; any other result, such as No, falls through and
                // discards the changes.
                if (mw.MessageBoxResult == MessageBoxResult.OK)  //是的话，保存文件
                {
                    // A null path becomes "", which makes SaveFile prompt for a location.
                    string strSaveFile = m_StrCurrentFilepath ?? "";
                    if (SaveFile(cProject, ref strSaveFile))
                    {
                        m_StrCurrentFilepath = strSaveFile;
                    }
                    else
                    {
                        MessageBox.Show(Application.Current.TryFindResource("errSaveFail") as string);
                        return false;
                    }
                }
                else if (mw.MessageBoxResult == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            //软件自动保存功能,关闭工程时，若当前工程为自动保存的临时文件，需重新设置保存路径
            while (m_StrCurrentFilepath == (CSafConfig.m_tempPath + CSafConfig.m_tempFileName))
            {
                // The loop repeats while the path is still the autosave temp file. If the dialog
                // yields an empty path, EncryptedStorage returns false and the close aborts
                // instead of looping again.
                ShowMessageTool.Show("当前工程为自动保存工程，程序关闭后将丢失，请重新设置保存路径");
                string strSaveFile = "";
                if (SaveFile(cProject, ref strSaveFile))
                {
                    m_StrCurrentFilepath = strSaveFile;
                }
                else
                {
                    MessageBox.Show(Application.Current.TryFindResource("errSaveFail") as string);
                    return false;
                }
            }

                        
            // The loading window starts and the project is released only after every required save
            // has succeeded.
            ProcessTool.OpenExe("Config", "Wpf.Loading", false, "" + System.Diagnostics.Process.GetCurrentProcess().Id + "");
            CloseLastProject(ref cProject);
            return true;
        }

        /// <summary>
        /// The main window's product view is released before the project itself is closed.
        /// </summary>
        private void CloseLastProject(ref IProject cProject)
        {
            if (cProject != null)
            {
                CSafConfig.m_MainWindow[0].CloseLastProject();  //释放上一个产品界面
                cProject.CloseProject();
            }
        }

        /// <summary>
        /// Filters to *.scfgx, labels the filter with the CompanyName resource, and starts in the
        /// remembered directory.
        /// </summary>
        public string GetStrPathByDialog()
        {
            string title = Application.Current.TryFindResource("OpenProject") as string;
            return fileTool.OpenFileDialog(fileDirectory.GetInitialDirectory(),
                                           string.Format("{0} files(*.scfgx) |*.scfgx",
                                           Application.Current.TryFindResource("CompanyName")),
                                           title);
        }

        /// <summary>
        /// The envelope that is encrypted on save: three header fields used to choose the product
        /// on open, plus the project's own JSON from TransToString.
        /// </summary>
        class CFileJsonShell
        {
            public string CodeName = "";
            public string ProductName = "";
            public string ConfigVer = "";
            public string Json = "";
        }
        class CUpdateProjectFile
        {
            public FileSystem fileTool = new FileSystem();

            /// <summary>
            /// Decides only by the text after the last "." in the path, compared in lower case:
            /// "a.v2.SCFGX" gives true, "a.scfg" shows the old-format message and returns false,
            /// and anything else shows the unknown-extension message and returns false.
            /// </summary>
            public bool CheckAndUpdate(string strFilePath)
            {
                try
                {
                    // The split covers the whole path, so an extensionless file inside a dotted
                    // folder, such as "C:\v1.0\proj", yields "0\proj" and counts as unknown. An
                    // empty path yields no parts and Last() throws; OpenFile rules that case out
                    // first.
                    string[] nameParts = strFilePath.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries).ToArray();
                   
                    switch (nameParts.Last().ToLower())
                    {
                        case "scfgx":
                            {//新版win执行文件                            
                                return true;
                            }
                        case "scfg":
                            {//旧版win执行文件
                                MessageBox.Show("(*)该文件为旧版软件工程文件，与当前版本不兼容。");
                                break;
                            }
                        default:
                            {//其他
                                MessageBox.Show("(*)该文件扩展名无法识别。");
                                break;
                            }
                    }
                    return false;
                }
                catch (Exception)
                {
                    throw;
                }
                
            }
        }

        /// <summary>
        /// Each failure returns false. The failure paths after the extension check also close the
        /// "Wpf.Loading" window and show a message.
        /// </summary>
        private bool OpenFile(ref IProduct cProduct, ref IProject cProject, ref string strFilePath, ProductModel.CProductManage cProductManage)
        {
            if (strFilePath == "")
            {
                return false;
            }
            CUpdateProjectFile updateProjectFile = new CUpdateProjectFile();
            if (!updateProjectFile.CheckAndUpdate(strFilePath))
            {
                return false;
            }

            string strJson="";
            CFileJsonShell fileObj;

            //解密文件
            try
            {
                // The directory is remembered before the read, so it is updated even when the read
                // or the decryption fails.
                fileDirectory.SaveInitialDirectory(strFilePath);
                byte[] byteFile;
                if (fileTool.ReadFile(strFilePath, out byteFile) != FileSystem.RES_FileSystem.RES_OK)
                {
                    // A non-OK read result is turned into an exception so that read and decrypt
                    // failures share the one catch below.
                    throw new Exception();
                }
                else
                {
                    strJson = new AESSystem().DecryptStringFromBytes_Aes(byteFile);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("文件解析失败！");
                ProcessTool.CloseSimulator("Wpf.Loading");
                return false;
            }

            //解析Json
            fileObj = JsonConvert.DeserializeObject<CFileJsonShell>(strJson);
            // The product is chosen from the shell's CodeName, ProductName and ConfigVer together.
            cProduct = cProductManage.GetProductInstanceByCodeName(fileObj.CodeName,fileObj.ProductName,fileObj.ConfigVer);
            if (cProduct == null)
            {
                // Clears the caller's project reference so it does not keep an older project after
                // the failed open.
                cProject = null;
                ProcessTool.CloseSimulator("Wpf.Loading");
                CSafConfig.m_MainWindow[0].ClearPorject();//清理三级目录
                MessageBox.Show(Application.Current.FindResource("errNoCurrentType") as string);
                return false;
            }
            
            cProduct.m_MainFormDisplayName = fileObj.ProductName;
            cProduct.SetUser(CSafConfig.cUserManage.m_cUserCurrent);
            // Products that take a file manager receive the global CSafConfig.cFileManage
            // instance.
            if (cProduct is IProduct_FileManage)
            {
                (cProduct as IProduct_FileManage).SetFileManage(CSafConfig.cFileManage);
            }

            cProject = cProduct.InitProject();
            // If the content fails to load, cProject still refers to the newly created project
            // when false is returned.
            if (!cProject.OpenProjectWithContent(fileObj.Json))
            {
                ProcessTool.CloseSimulator("Wpf.Loading");
                MessageBox.Show(Application.Current.FindResource("errLoadProjectFail") as string);
                return false;
            }

            // The path is written to the user record and the local user file only after the
            // content has loaded.
            m_cUserManage.m_cUserCurrent.SaveFilePath(strFilePath);
            m_cUserManage.WriteLocalUserFile();
            // The name is the last backslash segment; for example, "D:\work\line1.scfgx" gives
            // "line1.scfgx".
            SetProjectName(strFilePath.Split('\\').Last());
            return true;

        }

        /// <summary>
        /// 打开文件动作，同时若打开文件成功，则记录路径。
        /// </summary>
        /// <param name="cProduct"></param>
        /// <param name="cProject"></param>
        /// <param name="strFilePath"></param>
        /// <param name="cProductManage"></param>
        /// <returns>打开文件成功返回true，反之返回false。</returns>
        public bool AppOpenFile(ref IProduct cProduct, ref IProject cProject, string strFilePath, ProductModel.CProductManage cProductManage)
        {
            // Clears the path and name first, so a failed open leaves no stale path behind.
            m_StrCurrentFilepath = "";
            SetProjectName("");
            if (!OpenFile(ref cProduct, ref cProject, ref strFilePath, cProductManage))
               return false;

            m_StrCurrentFilepath = strFilePath;
            SetProjectName(strFilePath.Split('\\').Last());
            // HasFileSaved removes the "*" mark, disables Save and leaves Save As enabled.
            m_OperateState = Filestate.HasFileSaved;
            return true;
        }

        public void AppSaveFile(IProject cProject )
        {

            try
            {
                // When the path equals the uploadedFile resource, it shows a message and clears
                // the path, so the save asks for a new location. FindResource throws if the
                // resource is missing; the catch lets the save go on with the current path.
                if (!string.IsNullOrEmpty(m_StrCurrentFilepath) && m_StrCurrentFilepath == Application.Current.FindResource("uploadedFile") as string)
                {
                    SafConfigExInterface.ShowMessageToolEx.Show(m_StrCurrentFilepath);
                    m_StrCurrentFilepath = "";
                }
            }
            catch (Exception)
            {            
            }


            string strFilePath = (string.IsNullOrEmpty(m_StrCurrentFilepath)) ? "" : m_StrCurrentFilepath;

            // The state changes only on success. The path is written back either way: it is the
            // path that was tried, or "" when the dialog returned nothing.
            if (SaveFile(cProject, ref strFilePath))
            {
                m_OperateState = Filestate.HasFileSaved;
            };

            m_StrCurrentFilepath = strFilePath;
        }

        /// <summary>
        /// Marks the new project as saved and renames it, but leaves the current path as it is.
        /// </summary>
        public IProject AppNewProject(IProduct cProduct)
        {

            SetProjectName(Application.Current.TryFindResource("UndefineProjectName") as string);
            m_OperateState=Filestate.HasFileSaved;
            return cProduct.InitProject();
            
        }

        public void AppSaveAsFile(IProject cProject)
        {

            // Always starts from "", so the dialog is always shown; the path and state change only
            // when the write succeeds.
            string strFilePath=""; 
            if (SaveFile(cProject, ref strFilePath))
            {
                m_StrCurrentFilepath = strFilePath;
                m_OperateState = Filestate.HasFileSaved;
            };

        }

        /// <summary>
        /// 软件自动保存功能调用接口
        /// </summary>
        /// <param name="project"></param>
        /// <param name="strFilePath"></param>
        public void SaveFileForAutoSave(IProject project, string strFilePath)
        {
            try
            {
                // BeginInvoke only queues the save on the UI dispatcher, so this method returns
                // before the save runs. The save's result is discarded, and the try covers only
                // the queuing. An empty path would open the save dialog when the queued save runs.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SaveFile(project, ref strFilePath);
                }));

            }
            catch (Exception)
            {
                
            }
        }

        public bool AppCloseFile(ref IProject cProject)
        {

            // Only a successful close resets the path and name and sets NoFile, which disables
            // both save commands.
            if (CloseFile(ref cProject))  //关闭文件。
            {
                m_StrCurrentFilepath = "";
                SetProjectName("");
                m_OperateState = Filestate.NoFile;
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 手动设置文件保存路径
        /// </summary>
        /// <returns></returns>
        public override string SetFilePath()
        {
            string title = Application.Current.TryFindResource("SaveProject") as string;
            // The dialog proposes the current display name with its "*" removed.
            string strPath = fileTool.SaveFileDialog(fileDirectory.GetInitialDirectory(),
                                                      string.Format("{0} files(*.scfgx) |*.scfgx",
                                                      Application.Current.TryFindResource("CompanyName")), title, m_OpenFileName.Replace("*", ""));
            // The file name, display name and user record are updated as soon as a path is chosen,
            // before anything is written.
            if (strPath != "")
            {
                m_StrFileName = strPath.Split('\\').Last();
                SetProjectName(m_StrFileName);

                //保存路径到缓存
                m_cUserManage.m_cUserCurrent.SaveFilePath(strPath);
                m_cUserManage.WriteLocalUserFile();
            }
            return strPath;
        }

        /// <summary>
        /// Returns false for an empty path, empty project JSON or a write exception. The header
        /// fields come from the global CSafConfig.cProduct rather than from the cProject argument.
        /// </summary>
        public override bool EncryptedStorage(IProject cProject, string strFilePath)
        {
            if (strFilePath != "")
            {
                // The directory is remembered before the content check, so even a failed save
                // updates it.
                fileDirectory.SaveInitialDirectory(strFilePath);

                //Json数据获取
                string strJson = cProject.TransToString();
                if (string.IsNullOrEmpty(strJson))
                {
                    return false;
                }

                //添加标识头
                CFileJsonShell fileShell = new CFileJsonShell
                {
                    CodeName = CSafConfig.cProduct.m_CodeName,
                    ProductName = CSafConfig.cProduct.m_strModelName,
                    ConfigVer = CSafConfig.cProduct.m_ConfigVer,
                    Json = strJson,
                };
                // The whole shell is serialized and then encrypted; OpenFile reverses this by
                // decrypting first and then deserializing the shell.
                string strFile = JsonConvert.SerializeObject(fileShell);

                //加密
                byte[] byteFile = new AESSystem().EncryptStringToBytes_Aes(strFile);


                try
                {
                    fileTool.WriteFile(strFilePath, byteFile, byteFile.Length);
                }
                catch (Exception ex_WriteFile)
                {
                    ShowMessageTool.Show(ex_WriteFile.Message);
                    return false;
                }
                return true;
            }
            else
                return false;
        }

        private bool SaveFile(IProject cProject, ref string strFilePath)
        {
            // A null project counts as a successful save, so callers such as CloseFile and
            // AppSaveFile go on as if it had been saved.
            if (cProject == null)   //无工程文件直接返回，不保存。
            {
                return true;
            }
            if (strFilePath == "")
            {
                // The ref parameter receives the chosen path, so callers can store it; an empty
                // result makes EncryptedStorage return false.
                strFilePath = SetFilePath();
            }
            return EncryptedStorage(cProject, strFilePath);
        }

        public bool SaveDirectorys()
        {
            try
            {
                // Writes the directory record as JSON to Json\Config.json under the startup path;
                // OpenDirectorys reads the same file.
                fileTool.WriteFile(System.Windows.Forms.Application.StartupPath + "\\Json\\Config.json", JsonConvert.SerializeObject(fileDirectory));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void ClearTempFile()
        {
            // The autosave temp file is first removed from the remembered directories and then
            // deleted.
            string path = CSafConfig.m_tempPath + CSafConfig.m_tempFileName;
            fileDirectory.RemoveInitialDirectory(path);
            fileTool.DeleteFileAbsolutePath(path);

            //清除无用备份文件
            fileTool.DeleteFile(CSafConfig.m_tempPath, 30);

            //清除DUMP文件
            fileTool.DeleteFile(App.Dump_DefaultFile, 30);

            //清除无用错误日志
            fileTool.DeleFolder(LocalTool.LogHelp.LogError_DefaultFile, 30);
            //清除无用事件日志
            fileTool.DeleFolder(LocalTool.LogHelp.LogInfo_DefaultFile, 30);
        }

        public bool OpenDirectorys()
        {
            try
            {
                string strDir = "";
                fileTool.ReadFile(System.Windows.Forms.Application.StartupPath + "\\Json\\Config.json", ref strDir);
                // Empty content keeps the current directory record; only non-empty content
                // replaces it.
                if (strDir != "")
                {
                    fileDirectory = JsonConvert.DeserializeObject<CFileDirectory>(strDir);
                }

                return true;
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 获取启动器配置文件
        /// </summary>
        /// <returns></returns>
        public CConfigData GetStarterConfig()
        {
            try
            {
                string strDir = "";
                System.IO.DirectoryInfo loDir = new System.IO.DirectoryInfo(System.Windows.Forms.Application.StartupPath);
                // Reads the file from the parent of the startup folder; for example, "C:\App\bin"
                // gives "C:\App\StarterConfig.json". It returns null when the file is empty or on
                // any error.
                fileTool.ReadFile(loDir.Parent.FullName + "\\StarterConfig.json", ref strDir);
                if (strDir != "")
                {
                    return JsonConvert.DeserializeObject<CConfigData>(strDir);
                }
                return null;
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
                return null;
            }
        }

        public void SetProjectName(string strFileName)
        {
                // Stores the name as given, with no handling of "*"; the m_OperateState setter is
                // what adds or removes that mark.
                m_OpenFileName = strFileName;
        }
    }
}
