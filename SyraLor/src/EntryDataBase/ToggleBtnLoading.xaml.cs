/*
 * Code-behind for a ToggleButton subclass; the constructor only loads the paired XAML and adds no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;


namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// ToggleBtnLoading.xaml 的交互逻辑
    /// </summary>
    public partial class ToggleBtnLoading : ToggleButton
    {
        public ToggleBtnLoading()
        {
            InitializeComponent();
        }
    }
    
}
