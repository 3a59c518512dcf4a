/*
 * A collapsible group of config rows. Explain_Label shows this control's txtBlockTitle through a
 * binding, and child config controls are stacked in Content_StackPane. The collapse button is
 * hidden at construction, and clicking it toggles the pane and swaps its glyph. The explicit
 * ICtrlConfig members map icon and imageError onto base fields, and keep the error text in a
 * private field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// 左侧大类标签，右侧是填充小标题和？
    /// </summary>
    public class CCtrlConfigBaseFillTitleTip_Sub : CCtrlConfigBase
    {
    }

    public partial class CCtrlConfig_FillTitleTip_Sub : CCtrlConfigBaseFillTitleTip_Sub, ICtrlConfig_Separator
    {
        private string errBlock;

        string ICtrlConfig.icon
        {
            get { return m_IcoName; }
            set { m_IcoName = value; }
        }

        string ICtrlConfig.txtBlockError
        {
            get { return errBlock; }
            set { errBlock = value; }
        }

        string ICtrlConfig.imageError
        {
            get { return m_imageError; }
            set { m_imageError = value; }
        }

        public Button btn_Collapsed
        {
            get { return btnCollapsed; }
        }
        
        public CCtrlConfig_FillTitleTip_Sub()
        {
            InitializeComponent();
            btnCollapsed.Visibility = Visibility.Hidden;
            // The binding source is this control itself, so the label follows the inherited
            // txtBlockTitle property.
            this.Explain_Label.SetBinding(Label.ContentProperty, new Binding("txtBlockTitle") { Source = this });
        }

        public void AddControl(ICtrlConfig ctrl)
        {
            // The cast throws if the ICtrlConfig implementation is not a UserControl.
            this.Content_StackPane.Children.Add((UserControl)ctrl);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A collapsed pane means the click should expand; any other visibility collapses it.
            bool isCollapsed = Content_StackPane.Visibility == Visibility.Collapsed;

            CollapsedTheView(isCollapsed);
        }
        private void CollapsedTheView(bool expand)
        {
            // The two glyph codes are swapped so the button shows the current expanded or
            // collapsed state.
            this.btnCollapsed.Content = expand ? "\xF106" : "\xF107";
            this.Content_StackPane.Visibility = expand ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
