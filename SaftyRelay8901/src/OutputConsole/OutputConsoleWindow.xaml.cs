/*
 * Shows the entries of a COutputConsole in a list and, when an entry is double-clicked, passes
 * that entry's module to the handlers added through EventAfter_DoubleClick. The console owns the
 * entry list and this control only displays it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static SaftyRelay8901.OutputConsole.COutputConsole;

namespace SaftyRelay8901.OutputConsole
{
    /// <summary>
    /// OutputConsoleWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OutputConsoleWindow : UserControl
    {
        public OutputConsoleWindow(COutputConsole cOutputConsole)
        {
            m_cOutputConsole = cOutputConsole;

            InitializeComponent();
            // Set after InitializeComponent, because InforList exists only once the XAML has been
            // loaded.
            InforList.DataContext = m_cOutputConsole.m_listConsole;
        }



        public event EventAfter_DoubleClick_Handler EventAfter_DoubleClick
        {
            add
            {
                m_EventAfter_DoubleClick_Handler += value;
            }
            remove
            {
                m_EventAfter_DoubleClick_Handler -= value;
            }
        }


        private EventAfter_DoubleClick_Handler m_EventAfter_DoubleClick_Handler;
        public COutputConsole m_cOutputConsole;

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // An empty list or no selection ends the handler here, so subscribers only receive the
            // module of a selected entry.
            if (0 >= InforList.Items.Count)
            {
                return;
            }

            int index = InforList.SelectedIndex;
            if (index < 0)
            {
                return;
            }


            CConsole cConsole = InforList.SelectedItem as CConsole;

            //给其它组件来实现属性的修改以及切换页面
            m_EventAfter_DoubleClick_Handler(this, cConsole.m_cMod);
        }
    }
}
