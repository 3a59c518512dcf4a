using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using LocalTool.ResourceDictionary;
using SafConfig.AutoSave;
using SafConfig.FileManage;
using SafConfig.ODM_Info;
using SafConfig.ProductModel;
using SafConfig.UserManage;

namespace SafConfig
{
    /// <summary>
    /// The program's start: loads the texts and styles, creates the managers, logs the user in and
    /// opens the main window with the product picker, the default product or the file named on the
    /// command line.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The manufacturer name the open main window runs under.
        /// </summary>
        public static string AssociationProcess { get; set; }

        /// <summary>
        /// Folder of the crash dumps, cleared of old files on exit.
        /// </summary>
        public static string Dump_DefaultFile = AppDomain.CurrentDomain.BaseDirectory + "Dump\\";

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // A project named on the command line is found from the folder the program was started in.
            string path = e.Args.Length > 0 ? Path.GetFullPath(e.Args[0]) : null;
            // The data files are named relative to the program's folder, also when a double-clicked
            // project file starts the program elsewhere.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            ChooseLanguage(Enum.TryParse(SafConfig.Properties.Settings.Default.Language, out ThemesController.Language language) ? language : ThemesController.Language.Chinese);

            CSafConfig.m_MainWindow = new List<MainWindow>();
            CSafConfig.cOdmCfgInfo = new COdmCfgInfo();
            CSafConfig.cUserManage = new CUserManage();
            CSafConfig.cFileManage = new CFileManage(CSafConfig.cUserManage);
            CSafConfig.cFileManage.OpenDirectorys();
            CSafConfig.cStarterConfig = CSafConfig.cFileManage.GetStarterConfig();
            CSafConfig.m_tempPath = AppDomain.CurrentDomain.BaseDirectory + "Temp\\";
            CSafConfig.m_tempFileName = "AutoSave.scfgx";
            CSafConfig.m_cAutoSave = new CAutoSave();
            CSafConfig.cProductManage = new CProductManage();

            DefaultSettingInfo defaultSetting = new DefaultSettingInfo();
            if (!defaultSetting.m_cInfo.bIfDonotShowLogin)
            {
                // The login window shows itself modally in its constructor.
                LoginWindow loginWindow = new LoginWindow();
                if (loginWindow.m_WinRes != LoginWindow.ENUM_WinRes.ePass)
                {
                    Shutdown();
                    return;
                }
            }
            else
            {
                CSafConfig.cUserManage.Init();
                CSafConfig.cUserManage.SetCurrentUser(CSafConfig.cUserManage.m_cUserCollection.m_listCUser[0]);
            }

            MainWindow mainWindow = new MainWindow();
            mainWindow.Closed += (s, args) => Shutdown();
            if (path != null)
            {
                mainWindow.OpenFile(path);
            }
            else if (defaultSetting.m_cInfo.bifDonotShowSelect)
            {
                mainWindow.SelectProduct(defaultSetting.m_cInfo.DefaultSelectProduct);
            }
            else
            {
                mainWindow.ShowProductSelectWindowFirst();
            }
        }

        /// <summary>
        /// Switches the program's texts to the language and remembers it for the next start.
        /// </summary>
        public static void ChooseLanguage(ThemesController.Language language)
        {
            ThemesController.language = language;
            IList<ResourceDictionary> dictionaries = Current.Resources.MergedDictionaries;
            ResourceDictionary texts = new ResourceDictionary() { Source = new Uri("/SafConfig;component/src/Resources/Language/" + language + ".xaml", UriKind.Relative) };
            ResourceDictionary old = dictionaries.FirstOrDefault(item => item.Source != null && item.Source.OriginalString.Contains("/Resources/Language/"));
            if (old != null)
            {
                dictionaries[dictionaries.IndexOf(old)] = texts;
            }
            else
            {
                dictionaries.Add(texts);
            }
            SafConfig.Properties.Settings.Default.Language = language.ToString();
            SafConfig.Properties.Settings.Default.Save();
        }
    }
}
