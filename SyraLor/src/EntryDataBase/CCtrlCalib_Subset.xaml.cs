/*
 * Builds a calibration step panel with an action button, a sequence label that a waiting text
 * replaces while busy, and a wrap area of labelled input boxes added by NewTextBox. A click enters
 * the waiting state and runs the Event_StartCalib_Thread handlers on a BackgroundWorker thread.
 * When the run ends, the panel raises Event_CompleteCalib, then raises Dele_OperateCalibFlow with
 * m_step if no error occurred, detaches the worker handlers and leaves the waiting state.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Runtime.CompilerServices;

using LocalTool.Tools;
using LocalTool.BaseINotify;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlCalib_Subset.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlCalib_Subset : CBaseControl
    {
        //定义进度条运行线程
        private BackgroundWorker m_worker = new BackgroundWorker();

        #region 公共事件
        //该子集执行事件
        public delegate void Event_Handler();
        public delegate void Event_Handler_WithIntArg(int index);

        /// <summary>
        /// Handlers run on the worker thread, not the UI thread, so any UI access must be
        /// marshalled; an exception they throw ends the run as an error.
        /// </summary>
        public event Event_Handler Event_StartCalib_Thread;
        public event Event_Handler Event_StartCalib;
        public event Event_Handler Event_CompleteCalib;
        /// <summary>
        /// Receives m_step, and only after a run that finished without error.
        /// </summary>
        public event Event_Handler_WithIntArg Dele_OperateCalibFlow;
        #endregion

        public CCtrlCalib_Subset()
        {
            InitializeComponent();
            // Setting the properties rather than the fields pushes the initial state into the
            // controls: label shown, waiting text hidden, button enabled, both texts empty.
            this.m_bIsWaiting = false;
            this.m_strBtnContent = "";
            this.m_strLabelContent = "";
            this.txtBlockWaiting.IsEnabled = true;
        }

        #region 公共属性
        private string _strBtnContent;
        public string m_strBtnContent { get => _strBtnContent;
            set { _strBtnContent = value;
                btnAction.Content = _strBtnContent;
                OnPropertyChanged("m_strBtnContent");
            } 
        }

        private bool _BtnEnable;

        public bool m_BtnEnable
        {
            get => _BtnEnable;
            set { 
                _BtnEnable = value;
                // Only disabling changes the foreground; setting true leaves the foreground as it
                // was.
                if (!_BtnEnable)
                {
                    btnAction.Foreground = (TryFindResource("DefaultColor18") as SolidColorBrush);
                }
                border.IsEnabled = _BtnEnable;
                OnPropertyChanged("m_BtnEnable");
            }
        }

        private string _strLabelContent;
        public string m_strLabelContent
        {
            get => _strLabelContent;
            set
            {
                _strLabelContent = value;
                lableSequence.Content = _strLabelContent;
                OnPropertyChanged("m_strLabelContent");
            }
        }


        private bool _bIsWaiting;
        public bool m_bIsWaiting
        {
            get => _bIsWaiting;
            set
            {
                _bIsWaiting = value;
                // True swaps the sequence label for the waiting text and disables the button,
                // which blocks another click while the worker runs; no PropertyChanged is raised
                // here.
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

        private int _step;
        public int m_step
        {
            get => _step; set
            {
                _step = value;
                // Mirrored into the button's Tag; this value is what Dele_OperateCalibFlow
                // receives after a successful run.
                btnAction.Tag = value;
            }
        }
        #endregion

        /// <summary>
        /// Appends an optional Label and then a styled TextBox to WrapContent, and returns the box.
        /// While the box lacks focus, a preview mouse handler swallows the click and only focuses
        /// the box. GotFocus then selects all the text and removes that handler so later clicks
        /// place the caret normally, and LostFocus adds it back. Enter or Escape move focus to
        /// DummyBox, which ends editing.
        /// </summary>
        public TextBox NewTextBox(string strLable)
        {
            TextBox tb = new TextBox();
            if (strLable != null)
            {
                Label lb = new Label();
                lb.Content = strLable;
                WrapContent.Children.Add(lb);
            }
            tb.Style = (this.TryFindResource("ErrTipsInputStyle") as Style);
            MouseButtonEventHandler _OnPreviewMouseDown = (sender, e) => { (e.Source as TextBox).Focus(); e.Handled = true; };

            RoutedEventHandler _OnLostFocus = (sender, e) => { (e.Source as TextBox).PreviewMouseDown += _OnPreviewMouseDown; };
            RoutedEventHandler _OnGetFocus = (sender, e) => { var txt = (e.Source as TextBox); txt.SelectAll(); txt.PreviewMouseDown -= _OnPreviewMouseDown; };
            KeyEventHandler _OnKeyDown = (sender, e) => { if (e.Key == Key.Enter) {  DummyBox.Focus(); } else if(e.Key == Key.Escape) {  DummyBox.Focus(); } };
            tb.PreviewMouseDown += _OnPreviewMouseDown;
            tb.LostFocus += _OnLostFocus;
            tb.GotFocus += _OnGetFocus;
            tb.KeyDown += _OnKeyDown;

            // The resource's string form is parsed as a Color; when the box gets focus,
            // btnAction's background fades from this colour to opaque white over one second, and
            // it fades back when the box loses focus.
            var defaultColor = Application.Current.TryFindResource("DefaultColor18").ToString();
            ColorAnimation colorAnimation = new ColorAnimation();
            colorAnimation.From = (Color)ColorConverter.ConvertFromString(defaultColor);
            colorAnimation.To = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            colorAnimation.Duration = TimeSpan.FromSeconds(1);
            Storyboard.SetTargetName(colorAnimation, "btnAction");
            // The path (0).(1) walks Button.Background and then that brush's Color, so the button
            // background has to be a SolidColorBrush.
            Storyboard.SetTargetProperty(colorAnimation, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));//指定动画类型

            Storyboard gotFocusStoryboard = new Storyboard();
            gotFocusStoryboard.Children.Add(colorAnimation);

            ColorAnimation colorAnimationReverse = new ColorAnimation();
            colorAnimationReverse.From = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
            colorAnimationReverse.To = (Color)ColorConverter.ConvertFromString(defaultColor);
            colorAnimationReverse.Duration = TimeSpan.FromSeconds(1);
            Storyboard.SetTargetName(colorAnimationReverse, "btnAction");
            Storyboard.SetTargetProperty(colorAnimationReverse, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));//指定动画类型

            Storyboard lostFocusStoryboard = new Storyboard();
            lostFocusStoryboard.Children.Add(colorAnimationReverse);

            BeginStoryboard gotFocusBeginStoryboard = new BeginStoryboard();
            gotFocusBeginStoryboard.Storyboard = gotFocusStoryboard;
            EventTrigger gotFocusTrigger = new EventTrigger()
            {
                RoutedEvent = GotFocusEvent
            };
            gotFocusTrigger.Actions.Add(gotFocusBeginStoryboard);

            BeginStoryboard lostFocusBeginStoryboard = new BeginStoryboard();
            lostFocusBeginStoryboard.Storyboard = lostFocusStoryboard;
            EventTrigger lostFocusTrigger = new EventTrigger()
            {
                RoutedEvent = LostFocusEvent
            };
            lostFocusTrigger.Actions.Add(lostFocusBeginStoryboard);

            tb.Triggers.Add(gotFocusTrigger);
            tb.Triggers.Add(lostFocusTrigger);

            WrapContent.Children.Add(tb);
            // Gives the button a new SolidColorBrush in the default colour, the value the
            // animations start from and return to; each call replaces it again.
            btnAction.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(defaultColor));
            return tb;
        }

        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            // Entering the waiting state disables the button before the worker starts.
            m_bIsWaiting = true;
            try
            {
                m_worker.DoWork += new DoWorkEventHandler(M_worker_DoWork);
                m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);

                this.m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Any exception from attaching or starting the worker is shown as a message.
                ShowMessageTool.Show(ex.Message);
            }
        }

        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bRes = true;
            // Only a run that was not cancelled and has an error counts as failed. For example,
            // Error set with Cancelled false gives bRes false, so Dele_OperateCalibFlow is skipped
            // while Event_CompleteCalib still fires.
            if (!e.Cancelled && e.Error != null)
            {
                bRes = false;
                ShowMessageTool.Show(e.Error.Message);
            }

            if (Event_CompleteCalib != null)
            {
                Event_CompleteCalib();
            }
            if (bRes && this.Dele_OperateCalibFlow != null)
            {
                Dele_OperateCalibFlow(m_step);
            }
            // Removing a new delegate works because delegates compare by method and target.
            // Without this, the next click would add a second pair and run the work twice.
            m_worker.DoWork -= new DoWorkEventHandler(M_worker_DoWork);
            m_worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
            this.m_bIsWaiting = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread; BackgroundWorker hands any exception thrown here to the
        /// completion handler as e.Error.
        /// </summary>
        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Event_StartCalib_Thread != null)
            {
                Event_StartCalib_Thread();
            }
        }
    }
}
