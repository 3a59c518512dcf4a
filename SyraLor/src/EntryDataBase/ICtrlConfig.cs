/*
 * Interfaces for configuration entry controls. ICtrlConfig holds the string display properties
 * shared by each kind. Each derived interface exposes the WPF elements of one kind (combo box,
 * text edit, IP edit, switch or separator), so callers can read and style them directly, including
 * the error text and border.
 */
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// 声明CSub_Param.xaml接口
    /// 
    /// </summary>
    public interface ICtrlConfig
    {
        string icon { get; set; }
        string txtBlockTitle { get; set; }
        string txtBlockComment { get; set; }
        string txtBlockError { get; set; }
        string imageError { get; set; }
    }

    /// <summary>
    /// 声明Combo类型CtrlConfig接口
    /// 
    /// </summary>
    public interface ICtrlConfig_ComboBox : ICtrlConfig
    {
        ComboBox cmbBoxContent { get; }
        /// <summary>
        /// This TextBlock property hides the inherited string txtBlockComment, so a class
        /// implementing this interface must implement at least one of the two explicitly; the same
        /// holds for ICtrlConfig_IPEdit.
        /// </summary>
        TextBlock txtBlockComment { get; }
        TextBlock txtBlockUnit { get; }
        TextBlock txtErrContent { get; }
        Border borderobj { get; }
    }

    /// <summary>
    /// 声明Edit类型CtrlConfig接口
    /// 
    /// </summary>
    public interface ICtrlConfig_Edit : ICtrlConfig
    {
        void SetEditValidationType(InputDataRuleResult.DataCheckType type);

        TextBlock txtBlockUnit { get; }
        TextBox txtBoxContent { get; }
        TextBlock txtErrContent { get; }
        Border borderobj { get; }
    }

    /// <summary>
    /// 声明IpEdit类型CtrlConfig接口
    /// 
    /// </summary>
    public interface ICtrlConfig_IPEdit : ICtrlConfig
    {
        IpAddressControl ipAddressCtrl { get; }
        TextBlock txtBlockComment { get; }
        TextBlock txtBlockUnit { get; }
        TextBlock txtErrContent { get; }
        Border borderobj { get; }
    }

    /// <summary>
    /// 声明Switch类型CtrlConfig接口
    /// 
    /// </summary>
    public interface ICtrlConfig_Switch : ICtrlConfig
    {
        CheckBox chkBoxContent { get; }
        TextBlock txtBlock_Status { get; }
        Border borderobj { get; }
    }

    /// <summary>
    /// 声明Separator类型CtrlConfig接口
    /// 
    /// </summary>
    public interface ICtrlConfig_Separator : ICtrlConfig
    {
        Button btn_Collapsed { get; }

        /// <summary>
        /// AddControl takes any ICtrlConfig, so a separator can group controls of mixed kinds.
        /// </summary>
        void AddControl(ICtrlConfig ctrl);
    }
}
