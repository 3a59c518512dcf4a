/*
 * Hosts one calibration step: clicking btnAction runs Event_StartCalib_Thread on a
 * BackgroundWorker thread, then on completion raises Event_CompleteCalib and, if no error came
 * back, Dele_OperateCalibFlow with m_step. m_bIsWaiting swaps the step label for the waiting text
 * and disables the button while the run lasts. The calibration text box selects all its text on
 * the first click after it gains focus, and its focus changes animate btnAction's background
 * between the DefaultColor18 resource and white. Return or Escape hands focus to DummyBox to leave
 * the text box.
 */
using LocalTool.BaseINotify;
using LocalTool.Tools;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlCalib_Edit.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlCalib_Edit : CBaseControl
    {
        #region 委托声明
        /// <summary>
        /// 事件委托
        /// </summary>
        public delegate void Event_Handler();
        /// <summary>
        /// 事件委托，指定了参数的委托
        /// </summary>
        /// <param name="index"></param>
        public delegate void Event_Handler_WithIntArg(int index);
        #endregion

        #region 公开事件
        /// <summary>
        /// Raised from DoWork, so its handlers run on a background thread rather than the UI
        /// thread; an exception they throw comes back as the worker's error.
        /// </summary>
        public event Event_Handler Event_StartCalib_Thread;
        /// <summary>
        /// Raised on the UI side after every run, whether or not the work failed.
        /// </summary>
        public event Event_Handler Event_CompleteCalib;
        /// <summary>
        /// Receives m_step and is raised only when the run reported no error.
        /// </summary>
        public event Event_Handler_WithIntArg Dele_OperateCalibFlow;
        #endregion

        #region 构造函数
        public CCtrlCalib_Edit()
        {
            InitializeComponent();
            //交互初始化
            m_bIsWaiting = false;
            m_strBtnContent = "";
            m_strLabelContent = "";
            this.txtBlockWaiting.IsEnabled = true;

            //文本框点击事件
            MouseButtonEventHandler _OnPreviewMouseDown = (sender, e) =>
           {
               (e.Source as TextBox).Focus();
               e.Handled = true;
           };
            //文本框失去焦点事件：重新加入点击事件
            RoutedEventHandler _OnTextBoxLostFocus = (sender, e) =>
            {
                (e.Source as TextBox).PreviewMouseDown += _OnPreviewMouseDown;
            };
            //文本框得到焦点事件：全选文本并移除预览事件
            RoutedEventHandler _OnTextBoxGotFocus = (sender, e) =>
            {
                TextBox textBox = e.Source as TextBox;
                textBox.SelectAll();
                textBox.PreviewMouseDown -= _OnPreviewMouseDown;
            };
            txtBox_Calib.PreviewMouseDown += _OnPreviewMouseDown;
            txtBox_Calib.LostFocus += _OnTextBoxLostFocus;
            txtBox_Calib.GotFocus += _OnTextBoxGotFocus;

            //获得焦点时的颜色动画

            string strStartColor = Application.Current.TryFindResource("DefaultColor18").ToString();
            ColorAnimation colorSetAnimation = new ColorAnimation()
            {
                From = (Color)ColorConverter.ConvertFromString(strStartColor),
                To = (Color)ColorConverter.ConvertFromString("#FFFFFF"),
                Duration = new Duration(TimeSpan.FromSeconds(1))
            };
            Storyboard.SetTargetName(colorSetAnimation, "btnAction");
            // The path "(0).(1)" resolves to Background.Color, so the animation changes the color
            // of btnAction's background brush, which has to be a SolidColorBrush for the path to
            // resolve.
            Storyboard.SetTargetProperty(colorSetAnimation, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));
            Storyboard setStoryboard = new Storyboard();
            setStoryboard.Children.Add(colorSetAnimation);
            //失去焦点时的颜色动画

            ColorAnimation colorResetAnimation = new ColorAnimation()
            {
                From = (Color)ColorConverter.ConvertFromString("#FFFFFF"),
                To = (Color)ColorConverter.ConvertFromString(strStartColor),
                Duration = new Duration(TimeSpan.FromSeconds(1))
            };
            Storyboard.SetTargetName(colorResetAnimation, "btnAction");
            Storyboard.SetTargetProperty(colorResetAnimation, new PropertyPath("(0).(1)", Button.BackgroundProperty, SolidColorBrush.ColorProperty));
            Storyboard resetStoryboard = new Storyboard();
            resetStoryboard.Children.Add(colorResetAnimation);

            BeginStoryboard setBeginStoryboard = new BeginStoryboard();
            setBeginStoryboard.Storyboard = setStoryboard;
            EventTrigger setTrigger = new EventTrigger();
            setTrigger.RoutedEvent = Control.GotFocusEvent;
            setTrigger.Actions.Add(setBeginStoryboard);

            BeginStoryboard resetBeginStoryboard = new BeginStoryboard();
            resetBeginStoryboard.Storyboard = resetStoryboard;
            EventTrigger resetTrigger = new EventTrigger();
            resetTrigger.RoutedEvent = Control.LostFocusEvent;
            resetTrigger.Actions.Add(resetBeginStoryboard);
            // The triggers sit on the text box: gaining focus plays the one-second fade to white,
            // losing focus plays the fade back.
            txtBox_Calib.Triggers.Add(setTrigger);
            txtBox_Calib.Triggers.Add(resetTrigger);
        }
        #endregion
        #region 公开属性
        /// <summary>
        /// The setter writes straight into btnAction.Content as well as raising the change
        /// notification, so the button shows the value without a binding.
        /// </summary>
        public string m_strBtnContent
        {
            get { return _strBtnContent; }
            set
            {
                this._strBtnContent = value;
                this.btnAction.Content = this._strBtnContent;
                this.OnPropertyChanged("m_strBtnContent");
            }
        }

        public string m_strLabelContent
        {
            get { return _strLabelContent; }
            set
            {
                this._strLabelContent = value;
                this.lableSequence.Content = this._strLabelContent;
                this.OnPropertyChanged("m_strLabelContent");
            }
        }

        /// <summary>
        /// Disabling the button while waiting keeps a second click from calling RunWorkerAsync on
        /// the worker while it is still busy; this property raises no change notification.
        /// </summary>
        public bool m_bIsWaiting
        {
            get { return this._bIsWaiting; }
            set
            {
                this._bIsWaiting = value;
                if (value)
                {
                    this.lableSequence.Visibility = Visibility.Collapsed;
                    this.txtBlockWaiting.Visibility = Visibility.Visible;
                    this.btnAction.IsEnabled = false;
                }
                else
                {
                    this.lableSequence.Visibility = Visibility.Visible;
                    this.txtBlockWaiting.Visibility = Visibility.Collapsed;
                    this.btnAction.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Also stored in btnAction.Tag; this value is what Dele_OperateCalibFlow receives after a
        /// successful run.
        /// </summary>
        public int m_step
        {
            get { return this._step; }
            set
            {
                this._step = value;
                this.btnAction.Tag = value;
            }
        }
        #endregion        

        #region 私有成员
        private string _strBtnContent;
        private string _strLabelContent;
        private bool _bIsWaiting;
        private int _step;
        /// <summary>
        /// One worker is reused for every click; its handlers are attached per click and detached
        /// on completion, so each run has exactly one DoWork and one completion handler.
        /// </summary>
        private BackgroundWorker m_worker = new BackgroundWorker();
        #endregion

        #region 事件消息
        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            // Set before starting the worker so the button is already disabled when the background
            // work begins.
            this.m_bIsWaiting = true;

            try
            {
                m_worker.DoWork += new DoWorkEventHandler(m_worker_DoWork);
                m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_worker_RunWorkerCompleted);
                m_worker.RunWorkerAsync();
            }

            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread because the worker was started from it. A non-null Error that is
        /// not a cancellation shows its message and suppresses the flow callback, while
        /// Event_CompleteCalib is raised either way.
        /// </summary>
        private void m_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bRet = true;
            if (!e.Cancelled && e.Error != null)
            {
                bRet = false;
                ShowMessageTool.Show(e.Error.Message);
            }

            if (this.Event_CompleteCalib != null)
            {
                this.Event_CompleteCalib();
            }
            if (bRet && this.Dele_OperateCalibFlow != null)
            {
                this.Dele_OperateCalibFlow(m_step);
            }
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method.
            m_worker.DoWork -= new DoWorkEventHandler(m_worker_DoWork);
            m_worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(m_worker_RunWorkerCompleted);
            // Returning focus to the text box triggers its select-all and the fade to white;
            // clearing m_bIsWaiting afterwards re-enables the button.
            this.txtBox_Calib.Focus();
            this.m_bIsWaiting = false;
        }

        private void m_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.Event_StartCalib_Thread != null)
            {
                this.Event_StartCalib_Thread();
            }
        }

        /// <summary>
        /// Return and Escape both move focus to DummyBox, which makes the text box lose focus,
        /// reattaches its click handler and plays the fade back.
        /// </summary>
        private void txtBox_Calib_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DummyBox.Focus();
            }
            
            if (e.Key == Key.Escape)
            {
                DummyBox.Focus();
            }
        }
        #endregion
    }
}
