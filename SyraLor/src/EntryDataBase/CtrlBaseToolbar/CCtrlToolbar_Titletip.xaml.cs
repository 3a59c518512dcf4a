/*
 * Shows a titled panel: assigning m_strLableTitle stores the text and displays it in Title_Label,
 * while AddControl stacks caller-supplied elements into Content_StackPanel in call order.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase.CtrlBaseToolbar
{
    /// <summary>
    /// CCtrlToolbar_Titletip.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlToolbar_Titletip : UserControl
    {
        private string _strLableTitle;

        public string m_strLableTitle
        {
            get { return _strLableTitle; }
            set {
                _strLableTitle = value;
                // The label is updated only through this setter; writing the field directly would
                // leave the displayed title stale.
                Title_Label.Content = _strLableTitle;
            }
        }

        public void AddControl(UIElement ctrl)
        {
            this.Content_StackPanel.Children.Add(ctrl);
        }
        public CCtrlToolbar_Titletip()
        {
            InitializeComponent();
        }

    }
}
