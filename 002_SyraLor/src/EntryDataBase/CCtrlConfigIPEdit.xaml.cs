using SyraLor.Tools.ValidationRule;
using SyraLor.UndoRedo;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlConfigIPEdit.xaml 的交互逻辑
    /// </summary>
    public class CCtrlConfigBaseIPEdit : CCtrlConfigBase
    {
    }
}
