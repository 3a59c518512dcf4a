/*
 * Titled group panel: a label shows the title and AddControl appends child controls to the content
 * stack panel below it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LocalTool.BaseINotify;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlMonitor_Titetip.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlMonitor_Titetip : UserControl
    {
        private string _strLableTitle = null;
        public CCtrlMonitor_Titetip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter keeps the string and also pushes it into the title label's Content, so
        /// setting it is enough to update the display.
        /// </summary>
        public string m_strLableTitle
        {
            set
            {
                _strLableTitle = value;
                lableTitletip.Content = _strLableTitle;
            }

            get
            {
                return _strLableTitle;
            }
        }


        /// <summary>
        /// Children appear in the order they are added.
        /// </summary>
        public void AddControl(CBaseControl ctrl)
        {
            this.Content_StackPanel.Children.Add(ctrl);
        }

        public StackPanel m_ContentStackPanel
        {
            get { return Content_StackPanel; }
            set { Content_StackPanel = value; }
        }
    }
}
