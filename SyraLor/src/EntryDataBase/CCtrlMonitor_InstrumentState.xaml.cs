/*
 * Readout panel with a title, a value label and a unit label. A bool dependency property shows or
 * hides the whole control.
 */
using System.Windows;

using LocalTool.BaseINotify;
namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlMonitor_InstrumentState.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlMonitor_InstrumentState : CBaseControl
    {
        /// <summary>
        /// Registered as "MyVisibilityProperty" with a default of true. There is no CLR wrapper, so
        /// callers set it through SetValue or a code binding on customVisibleProperty.
        /// </summary>
        public static readonly DependencyProperty customVisibleProperty = DependencyProperty.Register("MyVisibilityProperty", typeof(bool), typeof(CCtrlMonitor_InstrumentState), new PropertyMetadata(true, MyVisibilityPropertyChanged));
        public CCtrlMonitor_InstrumentState()
        {
            InitializeComponent();
        }

        /// <summary>
        /// true gives Visible, and false gives Collapsed, so the hidden readout also gives up its
        /// layout space.
        /// </summary>
        private static void MyVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CCtrlMonitor_InstrumentState Monitor_InstrumentStateInstance = (CCtrlMonitor_InstrumentState)d;
            bool bVisible = (bool)e.NewValue;

            if (bVisible)
            {
                Monitor_InstrumentStateInstance.Visibility = Visibility.Visible;
            }
            else
            {
                Monitor_InstrumentStateInstance.Visibility = Visibility.Collapsed;
            }
        }
    }
}
