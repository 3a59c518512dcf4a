/*
 * A WPF user control that shows a title label and stacks child controls added through AddControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase.CtrlBaseDebug
{
    /// <summary>
    /// CCtrlDebug_Titletip.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlDebug_Titletip : UserControl
    {
        #region ====变量定义及属性====
        string _strLableTitle;
        /// <summary>
        /// Setting the title also writes it to lableTitletip's content.
        /// </summary>
        public string m_strLableTitle
        {
            get => _strLableTitle;
            set
            {
                _strLableTitle = value;
                this.lableTitletip.Content = _strLableTitle;
            }
        }

        #endregion

        #region ====Action内置属性&构造函数====
        /// <summary>
        /// 重载构造函数
        /// </summary>
        public CCtrlDebug_Titletip()
        {
            InitializeComponent();
        }
        #endregion
        /// <summary>
        /// Children appear in the order in which AddControl is called.
        /// </summary>
        public void AddControl(UserControl ctrl)
        {
            this.Content_StackPanel.Children.Add(ctrl);
        }

    }
}
