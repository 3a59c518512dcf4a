/*
 * A WPF user control that builds a row of labelled input boxes and runs one debug action on a
 * background thread when its button is clicked. NewTextBox appends a label and a TextBox to
 * WrapContent, sets up click-to-select-all and Enter/Escape focus handling, and fades the button
 * background while a box has focus. A click sets m_bIsWaiting, which disables the button, then
 * raises Event_StartDeBug_Thread on a BackgroundWorker. On completion Event_CompleteDeBug fires on
 * the starting thread and the waiting state is cleared. The worker's handlers are attached on each
 * click and detached on completion.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SyraLor.EntryDataBase.CtrlBaseDebug
{
    /// <summary>
    /// CCtrlDeBug_Subset.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlDeBug_Subset : UserControl
    {
        #region ====变量定义及属性====
        /// <summary>
        /// 声明一个后台工作线程
        /// </summary>
        private BackgroundWorker m_worker = new BackgroundWorker();

        string _strBtnContent;
        /// <summary>
        /// Setting the text also writes it to btnAction.Content; the getter returns the stored
        /// string, not what the button currently shows.
        /// </summary>
        public string m_strBtnContent
        {
            get => _strBtnContent;
            set
            {
                _strBtnContent = value;
                btnAction.Content = _strBtnContent;
            }
        }

        bool _bIsWaiting;
        /// <summary>
        /// True swaps the sequence label for the waiting text and disables btnAction, so a second
        /// click cannot reach RunWorkerAsync while the worker is busy; false restores both. The
        /// setter touches UI elements, so it must run on the UI thread.
        /// </summary>
        public bool m_bIsWaiting
        {
            get => _bIsWaiting;
            set
            {
                _bIsWaiting = value;
                if (value)
                {
                    lableSequence.Visibility = Visibility.Collapsed;
                    txtBlockWaiting.Visibility = Visibility.Visible;
                    btnAction.IsEnabled = false;
                }
                else
                {
                    lableSequence.Visibility = Visibility.Visible;
                    txtBlockWaiting.Visibility = Visibility.Collapsed;
                    btnAction.IsEnabled = true;
                }
            }
        }
        #endregion

        #region ====外部控件加载====
        /// <summary>
        /// 添加自定义TextBox到WrapPanel中
        /// </summary>
        /// <returns></returns>
        public TextBox NewTextBox(string strLable)
        {
            // 新建TextBox
            TextBox txtNew = new TextBox();
            // 添加
            if (null != strLable)
            {
                //  新建Lable
                Label newLabel = new Label();
                // The label is added only when strLable is non-null, and always before the box, so
                // it comes ahead of the box in the wrap order.
                newLabel.Margin = new Thickness(0, 5, 0, 0);
                newLabel.Content = strLable;
                newLabel.BorderThickness = new Thickness(0);
                newLabel.Background = new SolidColorBrush(Colors.Transparent);

                //  添加Lable
                this.WrapContent.Children.Add(newLabel);
            }
            //  引用TextBox模板
            txtNew.Style = this.TryFindResource("ErrTipsInputStyle") as Style;
            //  输入框添加鼠标左键点击事件
            MouseButtonEventHandler MouseLfBtnDownHander = new MouseButtonEventHandler((sender, e) =>
            {
                // Focusing here and marking the press handled stops the mouse from placing the
                // caret, so the first click leaves the whole text selected by the GotFocus
                // handler.
                var textBox = e.Source as TextBox;
                textBox.Focus();
                e.Handled = true;
            });
            //  输入框失去焦点时恢复鼠标左键点击事件
            RoutedEventHandler GotkeyBoardForcusEventForHander = new RoutedEventHandler((sender, e) =>
            {
                // Re-attaching the mouse handler on LostFocus makes the next click into the box
                // select all again.
                var textBox = e.Source as TextBox;
                textBox.PreviewMouseDown += MouseLfBtnDownHander;
            });
            //  输入框添加获得键盘焦点全选事件
            RoutedEventHandler GotkeyBoardSelectAllForHander = new RoutedEventHandler((sender, e) =>
            {
                // Detaching after SelectAll lets later clicks inside an already focused box move
                // the caret normally.
                var textBox = e.Source as TextBox;
                textBox.SelectAll();
                //  释放输入框鼠标左键点击取消事件
                textBox.PreviewMouseDown -= MouseLfBtnDownHander;
            });
            //  输入框添加按键检测事件
            KeyEventHandler KeyEventHander = new KeyEventHandler((sender, e) =>
            {
                // Enter and Escape both move focus to DummyBox, which raises LostFocus on this box
                // and re-arms the select-all click; the typed text is kept either way.
                if (e.Key == Key.Enter)      //  回车键发生时
                {
                    this.DummyBox.Focus();
                }
                else if (e.Key == Key.Escape)      //  Esc按键发生时
                {
                    this.DummyBox.Focus();
                }
            });
            //  为新添加的TextBox添加事件
            txtNew.PreviewMouseDown += MouseLfBtnDownHander;                                 //  添加鼠标事件
            // The handlers are new closures on each call, so each TextBox adds and removes its own
            // instance of the mouse handler.
            txtNew.LostFocus += GotkeyBoardForcusEventForHander;      //  添加失去焦点事件
            txtNew.GotFocus += GotkeyBoardSelectAllForHander;      //  添加获得键盘焦点事件  
            txtNew.KeyDown += KeyEventHander;                         //  添加按键检测事件

            // 背景色动画
            string sRefresh_Content = Application.Current.TryFindResource("DefaultColor18").ToString();

            // The DefaultColor18 resource must exist, because ToString is called on the lookup
            // result, and its text must be parseable by ColorConverter. Example: focusing a box
            // fades btnAction from that colour to white over one second.
            ColorAnimation colorFrontAnimation = new ColorAnimation();
            colorFrontAnimation.From = (Color)ColorConverter.ConvertFromString(sRefresh_Content);
            colorFrontAnimation.To = (Color)ColorConverter.ConvertFromString("#FFFFFF");
            colorFrontAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            Storyboard.SetTargetName(colorFrontAnimation, "btnAction");
            // The path (0).(1) resolves to Background.Color, so this animates the colour of the
            // button's SolidColorBrush; it needs Background to hold a SolidColorBrush, which the
            // assignment after the box is added provides.
            Storyboard.SetTargetProperty(colorFrontAnimation, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));
            Storyboard board_F = new Storyboard();
            board_F.Children.Add(colorFrontAnimation);
            
            // The reverse fade, white back to the resource colour, runs when the box loses focus.
            ColorAnimation colorRearAnimation = new ColorAnimation();
            colorRearAnimation.From = (Color)ColorConverter.ConvertFromString("#FFFFFF");
            colorRearAnimation.To = (Color)ColorConverter.ConvertFromString(sRefresh_Content);
            colorRearAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            Storyboard.SetTargetName(colorRearAnimation, "btnAction");
            Storyboard.SetTargetProperty(colorRearAnimation, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));
            Storyboard board_R = new Storyboard();
            board_R.Children.Add(colorRearAnimation);

            BeginStoryboard beginBoard_F = new BeginStoryboard();
            beginBoard_F.Storyboard = board_F;
            // The triggers sit on the new box, so the focus and blur of every box created here
            // drive the same button.
            EventTrigger btnDownTrigger_F = new EventTrigger() { RoutedEvent = UIElement.GotFocusEvent };
            btnDownTrigger_F.Actions.Add(beginBoard_F);

            BeginStoryboard beginBoard_R = new BeginStoryboard();
            beginBoard_R.Storyboard = board_R;
            EventTrigger btnDownTrigger_R = new EventTrigger() { RoutedEvent = UIElement.LostFocusEvent };
            btnDownTrigger_R.Actions.Add(beginBoard_R);

            txtNew.Triggers.Add(btnDownTrigger_F);
            txtNew.Triggers.Add(btnDownTrigger_R);

            // 添加
            this.WrapContent.Children.Add(txtNew);         //  插入到WrapPanel中

            // 按钮设置背景色
            this.btnAction.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(sRefresh_Content));

            // The box is returned so the caller can read or set its Text. Each call has also reset
            // btnAction's background to the resource colour.
            return txtNew;
        }
        #endregion

        #region ====Action内置属性&构造函数====
        /// <summary>
        /// 重载构造函数
        /// </summary>
        public CCtrlDeBug_Subset()
        {
            // InitializeComponent must come first, since the m_bIsWaiting setter touches the named
            // elements it creates; setting false puts the controls in the idle state.
            InitializeComponent();
            m_bIsWaiting = false;
            txtBlockWaiting.IsEnabled = true;
        }
        #endregion


        #region ====Action外置函数====
        /// <summary>
        /// 声明委托事件
        /// </summary>
        public delegate void Event_Handler();
        public event Event_Handler Event_StartDeBug_Thread;
        public event Event_Handler Event_CompleteDeBug;

        /// <summary>
        /// Action线程执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            // Waiting is set before the worker starts, so the button is disabled from the start of
            // the run.
            m_bIsWaiting = true;
            // 创建一个线程
            try
            {
                // Handlers are added on each click and removed in M_worker_RunWorkerCompleted;
                // without the removal, the next click would subscribe a second copy and run the
                // action twice.
                m_worker.DoWork += new DoWorkEventHandler(M_worker_DoWork);
                m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
                m_worker.RunWorkerAsync();

            }
            catch (Exception ex)
            {
                // Any exception raised while starting the worker is reported by its message text.
                LocalTool.Tools.ShowMessageTool.Show(ex.Message);
            }
        }

        /// <summary>
        /// M_workers the run worker completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 线程执行完成
            if ((!(e.Cancelled)) && (e.Error != null))
            {
                // An exception thrown by a subscriber of Event_StartDeBug_Thread is caught by
                // BackgroundWorker and arrives here as e.Error; it is shown only when the run was
                // not cancelled.
                LocalTool.Tools.ShowMessageTool.Show(e.Error.Message);
            }
            if (null != Event_CompleteDeBug)
            {
                // This runs on the thread that started the worker, the UI thread in WPF, so
                // subscribers may touch UI elements, unlike those of Event_StartDeBug_Thread.
                Event_CompleteDeBug();
            }
            // A new delegate for the same method and target equals the one added, so this removes
            // the subscription made on click.
            m_worker.DoWork -= new DoWorkEventHandler(M_worker_DoWork);
            m_worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
            m_bIsWaiting = false;
        }

        /// <summary>
        /// M_workers the do work.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a thread-pool thread, so subscribers must marshal any UI access to the
            // dispatcher. With no subscriber the run completes at once.
            if (null != Event_StartDeBug_Thread)
            {
                Event_StartDeBug_Thread();
            }
            // 线程执行中执行方法
        }
        #endregion
    }
}
