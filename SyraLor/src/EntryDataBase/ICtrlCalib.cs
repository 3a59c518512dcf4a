/*
 * Interfaces for calibration entry controls. They define a shared set of string display
 * properties, a variant that exposes its combo box and unit text, and a separator that groups
 * other such controls through AddControl.
 */
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// 声明CSub_Param.xaml接口
    /// 
    /// </summary>
    public interface ICtrlCalib
    {
        string icon { get; set; }
        string txtBlockTitle { get; set; }
        string txtBlockComment { get; set; }
        string txtBlockError { get; set; }
        string imageError { get; set; }
    }

    public interface ICtrlCalib_BtnDriver : ICtrlCalib
    {
        ComboBox cmbBoxContent { get; }
        TextBlock txtBlockUnit { get; }
    }

    public interface ICtrlCalib_Separator : ICtrlCalib
    {
        void AddControl(ICtrlCalib ctrl);
    }
}
