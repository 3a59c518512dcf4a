/*
 * Parameter readout with a title, a value, a unit and an action button. Like the instrument-state
 * readout, it has a bool dependency property that toggles the whole control between visible and
 * collapsed.
 */
using System.Windows;

using LocalTool.BaseINotify;
namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlMonitor_Parameters.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlMonitor_Parameters : CBaseControl
    {
        /// <summary>
        /// Uses the same registered name as the instrument-state readout; WPF allows this because
        /// the owner type differs. The default of true leaves the readout visible.
        /// </summary>
        public static readonly DependencyProperty customVisibleProperty = DependencyProperty.Register("MyVisibilityProperty", typeof(bool), typeof(CCtrlMonitor_Parameters), new PropertyMetadata(true, MyVisibilityPropertyChanged));
        public CCtrlMonitor_Parameters()
        {
            InitializeComponent();
        }

        private static void MyVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CCtrlMonitor_Parameters Monitor_ParametersInstance = (CCtrlMonitor_Parameters)d;
            bool bVisible = (bool)e.NewValue;

            if (bVisible)
            {
                Monitor_ParametersInstance.Visibility = Visibility.Visible;
            }
            else
            {
                Monitor_ParametersInstance.Visibility = Visibility.Collapsed;
            }
        }
    }
}
