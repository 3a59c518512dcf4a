/*
 * Shows a batch-write window for a tool object that arrives as an untyped object, so every value
 * is reached by property name through bindings or ModelValueOperator. The text box, tip text,
 * progress bar and start button are bound to PlannedQuantity, ErrContent, Allowance,
 * ProgressStringValue and ISBatch on that object. The buttons only flip the ISBatch and
 * m_IsInterrupt flags on the tool. Notify and CloseWindow raise Event_BatchSwitchHandling to tell
 * the subscriber whether the run ended normally (Result true) or was stopped by closing (Result
 * false). The converters turn those booleans into button labels or visibility.
 */
using LocalTool;
using LocalTool.Tools;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using LocalTool.BaseINotify;

namespace SyraLor.NFC_DataBase
{
    /// <summary>
    /// ConfigBatchDown.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigBatchDown : Window
    {
        //为下位机提供接口
        public event EventHandler<BaseEventArgs> Event_BatchSwitchHandling;//通知是否结束打板
        /// <summary>
        /// The same object serves as DataContext, as binding source and as target of
        /// ModelValueOperator, so renaming a property on the tool breaks these string paths without
        /// a compile error.
        /// </summary>
        object m_nFC_Tool = null;
        /// <summary>
        /// Replaced with a new instance each time the event is raised; Message is always
        /// AutoBatchDown and only Result changes.
        /// </summary>
        BaseEventArgs messageobj;
        public ConfigBatchDown(object nFC_Tool)
        {
            InitializeComponent();
            // The single-write control stays collapsed for the whole life of this window.
            SingleWrite.Visibility = Visibility.Collapsed;
            messageobj = new BaseEventArgs()
            {
                Message = MessageType.AutoBatchDown,
            };
            {
                try
                {
                    m_nFC_Tool = nFC_Tool;
                    DataContext = m_nFC_Tool;
                    // Enter and Escape both move focus to DummyBox. TextBox.Text bindings update
                    // their source on LostFocus by default, so this is what pushes a typed
                    // quantity into PlannedQuantity.
                    KeyEventHandler KeyDownHandler = (sender, e) =>
                    {//回车检测
                        if (e.Key == Key.Return)
                        {
                            DummyBox.Focus();//松开文本框
                        }
                        else if (e.Key == Key.Escape)
                        {
                            DummyBox.Focus();//松开文本框
                        }
                    };
                    obj_PlannedQuantity.KeyDown += KeyDownHandler;
                    obj_PlannedQuantity.SetBinding(TextBox.TextProperty, new Binding()
                    {
                        Path = new PropertyPath("PlannedQuantity"),
                        Source = m_nFC_Tool,
                    });
                    tipContent.SetBinding(TextBlock.TextProperty, new Binding()
                    {
                        Path = new PropertyPath("ErrContent"),
                        Source = m_nFC_Tool,
                    });

                    UPDownProgress.SetBinding(CycleProcessBar.RemainderProperty, new Binding()
                    {
                        Path = new PropertyPath("Allowance"),
                        Source = m_nFC_Tool,
                    });
                    UPDownProgress.SetBinding(CycleProcessBar.CurrenStringtValueProperty, new Binding()
                    {
                        Path = new PropertyPath("ProgressStringValue"),
                        Source = m_nFC_Tool,
                    });

                    // The Content shows the ISBatch label through IsBatch, while Tag (below) holds
                    // the raw bool so the click handler can read the current state from the button
                    // itself.
                    bt_Function.SetBinding(ContentProperty, new Binding()
                    {
                        Path = new PropertyPath("ISBatch"),
                        Source = m_nFC_Tool,
                        Converter = new IsBatch()
                    });

                    bt_Function.SetBinding(TagProperty, new Binding()
                    {
                        Path = new PropertyPath("ISBatch"),
                        Source = m_nFC_Tool,
                    });

                    // Clears any error text left on the tool from an earlier run.
                    ModelValueOperator.SetModelValue("ErrContent", "", m_nFC_Tool);
                }
                catch (Exception ex)
                {
                    // A failure here is only shown; the window still opens, with the bindings made
                    // before the exception.
                    MessageBox.Show(ex.Message);
                }

            }
        }
        /// <summary>
        /// Moving focus first commits a pending PlannedQuantity edit before the run starts. Tag
        /// false starts the batch (ISBatch true); Tag true stops it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DummyBox.Focus();//松开文本框

            if (!(bool)(sender as Button).Tag)
            {
                ModelValueOperator.SetModelValue("ISBatch", true, m_nFC_Tool);
            }
            else
            {//打板终止的情况
                ModelValueOperator.SetModelValue("ISBatch", false, m_nFC_Tool);
            }
        }

        /// <summary>
        /// Reports a normal end of the run to the subscriber with Result true.
        /// </summary>
        public void Notify()
        {
            //赋值 通知调用者
            messageobj = new BaseEventArgs()
            {
                Message = MessageType.AutoBatchDown,
                Result = true,
            };
            // The sender is a fresh object, not this window, so handlers cannot use it to reach
            // the window.
            Event_BatchSwitchHandling?.Invoke(new object(), messageobj);

        }

        /// <summary>
        /// While ISBatch is true, closing asks for confirmation first, and answering No leaves the
        /// window open. When idle, it closes straight away.
        /// </summary>
        private void BtnCloseWindowClk(object sender, RoutedEventArgs e)
        {//关闭窗口时未烧写的数据不烧写
            if ((bool)ModelValueOperator.GetModelValue("ISBatch", m_nFC_Tool))
            {
                if (ShowMessageTool.Show("退出将停止当前批量进程，是否退出？", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    CloseWindow();
                }
            }
            else
            {
                CloseWindow();
            }
        }
        /// <summary>
        /// The order matters: the subscriber gets Result false while ISBatch is still true, then
        /// the flag is cleared and the window closes.
        /// </summary>
        private void CloseWindow()
        {
            //关闭上位机传入打板终止
            messageobj = new BaseEventArgs()
            {
                Message = MessageType.AutoBatchDown,
                Result = false,
            };
            Event_BatchSwitchHandling?.Invoke(new object(), messageobj);
            //设置窗口状态
            ModelValueOperator.SetModelValue("ISBatch", false, m_nFC_Tool);
            Close();//关闭自己
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// 挂起操作
        /// </summary>
        private void bt_Operator_Click(object sender, RoutedEventArgs e)
        {
            // Tag false sets m_IsInterrupt to suspend the run; Tag true clears it to resume.
            if (!(bool)(sender as Button).Tag)
            {
                //挂起
                ModelValueOperator.SetModelValue("m_IsInterrupt", true, m_nFC_Tool);
            }
            else
            {//打板继续
                ModelValueOperator.SetModelValue("m_IsInterrupt", false, m_nFC_Tool);
            }
        }
    }
    /// <summary>
    /// One-way converter: true gives the stop label and false gives the start label. ConvertBack
    /// throws, so it cannot be used on a binding that writes back.
    /// </summary>
    public class IsBatch : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return "停止";
            }
            return "开始";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// False maps to Collapsed, not Hidden, so the element also gives up its layout space.
    /// </summary>
    public class bool2Visibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// True (interrupted) gives the continue label and false gives the pause label; one-way only.
    /// </summary>
    public class IsInterrrupt : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return "继续";
            }
            return "暂停";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
