/*
 * Runs one calibration step behind a button: a BackgroundWorker executes the calibration callback
 * off the UI thread, then reports back on completion. A click enters the waiting state, attaches
 * the worker's handlers and starts it. DoWork raises Event_StartCalib_Thread on a pool thread.
 * RunWorkerCompleted shows any error, raises Event_CompleteCalib, passes m_step to
 * Dele_OperateCalibFlow on success, detaches the handlers and leaves the waiting state. The
 * constructor also builds one-second fade animations between the accent color and white, aimed at
 * the button's background.
 */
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
    /// CCtrlCalib_MacEdit.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlCalib_MacEdit : LocalTool.BaseINotify.CBaseControl
    {
        //Event_Handler
        public delegate void Event_Handler();
        /// <summary>
        /// Signature for Dele_OperateCalibFlow, which receives the step number held in m_step.
        /// </summary>
        public delegate void Event_Handler_WithIntArg(int index);

        /// <summary>
        /// One worker is reused across clicks. Its handlers are attached per click and detached in
        /// M_worker_RunWorkerCompleted, so each run raises each event once.
        /// </summary>
        private BackgroundWorker m_worker = new BackgroundWorker();

        /// <summary>
        /// Raised on the worker thread, so subscribers run off the UI thread. An exception they
        /// throw is caught by BackgroundWorker and arrives as the completion's Error.
        /// </summary>
        public event Event_Handler Event_StartCalib_Thread;
        /// <summary>
        /// Raised after every run, failed or not, and before Dele_OperateCalibFlow.
        /// </summary>
        public event Event_Handler Event_CompleteCalib;
        /// <summary>
        /// Raised only after a run without error, with the current m_step, so a listener can move
        /// the flow on.
        /// </summary>
        public event Event_Handler_WithIntArg Dele_OperateCalibFlow;

        #region DP
        private string _strBtnContent;
        /// <summary>
        /// The setter also writes straight to btnAction.Content, so the button shows the text even
        /// without a binding.
        /// </summary>
        public string m_strBtnContent
        {
            get { return _strBtnContent; }
            set
            {
                _strBtnContent = value;
                btnAction.Content = _strBtnContent;
                this.OnPropertyChanged("m_strBtnContent");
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
                this.OnPropertyChanged("m_strLabelContent");
            }
        }

        private bool _bIsWaiting;
        /// <summary>
        /// True hides the sequence label, shows the waiting text and disables the button; false
        /// reverses all three. The disabled button keeps a second click from calling RunWorkerAsync
        /// while the worker is still busy.
        /// </summary>
        public bool m_bIsWaiting
        {
            get { return _bIsWaiting; }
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

        private int _step;
        /// <summary>
        /// Mirrored into btnAction.Tag. This value is what Dele_OperateCalibFlow receives after a
        /// successful run.
        /// </summary>
        public int m_step
        {
            get { return _step; }
            set
            {
                _step = value;
                btnAction.Tag = value;
            }
        }
        #endregion

        #region Construction
        public CCtrlCalib_MacEdit()
        {
            InitializeComponent();

            // These assignments run the setters, which touch btnAction, lableSequence and
            // txtBlockWaiting, so they must follow InitializeComponent.
            m_bIsWaiting = false;
            m_strBtnContent = "";
            m_strLabelContent = "";

            this.txtBlockWaiting.IsEnabled = true;

            // The accent resource is turned back into a Color by parsing its ToString text, so it
            // has to be a Color or a SolidColorBrush whose text is a color string.
            var brush = Application.Current.TryFindResource("DefaultColor18");
            //设置强调色渐变
            ColorAnimation colorAnimation = new ColorAnimation();
            colorAnimation.From = (Color)ColorConverter.ConvertFromString(brush.ToString());
            colorAnimation.To = (Color)ColorConverter.ConvertFromString("#FFFFFF");
            //动画时长
            colorAnimation.Duration = new Duration(TimeSpan.FromSeconds(1));
            // The path (0).(1) means Background, then that brush's Color. The animation fades the
            // button's SolidColorBrush from the accent color to white over one second.
            Storyboard.SetTargetName(colorAnimation, "btnAction");
            Storyboard.SetTargetProperty(colorAnimation,
                                         new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));

            Storyboard stbStart = new Storyboard();
            stbStart.Children.Add(colorAnimation);

            //设置反强调色渐变
            ColorAnimation colorAnimationReverse = new ColorAnimation();
            // Mirror of the first animation, fading white back to the accent color.
            colorAnimationReverse.From = (Color)ColorConverter.ConvertFromString("#FFFFFF");
            colorAnimationReverse.To = (Color)ColorConverter.ConvertFromString(brush.ToString());
            //动画时长
            colorAnimationReverse.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(colorAnimationReverse, "btnAction");
            Storyboard.SetTargetProperty(colorAnimationReverse,
                                         new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));

            Storyboard stbStartReverse = new Storyboard();
            stbStartReverse.Children.Add(colorAnimationReverse);

            BeginStoryboard bsbGotFocus = new BeginStoryboard();
            bsbGotFocus.Storyboard = stbStart;

            // Pairs the fade to white with GotFocus; the trigger below pairs the fade back with
            // LostFocus.
            EventTrigger etGotFocus = new EventTrigger();
            etGotFocus.RoutedEvent = UIElement.GotFocusEvent;
            etGotFocus.Actions.Add(bsbGotFocus);

            BeginStoryboard bsbLostFocus = new BeginStoryboard();
            bsbLostFocus.Storyboard = stbStartReverse;

            EventTrigger etLostFocus = new EventTrigger()
            {
                RoutedEvent = UIElement.LostFocusEvent
            };
            etLostFocus.Actions.Add(bsbLostFocus);
        }
        #endregion

        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            // Enter the waiting state first, so the button is disabled before the worker starts.
            m_bIsWaiting = true;

            try
            {
                // Handlers are attached on each click and removed when the run completes;
                // attaching again without that removal would raise each event twice on the next
                // run.
                m_worker.DoWork += this.M_worker_DoWork;
                m_worker.RunWorkerCompleted += this.M_worker_RunWorkerCompleted;
                // RunWorkerAsync throws if the worker is still busy; the catch shows that message.
                m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread because the worker was started from a click handler. That is why
        /// it can update controls through m_bIsWaiting.
        /// </summary>
        void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bSuccess = true;
            // Only an error on a run that was not cancelled counts as failure; a cancelled run
            // keeps bSuccess true.
            if (!e.Cancelled && e.Error != null)
            {
                bSuccess = false;
                ShowMessageTool.Show(e.Error.Message);
            }

            if(null != Event_CompleteCalib)
            {
                Event_CompleteCalib();
            }

            if (bSuccess && Dele_OperateCalibFlow != null)
            {
                Dele_OperateCalibFlow(m_step);
            }

            // Detach so the next click can attach the handlers once more without duplicates.
            m_worker.DoWork -= this.M_worker_DoWork;
            m_worker.RunWorkerCompleted -= this.M_worker_RunWorkerCompleted;

            m_bIsWaiting = false;
        }

        /// <summary>
        /// Runs on a pool thread. The subscriber's calibration work executes synchronously here, so
        /// the run lasts exactly as long as that work.
        /// </summary>
        void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {//内层同步调用
            if (Event_StartCalib_Thread != null)
            {
                Event_StartCalib_Thread();
            }
        }

        /// <summary>
        /// Enter, Return and Escape all move focus to DummyBox, taking it away from the text box;
        /// other keys pass through unchanged.
        /// </summary>
        private void txtBox_Calib_KeyDown(object sender, KeyEventArgs e)
        {//文本输入框绑定的键盘事件
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {//回车
                DummyBox.Focus();
            }
            else if (e.Key == Key.Escape)
            {//退出
                DummyBox.Focus();
            }
        }

    }
}
