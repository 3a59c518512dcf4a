/*
 * Builds a collapsible group row: the title label is bound to txtBlockTitle, child config controls
 * go into Content_StackPane, and the collapse button toggles that panel. The button starts hidden,
 * so clicking the label does nothing until a caller shows the button through btn_Collapsed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlConfig_FillTitleTip.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlConfig_FillTitleTip : CCtrlConfigBaseFillTitleTip, ICtrlConfig_Separator
    {
        #region 实现ICtrlConfig接口

        string ICtrlConfig.icon
        {
            get => m_IcoName; set { m_IcoName = value; }
        }


        //额外的提示
        private string errBlock;
        /// <summary>
        /// Kept in a private field separate from the base class's m_txtBlockError, so setting it
        /// through the interface updates no binding.
        /// </summary>
        string ICtrlConfig.txtBlockError
        {
            get => errBlock;
            set { errBlock = value; }
        }

        string ICtrlConfig.imageError
        {
            get => m_imageError;
            set => m_imageError = value;
        }
        #endregion

        #region interface ICtrlConfig_Separator
        public Button btn_Collapsed { get => btnCollapsed; }
        #endregion

        public CCtrlConfig_FillTitleTip()
        {
            InitializeComponent();
            this.btnCollapsed.Visibility = Visibility.Collapsed;
            this.Explain_Label.SetBinding(Label.ContentProperty, new Binding("txtBlockTitle") { Source = this });
        }

        #region 折叠功能相关
        //UI控件的集合接口
        public void AddControl(ICtrlConfig ctrl)
        {
            // The control must be a UserControl; anything else becomes null here, and the panel's
            // child collection rejects null.
            this.Content_StackPane.Children.Add(ctrl as UserControl);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A collapsed panel means expand, otherwise collapse; the button glyph is switched to
            // match.
            bool bIsCollapsed = Content_StackPane.Visibility == Visibility.Collapsed;
            CollapsedTheView(bIsCollapsed);
        }

        private void CollapsedTheView(bool bExpand)
        {
            btnCollapsed.Content = bExpand ? "\xF106" : "\xF107";
            Content_StackPane.Visibility = bExpand ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Explain_Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(btnCollapsed.Visibility == Visibility.Visible)
            {
                bool bIsCollapsed = Content_StackPane.Visibility == Visibility.Collapsed;
                CollapsedTheView(bIsCollapsed);
            }
        }
        #endregion
    }
}
