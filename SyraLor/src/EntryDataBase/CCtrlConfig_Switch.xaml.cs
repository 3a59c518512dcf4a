/*
 * Builds a switch row: the constructor binds the icon, title and comment text blocks to the base
 * class properties, whose PropertyChanged keeps them current. It also exposes the check box,
 * status text and background border so callers can drive the switch.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SyraLor.EntryDataBase
{
    public partial class CCtrlConfig_Switch : CCtrlConfigBaseSwitch, ICtrlConfig_Switch
    {
        #region 继承ICtrlConfig功能
        string ICtrlConfig.icon
        {
            get => m_IcoName; set { m_IcoName = value; }
        }

        //额外的提示
        private string errBlock;
        /// <summary>
        /// Interface error text is stored privately, not in the base class's m_txtBlockError.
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

        #region interface ICtrlConfig_Switch
        //开关显示的文字
        private string switchcontent;
        /// <summary>
        /// Only stored; nothing here displays this text.
        /// </summary>
        public string switchExplain { get => switchcontent; 
            set { switchcontent = value; } 
        }

        public CheckBox chkBoxContent { get => m_chkBoxContent; }
        public TextBlock txtBlock_Status { get => m_txtBlock_Status; }
        public Border borderobj { get => FBBackground; }
        #endregion

        public CCtrlConfig_Switch()
        {
            InitializeComponent();
            IcoName_TextBlock.SetBinding(TextBlock.TextProperty, new Binding("m_IcoName") { Source = this });
            Title_TextBlock.SetBinding(TextBlock.TextProperty, new Binding("txtBlockTitle") { Source = this });
            Comment_TextBlock.SetBinding(TextBlock.TextProperty, new Binding("txtBlockComment") { Source = this });
        }
    }
}
