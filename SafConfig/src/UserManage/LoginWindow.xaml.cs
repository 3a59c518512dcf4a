/*
 * Login dialog sized like the Login page that shows itself modally from its constructor, so
 * construction returns only after it closes.
 */
using LocalTool.ResourceDictionary;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SafConfig.UserManage
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            this.InitializeComponent();
            this.Height = SystemParameters.PrimaryScreenHeight * 600 / 1080;
            this.Width = this.Height * 9 / 6;// 600 * 9 / 6
            this.ShowDialog();
        }

        public enum ENUM_WinRes
        {
            eClose,
            ePass
        }
        /// <summary>
        /// Starts as eClose, the enum's first value; Login sets it to ePass only after a successful
        /// login.
        /// </summary>
        public ENUM_WinRes m_WinRes;

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
