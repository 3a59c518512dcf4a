/*
 * Project toolbar whose build, simulate and monitor buttons raise events. The event chosen and its
 * numeric argument depend on the project situation read from CProjectStatus at click time. In
 * Simulate mode the monitor button raises the build event with 3, and in Monitor mode both the
 * build and simulate buttons do so; otherwise each button raises its own event. Callers reflect
 * state back through SetBtnMonitorChecked, SetBtnSimulateChecked and SetStatusTheme.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SaftyRelay8901
{
    /// <summary>
    /// ToolBar_Project.xaml 的互動邏輯
    /// </summary>
    public partial class ToolBar_Project : UserControl
    {
        #region 初始化
        private SaftyRelay8901.Projects.CProjectStatus m_cProjectStatus;
        public ToolBar_Project(SaftyRelay8901.Projects.CProjectStatus cProjectStatus)
        {
            InitializeComponent();
            m_cProjectStatus = cProjectStatus;
            BitmapImage bitmap = (BitmapImage)TryFindResource("toolbar_Project");
            BitmapImageProject.SetImage(this, bitmap);

            // Click handlers are attached in code. All three events must have subscribers before a
            // click, since they are raised without null checks.
            btnBuildProject.Click += BtnBuildProject_Click;
            btnSimulateProject.Click += BtnSimulateProject_Click;
            btnMonitor.Click += BtnMonitor_Click;
        }
        #endregion

        #region 按鈕事件
        private void BtnBuildProject_Click(object sender, RoutedEventArgs e)
        {
            // Build passes 1, except in Monitor mode, where it passes 3.
            switch (m_cProjectStatus.m_ProjectSituation)
            {
                case SaftyRelay8901.Projects.EnProject.Simulate: EventAfter_BtnBuildClick(1); break;
                case SaftyRelay8901.Projects.EnProject.Monitor: EventAfter_BtnBuildClick(3); break;
                default:
                    EventAfter_BtnBuildClick(1);
                    break;
            }
        }
        private void BtnSimulateProject_Click(object sender, RoutedEventArgs e)
        {
            // Any situation other than Simulate or Monitor takes the default branch, which matches
            // the Simulate case for this button.
            switch (m_cProjectStatus.m_ProjectSituation)
            {
                case SaftyRelay8901.Projects.EnProject.Simulate: EventAfter_BtnStartSimulateClick(2); break;
                case SaftyRelay8901.Projects.EnProject.Monitor: EventAfter_BtnBuildClick(3); break;
                default:
                    EventAfter_BtnStartSimulateClick(2);
                    break;
            }
        }
        /// <summary>
        /// For this button the default behaves like Monitor, whereas for the build and simulate
        /// buttons it behaves like Simulate.
        /// </summary>
        private void BtnMonitor_Click(object sender, RoutedEventArgs e)
        {
            switch (m_cProjectStatus.m_ProjectSituation)
            {
                case SaftyRelay8901.Projects.EnProject.Simulate: EventAfter_BtnBuildClick(3); break;
                case SaftyRelay8901.Projects.EnProject.Monitor: EventAfter_BtnStartMonitorClick(6); break;
                default:
                    EventAfter_BtnStartMonitorClick(6);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Setting IsChecked from code does not raise Click, so this syncs the toggle without
        /// re-entering the click handlers.
        /// </summary>
        public void SetBtnMonitorChecked(bool bChecked)
        {
            btnMonitor.IsChecked = bChecked;
        }

        public void SetBtnSimulateChecked(bool bChecked)
        {
            btnSimulateProject.IsChecked = bChecked;
        }

        #region 狀態條
        /// <summary>
        /// 改變狀態條的顏色及狀態文字
        /// </summary>
        /// <param name="color">顏色</param>
        /// <param name="str">狀態文字</param>
        public void SetStatusTheme(Color color, string str)
        {
            // A new brush is made on each call, so the change affects only the status strip's
            // background.
            SolidColorBrush borderBrush = new SolidColorBrush();
            borderBrush.Color = color;
            statusColorEffect.Background = borderBrush;
            t_Status.Text = str;
        }
        #endregion

        #region 事件
        public delegate void EventAfter_Handler(object obj);

        public event EventAfter_Handler EventAfter_BtnBuildClick;
        public event EventAfter_Handler EventAfter_BtnStartSimulateClick;
        public event EventAfter_Handler EventAfter_BtnStartMonitorClick;
        #endregion
    }
}
