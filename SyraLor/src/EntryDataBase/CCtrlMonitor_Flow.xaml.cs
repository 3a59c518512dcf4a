/*
 * Code-behind for a panel whose layout holds two stacked, named panels.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlMonitor_Flow.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlMonitor_Flow : UserControl
    {
        public CCtrlMonitor_Flow()
        {
            InitializeComponent();
        }
    }
}
