/*
 * Loads branding and contact settings into a CInfo when constructed, from Json\OemCfgFrame.json
 * read as GB2312 relative to the working directory. If reading or parsing throws, a message box
 * reports the missing file. m_cInfo then keeps its previous value, a default CInfo on first load.
 * CInfo pairs each optional text with a Visibility field that its setter keeps in step, so a view
 * can hide empty entries.
 */
using LocalTool.BaseINotify;
using LocalTool.Tools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SafConfig.ODM_Info
{
    public class COdmCfgInfo
    {
        public CInfo m_cInfo=new CInfo();
        public COdmCfgInfo()
        {
           Init();
        }

        public void Init()
        {
            try
            {
                string jsonFilePath = "Json\\OemCfgFrame.json";
                string jsonStringInfo = string.Empty;
                FileSystem fileSystem = new FileSystem();
                fileSystem.ReadFile(jsonFilePath, ref jsonStringInfo, System.Text.Encoding.GetEncoding("gb2312"));

                // Json.NET returns null for empty input, so an empty file replaces m_cInfo with
                // null and shows no message.
                m_cInfo = JsonConvert.DeserializeObject<CInfo>(jsonStringInfo);
            }
            catch (Exception ex)
            {
                MessageBox.Show("没有找到配置文件：OemCfgFrame.json");
            }

        }

        public class CInfo
        {
            /// <summary>
            /// A public field, so a JSON key of this name is also read; whichever of it and
            /// HelpInfo is applied last wins.
            /// </summary>
            public Visibility HelpInfoShow;
            private string helpInfo;

            public string SoftwareCopyRight { get; set; }

            public List<string> LanguageSpecies;

            public bool DefaultUser_pw_Show;
            public bool bIfShow_SwitchLanguage;
            public string CompanyName;
            public string CompanyNameEng;
            public string CompanyNameRus;
            public string Version;
            public string ManufacturerName;
            public string m_logo
            {
                get;
                set;
            }

            public string ProjectLogo
            {
                get;
                set;
            }

            public string ProjectFileLogo
            {
                get;
                set;
            }

            /// <summary>
            /// Json.NET fills properties through their setters, so HelpInfoShow follows the loaded
            /// text: null or "" gives Collapsed, anything else Visible. If HelpInfo is never set,
            /// HelpInfoShow keeps the enum default, Visible.
            /// </summary>
            public string HelpInfo
            {
                get { return helpInfo; }

                set {
                    helpInfo = value;
                    HelpInfoShow = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;}
            }

            public Visibility WeChatInfoShow;
            private string weChatInfo;
            /// <summary>
            /// Same pattern as HelpInfo, driving WeChatInfoShow.
            /// </summary>
            public string WeChatInfo
            {
                get { return weChatInfo; }

                set
                {
                    weChatInfo = value;
                    WeChatInfoShow = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
                }
            }

            public Visibility OfficalWebInfoShow;
            private string officalWebInfo;
            /// <summary>
            /// Same pattern, driving OfficalWebInfoShow.
            /// </summary>
            public string OfficalWebInfo
            {
                get { return officalWebInfo; }

                set
                {
                    officalWebInfo = value;
                    OfficalWebInfoShow = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;                }
            }

            public Visibility CustomerServiceInfoShow;
            private string customerServiceInfo;
            /// <summary>
            /// Same pattern, driving CustomerServiceInfoShow.
            /// </summary>
            public string CustomerServiceInfo
            {
                get { return customerServiceInfo; }

                set { 
                    customerServiceInfo = value;
                    CustomerServiceInfoShow = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;

                }
            }


            
        }

      
    }
}
