/*
 * Signup page that collects a user name and a password typed twice and passes them to
 * CSafConfig.cUserManage.AddUser. On success it returns to a new Login page; otherwise it focuses
 * the field at fault. The localized result text is always written to StateText, so the user sees
 * why an entry was rejected.
 */
using System.Windows;
using System.Windows.Controls;
using LocalTool.ResourceDictionary;
using System.Runtime.InteropServices;


namespace SafConfig.UserManage
{
    /// <summary>
    /// AddUser.xaml 的交互逻辑
    /// </summary>
    public partial class AddUser : Page
    {

        public AddUser()
        {
            InitializeComponent();

            // Scales the page to the primary screen: on a screen 1080 pixels high it is 600 high
            // and 900 wide, a 3:2 ratio.
            this.Height = SystemParameters.PrimaryScreenHeight * 600.0 / 1080;
            this.Width = Height * 9 / 6;

            if (ThemesController.language == ThemesController.Language.Chinese)
            {
                lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyName);
            }
            else if (ThemesController.language == ThemesController.Language.Russian)
            {
                lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyNameRus);
            }
            else
            {
                lblCopyRight.Content = string.Format(Application.Current.FindResource("CopyRight") as string, CSafConfig.cOdmCfgInfo.m_cInfo.CompanyNameEng);
            }
        }
        private string UserName
        {
            get
            {
                return m_UserName.Text;
            }
        }
        private string Password
        {
            get
            {
                // Converts the SecurePassword to a BSTR and then to a plain managed string,
                // because AddUser compares and parses plain strings.
                return Marshal.PtrToStringBSTR(Marshal.SecureStringToBSTR(m_Password.SecurePassword));
            }
        }
        private string RePassword
        {
            get
            {
                return Marshal.PtrToStringBSTR(Marshal.SecureStringToBSTR(m_RePassword.SecurePassword));
            }
        }

        private void Complete_Click(object sender, RoutedEventArgs e)
        {
            // All validation happens inside AddUser; here the result code only decides which
            // control gets the focus.
            CUserManage.USER_RESULT res = CSafConfig.cUserManage.AddUser(UserName, Password, RePassword);
            switch (res)
            {
                case CUserManage.USER_RESULT.eNoError:
                    Login login = new Login();
                    this.NavigationService.Navigate(login);
                    break;
                case CUserManage.USER_RESULT.eUserNameIsNull:
                    m_UserName.Focus();
                    break;
                case CUserManage.USER_RESULT.eAddUser_UserNameIsIllegal:
                    m_UserName.Focus();
                    break;
                case CUserManage.USER_RESULT.eAddUser_PasswordIsNull:
                    m_Password.Focus();
                    break;
                case CUserManage.USER_RESULT.eRepasswordIsNull:
                    m_RePassword.Focus();
                    break;
                case CUserManage.USER_RESULT.eNewUserPasswordNotMatch:
                    break;
                case CUserManage.USER_RESULT.ePasswordOutOfRange:
                    break;
                case CUserManage.USER_RESULT.eLogin_WrongPassword:
                    break;
                case CUserManage.USER_RESULT.eLogin_PasswordIsNull:
                    break;
                case CUserManage.USER_RESULT.eLogin_UserSelectedIsNull:
                    break;
                case CUserManage.USER_RESULT.eUserNameAlreadyExist:
                    break;
                case CUserManage.USER_RESULT.eUserNameNotExist:
                    break;
                default:
                    break;
            }
            // For eNoError, GetResultString returns an empty string, which clears the label.
            StateText.Content = CSafConfig.cUserManage.GetResultString(res);
        }
        /// <summary>
        /// Leaves without saving: nothing is written, and the page is replaced by a new Login.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Login login = new Login();
            this.NavigationService.Navigate(login);
        }
    }
}
