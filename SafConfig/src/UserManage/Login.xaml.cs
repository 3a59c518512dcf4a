using LocalTool.ResourceDictionary;
using LocalTool.Tools;
using SafConfig.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace SafConfig.UserManage
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : Page
    {

        public Login()
        {

            // Named controls such as m_CboUserName and lblCopyRight are only assigned inside
            // InitializeComponent, so it must run before any of them is touched.
            this.InitializeComponent();

            //初始化用户信息管理
            CSafConfig.cUserManage.Init();
            m_CboUserName.ItemsSource = CSafConfig.cUserManage.m_cUserCollection.m_listCUser;
            // Selects the first user so that LogIn_App normally has a selected item to read.
            m_CboUserName.SelectedIndex = 0;

            if (CSafConfig.cOdmCfgInfo.m_cInfo.bIfShow_SwitchLanguage)
            {
                this.btnConfigLg.Visibility = Visibility.Visible;
            }
            else
            {
                this.btnConfigLg.Visibility = Visibility.Collapsed;
            }

            // Scales the page to the primary screen height, e.g. 1080 pixels gives 600 high and
            // 1440 gives 800. The width keeps a 3:2 ratio, so 600 high gives 900 wide.
            this.Height = SystemParameters.PrimaryScreenHeight * 600 / 1080;
            this.Width = this.Height * 9 / 6;

            // Each language pairs with its own company name; any language other than Chinese or
            // Russian uses the English name.
            if (ThemesController.language == ThemesController.Language.Chinese)
            {
                this.lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyName);
            }
            else if (ThemesController.language == ThemesController.Language.Russian)
            {
                this.lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyNameRus);
            }
            else
            {
                this.lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyNameEng);
            }


            // The switch is stored as text. Convert.ToBoolean accepts "True" or "False" in any
            // case, returns false for null and throws FormatException for other text.
            if (Convert.ToBoolean(Application.Current.FindResource("BreathingLightSwitch") as string))
            {
                Canvas_Init();
            }

            LanguageInit();

            //注册需要修改样式字体部分
            FontFamily copyRightFont = lblCopyRight.FontFamily;
            Collection<ResourceDictionary> resourceDic = Application.Current.Resources.MergedDictionaries;
            for (int i = 0; i < resourceDic.Count; i++)
            {
                foreach (var key in resourceDic[i].Keys)
                {
                    if (key.ToString() == "configFontFamily")
                    {
                        resourceDic[i][key] = copyRightFont;
                    }
                }
            }
        }

        //用来防止内存dump,需要重写auto-generated getter/setter
        private string Password
        {
            // Copies the SecurePassword into an unmanaged BSTR, reads it into a managed string,
            // then zeroes and frees the BSTR in finally, so the buffer is cleared even if reading
            // throws.
            get
            {
                IntPtr bstr = Marshal.SecureStringToBSTR(m_Password.SecurePassword);
                try
                {
                    return Marshal.PtrToStringBSTR(bstr);
                }
                finally
                {
                    Marshal.ZeroFreeBSTR(bstr);
                }
            }
            set
            {
                // The setter writes the text straight into the PasswordBox.
                m_Password.Password = value;
            }
        }



        private void Login_Click(Object sender, RoutedEventArgs e)
        {
            LogIn_App();

        }


        /// <summary>
        /// Shared by the login button and the Return key. If nothing is selected, cUser is null and
        /// is passed on to the user manager as is.
        /// </summary>
        private void LogIn_App()
        {
            CUser cUser = m_CboUserName.SelectedItem as CUser;
            CUserManage.USER_RESULT userRes = CSafConfig.cUserManage.LogIn(cUser, Password);
            if (userRes == CUserManage.USER_RESULT.eNoError)
            {
                // Requires the page to sit inside a LoginWindow; otherwise GetLoginWindow returns
                // null.
                LoginWindow win = GetLoginWindow();
                win.Close();
                // Although set after Close, the value is in place before the ShowDialog call in
                // the LoginWindow constructor returns, because that modal loop ends only after
                // this handler finishes.
                win.m_WinRes = LoginWindow.ENUM_WinRes.ePass;
            }
            else
            {
                StateText.Content = CSafConfig.cUserManage.GetResultString(userRes);
            }
        }


        private LoginWindow GetLoginWindow()
        {
            // Walks up the visual tree one parent at a time until it reaches a LoginWindow or runs
            // out of parents, returning null in that case.
            DependencyObject parent = VisualTreeHelper.GetParent(this);
            while (!(parent is LoginWindow) && parent != null)
            { parent = VisualTreeHelper.GetParent(parent); }
            return parent as LoginWindow;
        }


        private void Delete_Button_Click(Object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                // The clicked button's Tag carries the name of the user to delete.
                string strUserName = btn.Tag as string;
                MessageWindow win = new MessageWindow(this.FindResource("Warning") as string, (this.FindResource("CanNotRestore") as string) + strUserName + " ?", this.FindResource("Delete") as string, this.FindResource("NoThanks") as string);
                // Only OK goes on to delete, and the manager's result text is shown whether the
                // delete succeeded or not.
                if (win.MessageBoxResult == MessageBoxResult.OK)
                {
                    CUserManage.USER_RESULT userRes = CSafConfig.cUserManage.DeleteUser(strUserName);
                    StateText.Content = CSafConfig.cUserManage.GetResultString(userRes);
                }
            }

        }

        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            AddUser addUser = new AddUser();
            this.NavigationService.Navigate(addUser);
        }


        private void Close_Click(Object sender, RoutedEventArgs e)
        {
            // Closes the window and shuts down the whole application, leaving m_WinRes at its
            // default eClose.
            LoginWindow win = GetLoginWindow();
            win.Close();
            Application.Current.Shutdown();
        }



        private void Canvas_Init()
        {
            // ------------------- M_LOGO阴影动画 ----------------------------
            DoubleAnimation dropshadow_doubleAnimation = new DoubleAnimation();
            dropshadow_doubleAnimation.From = 0;
            dropshadow_doubleAnimation.To = 12;
            dropshadow_doubleAnimation.AutoReverse = true;
            dropshadow_doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            dropshadow_doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.5));
            // The shadow pulse runs outside the storyboard; with AutoReverse, one full pulse from
            // 0 to 12 and back lasts 3 seconds.
            m_DropShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, dropshadow_doubleAnimation);

            // ------------------- 光效动画 -----------------------------------
            DoubleAnimation wave1_doubleAnimation = new DoubleAnimation();
            wave1_doubleAnimation.From = -150;
            wave1_doubleAnimation.To = -300;
            wave1_doubleAnimation.AutoReverse = true;
            wave1_doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            wave1_doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(20.0));
            // Wave 1 moves from -150 to -300 and back, a 40-second round trip, while wave 2 moves
            // from -300 to 0 and back in 60 seconds.
            Storyboard.SetTarget(wave1_doubleAnimation, m_Wave1);
            // Both waves animate Canvas.Left, which only moves elements placed in a Canvas.
            Storyboard.SetTargetProperty(wave1_doubleAnimation, new PropertyPath(Canvas.LeftProperty));


            DoubleAnimation wave2_doubleAnimation = new DoubleAnimation();
            wave2_doubleAnimation.From = -300;
            wave2_doubleAnimation.To = 0;
            wave2_doubleAnimation.AutoReverse = true;
            wave2_doubleAnimation.RepeatBehavior = RepeatBehavior.Forever;
            wave2_doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(30));
            Storyboard.SetTarget(wave2_doubleAnimation, m_Wave2);
            Storyboard.SetTargetProperty(wave2_doubleAnimation, new PropertyPath(Canvas.LeftProperty));


            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(wave1_doubleAnimation);
            storyboard.Children.Add(wave2_doubleAnimation);
            storyboard.Begin();
        }




        private void M_CboUserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CUser cUser = m_CboUserName.SelectedValue as CUser;
            // The password is prefilled only for the user named exactly "Default" and only when
            // the configuration allows it. The box is then disabled so the shown value cannot be
            // edited; any other user gets an empty, enabled and focused box.
            if (cUser != null && cUser.m_StrUserName == "Default" && CSafConfig.cOdmCfgInfo.m_cInfo.DefaultUser_pw_Show)
            {
                m_Password.IsEnabled = false;
                m_Password.Password = cUser.m_Password.ToString();
            }
            else
            {
                m_Password.IsEnabled = true;
                m_Password.Clear();
                m_Password.Focus();
            }
        }

        private void Border_KeyDown(object sender, KeyEventArgs e)
        {
            // Return runs the same login path as the button.
            if (e.Key == Key.Return)
                LogIn_App();
        }

        private void Border_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
        }

        #region 多语言设置部分

        /// <summary>
        /// 初始化多语言
        /// </summary>
        private void LanguageInit()
        {
            try
            {
                // If the current display language is not among the configured languages, the code
                // falls back to Chinese before the buttons are built.
                if (!CSafConfig.cOdmCfgInfo.m_cInfo.LanguageSpecies.Contains(ThemesController.language_displayname))
                {
                    ThemesController.language = ThemesController.Language.Chinese;
                }

                foreach (string s in CSafConfig.cOdmCfgInfo.m_cInfo.LanguageSpecies)
                {
                    // A configured name that is not a known display name shows an error and stops
                    // the loop. Buttons added up to that point remain.
                    if (ThemesController.list_language_displayname.Contains(s))
                    {
                        var button = new RadioButton
                        {
                            Content = s,
                            Style = this.FindResource("Login_Language_RadioButton") as Style,
                        };
                        button.Checked += RadioButton_Checked;

                        button.IsChecked = ThemesController.language_displayname == s;
                        this.spLG.Children.Add(button);
                    }
                    else
                    {
                        ShowMessageTool.Show("语言配置异常！请联系运营商!");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception here is logged and shown, and then the whole application shuts
                // down.
                LocalTool.LogHelp.WriteErrorLog(ex);
                ShowMessageTool.Show("语言配置异常！请联系运营商!");
                Application.Current.Shutdown();
            }
        }


        /// <summary>
        /// 语言切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var languageName = (sender as RadioButton).Content.ToString();
            // Matches the button text against each display-name remark; any text other than
            // Chinese or Russian falls through to English.
            if (languageName == RemarkExtension.GetRemark(ThemesController.Language_DisplayName.Chinese))
            {
                App.ChooseLanguage(ThemesController.Language.Chinese);
                this.lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyName);
            }
            else if (languageName == RemarkExtension.GetRemark(ThemesController.Language_DisplayName.Russian))
            {
                App.ChooseLanguage(ThemesController.Language.Russian);
                this.lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyNameRus);
            }
            else
            {
                App.ChooseLanguage(ThemesController.Language.English);
                this.lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyNameEng);

            }
            // Clears the status line so a message in the previous language does not stay on
            // screen.
            this.StateText.Content = "";

        }

        /// <summary>
        /// 语言切换点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfigLg_Click(object sender, RoutedEventArgs e)
        {
            // The popup holds the language buttons built in LanguageInit; the button that opens it
            // is visible only when the configuration enables switching.
            this.PopupConfig.IsOpen = true;
        }
        #endregion
    }
}
