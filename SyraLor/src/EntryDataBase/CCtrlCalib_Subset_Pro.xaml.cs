/*
 * Presents one calibration step as a button with a caption and a waiting text, and runs the step's
 * work off the UI thread. A click sets m_bIsWaiting, then a BackgroundWorker runs the
 * Event_StartCalib_Thread subscribers. When the work ends, Event_CompleteCalib fires, and
 * Dele_OperateCalibFlow receives m_step only if no uncancelled error occurred. The property
 * setters write straight into named XAML elements, so they work only after InitializeComponent.
 * NewTextBox adds styled input boxes to one of two wrap panels, with focus handling and a colour
 * animation on btnAction.
 */
using LocalTool.BaseINotify;
using LocalTool.Tools;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlCalib_Subset_Pro.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlCalib_Subset_Pro: CBaseControl
    {
        public CCtrlCalib_Subset_Pro()
        {
            // Must run before the assignments below, because every setter writes into controls
            // that the XAML creates.
            InitializeComponent();

            // Setting false here shows the caption, collapses the waiting text and enables the
            // button, so the control starts ready to click.
            m_bIsWaiting = false;
            m_strBtnContent = "";
            m_strLabelContent = "";

            txtBlockWaiting.IsEnabled = true;
        }
        private string _strBtnContent;
        /// <summary>
        /// The setter mirrors the value into btnAction.Content, so reading the property and looking
        /// at the button always agree.
        /// </summary>
        public string m_strBtnContent
        {
            get { return _strBtnContent; }
            set
            {
                _strBtnContent = value;
                btnAction.Content = _strBtnContent;
                OnPropertyChanged("m_strBtnContent");
            }
        }
        private string _strLabelContent;
        public string m_strLabelContent
        {
            get { return _strLabelContent; }
            set
            {
                _strLabelContent = value;
                lableSequence.Content = _strLabelContent;
                OnPropertyChanged("m_strLabelContent");
            }
        }
        private bool _bIsWaiting;
        /// <summary>
        /// This setter raises no change notification. True hides the caption but keeps its layout
        /// space (Hidden, not Collapsed), and disables the button so no second run can start while
        /// one is active.
        /// </summary>
        public bool m_bIsWaiting
        {
            get { return _bIsWaiting; }
            set
            {
                _bIsWaiting = value;
                if (value)
                {
                    lableSequence.Visibility = Visibility.Hidden;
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
        private int _step;
        /// <summary>
        /// The step number is also copied into btnAction.Tag, and it is what Dele_OperateCalibFlow
        /// receives after a successful run.
        /// </summary>
        public int m_step
        {
            get { return _step; }
            set {
                _step = value;
                btnAction.Tag = _step;
            }
        }
        /// <summary>
        /// A single worker serves every click; its handlers are attached per click and detached in
        /// the completion handler.
        /// </summary>
        BackgroundWorker m_worker = new BackgroundWorker();

        #region Event func

        public delegate void Event_Handler();
        public event Event_Handler Event_StartCalib_Thread;
        public event Event_Handler Event_StartCalib;
        public event Event_Handler Event_CompleteCalib;

        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            this.m_bIsWaiting = true;
            try
            {
                // Attached anew on each click. The removal in the completion handler uses new
                // delegate instances, which still matches because delegate equality compares
                // target and method.
                m_worker.DoWork += new DoWorkEventHandler(M_worker_DoWork);
                m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
                m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread, since the worker was started there. A cancelled run or an
        /// error-free run counts as success; only an uncancelled run with an exception shows the
        /// message and skips the flow callback.
        /// </summary>
        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bSuccess = true;
            if (!e.Cancelled && e.Error != null)
            {
                bSuccess = false;
                ShowMessageTool.Show(e.Error.Message);
            }
            // Fires on failure as well as success, before the flow callback.
            if (Event_CompleteCalib != null)
                Event_CompleteCalib();
            if (bSuccess)
            {
                if (Dele_OperateCalibFlow != null)
                    Dele_OperateCalibFlow(this.m_step);
            }
            // Detaching is needed here; otherwise the next click would add a second copy, and each
            // handler would run twice.
            m_worker.DoWork -= new DoWorkEventHandler(M_worker_DoWork);
            m_worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
            m_bIsWaiting = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so subscribers must not touch UI elements directly. Any
        /// exception they throw reaches the completion handler as e.Error.
        /// </summary>
        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Event_StartCalib_Thread != null)
                Event_StartCalib_Thread();
        }

        public delegate void Event_Handler_WithIntArg(int index);
        public event Event_Handler_WithIntArg Dele_OperateCalibFlow;

        /// <summary>
        /// 创建TextBox 橙色背景
        /// </summary>
        /// <param name="strLable">左侧Lable标签内容，如果空默认不添加label </param>
        /// <returns></returns>
        public TextBox NewTextBox(string strLable,int index)
        {
            // Only an index of 1 or 2 picks WrapContent1 or WrapContent2. Any other value returns
            // a working box that is never placed in a panel, and its label is dropped. Only a null
            // strLable skips the label; an empty string still adds an empty one.
            TextBox textBox = new TextBox();

            if (strLable != null)
            {//添加Lable
                Label label = new Label();
                label.Content = strLable;

                if (index == 1)
                {
                    this.WrapContent1.Children.Add(label);
                }
                else if(index == 2)
                {
                    this.WrapContent2.Children.Add(label);
                }
            }

            //添加TextBox
            textBox.Style = this.Resources["ErrTipsInputStyle"] as Style;
            #region 事件
            // While the box is unfocused, this handler intercepts the first mouse press, focuses
            // the box and marks the press handled. GotFocus then selects all the text and removes
            // the handler, so later clicks place the caret normally. LostFocus attaches it again,
            // so each new entry starts with all text selected.
            MouseButtonEventHandler _OnPreviewMouseDown = new MouseButtonEventHandler(delegate (object sender, MouseButtonEventArgs e)
            {
                ((TextBox)e.Source).Focus();
                e.Handled = true;
            });

            RoutedEventHandler _textBox_OnLostFocus = new RoutedEventHandler(delegate (object sender, RoutedEventArgs e)
            {
                ((TextBox)e.Source).PreviewMouseDown += _OnPreviewMouseDown;
            });

            RoutedEventHandler _textBox_OnGetFocus = new RoutedEventHandler(delegate (object sender, RoutedEventArgs e)
            {
                TextBox textBox_ = e.Source as TextBox;
                textBox_.SelectAll();

                textBox_.PreviewMouseDown -= _OnPreviewMouseDown;
            });

            // Return and Escape both move focus to DummyBox. This makes the box lose focus, which
            // runs the reverse animation; Escape does not restore the previous text.
            KeyEventHandler _textBox_OnEnterFocus = new KeyEventHandler(delegate (object sender, KeyEventArgs e)
            {//绑定回车键松开
                if (e.Key == Key.Return)
                {
                    this.DummyBox.Focus();
                    return;
                }

                if (e.Key == Key.Escape)
                {
                    this.DummyBox.Focus();
                    return;
                }
            });
            #endregion


            textBox.PreviewMouseDown += _OnPreviewMouseDown;
            textBox.LostFocus += _textBox_OnLostFocus;
            textBox.GotFocus += _textBox_OnGetFocus;
            textBox.KeyDown += _textBox_OnEnterFocus;

          
            #region 添加按键动画
            // The DefaultColor18 resource must exist, and its string form must parse as a colour.
            // It is the button's rest colour and the start and end point of both animations.
            string strFrom = Application.Current.TryFindResource("DefaultColor18").ToString();
            //变色
            ColorAnimation colorAnimation = new ColorAnimation
            {
                From = (Color)ColorConverter.ConvertFromString(strFrom),
                To = (Color)ColorConverter.ConvertFromString("#FFFFFF"),
                Duration = new Duration(TimeSpan.FromSeconds(1))
            };
            // Path (0).(1) resolves to Background and then to its Color. This needs
            // btnAction.Background to be an unfrozen SolidColorBrush, which this method assigns
            // just before returning.
            colorAnimation.SetValue(Storyboard.TargetNameProperty, "btnAction");
            colorAnimation.SetValue(Storyboard.TargetPropertyProperty,
                                    new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(colorAnimation);


            //变色，释放
            ColorAnimation colorAnimationReverse = new ColorAnimation
            {
                From = (Color)ColorConverter.ConvertFromString("#FFFFFF"),
                To = (Color)ColorConverter.ConvertFromString(strFrom),
                Duration = new Duration(TimeSpan.FromSeconds(1))
            };
            Storyboard.SetTargetName(colorAnimationReverse, "btnAction");
            Storyboard.SetTargetProperty(colorAnimationReverse,
                                    new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));

            Storyboard storyboardReverse = new Storyboard();
            storyboardReverse.Children.Add(colorAnimationReverse);

            // Focusing any created box fades btnAction from the theme colour to white over one
            // second; losing focus fades it back.
            textBox.Triggers.Add(new EventTrigger { RoutedEvent = TextBox.GotFocusEvent, Actions = { new BeginStoryboard() { Storyboard = storyboard } } });
            textBox.Triggers.Add(new EventTrigger { RoutedEvent = TextBox.LostFocusEvent, Actions = { new BeginStoryboard() { Storyboard = storyboardReverse } } });
            #endregion


            // The box is added after its label, so the two sit next to each other in the same wrap
            // panel.
            if (index == 1)
            {
                this.WrapContent1.Children.Add(textBox);
            }
            else if (index == 2)
            {
                this.WrapContent2.Children.Add(textBox);
            }

            //添加按钮背景
            btnAction.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(strFrom));
            return textBox;
        }

        #endregion

    }
}
