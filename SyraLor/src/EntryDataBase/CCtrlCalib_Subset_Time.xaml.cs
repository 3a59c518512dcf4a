/*
 * Runs a time calibration step. A one-second DispatcherTimer keeps m_strTime at the current system
 * time and shows it in lb_SystemTime, while lb_RTCTime shows whatever SetBindingTime binds it to.
 * The action button runs Event_StartCalib_Thread on a BackgroundWorker with the last ticked time.
 * After a run without error it passes m_step to Dele_OperateCalibFlow, then leaves the waiting
 * state. The timer is started on Loaded and stopped on Unloaded.
 */
using LocalTool.Tools;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// CCtrlCalib_Subset_Time.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlCalib_Subset_Time : LocalTool.BaseINotify.CBaseControl
    {
        //Event_Handler
        public delegate void Event_Handler(DateTime time);
        /// <summary>
        /// Signature for Dele_OperateCalibFlow, which receives the step number held in m_step.
        /// </summary>
        public delegate void Event_Handler_WithIntArg(int index);

        /// <summary>
        /// Reused across clicks; its handlers are attached per click and detached on completion.
        /// </summary>
        private BackgroundWorker m_worker = new BackgroundWorker();
        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so timer_Tick may set label content directly.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Receives m_strTime, the time from the latest tick, which can be up to about one second
        /// older than the click.
        /// </summary>
        public event Event_Handler Event_StartCalib_Thread;
        public event Event_Handler Event_StartCalib;
        public event Event_Handler Event_CompleteCalib;
        public event Event_Handler_WithIntArg Dele_OperateCalibFlow;

        #region DP
        private string _strBtnContent;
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

        /// <summary>
        /// Mirrored into btnAction.Tag and passed to Dele_OperateCalibFlow after a successful run.
        /// </summary>
        private int _step;
        public int m_step
        {
            get { return _step; }
            set
            {
                _step = value;
                btnAction.Tag = value;
            }
        }

        private DateTime _strTime;
        /// <summary>
        /// Raises change notification but writes to no control; timer_Tick updates lb_SystemTime
        /// itself. It holds default(DateTime) until the first tick, which comes one interval after
        /// Start.
        /// </summary>
        public DateTime m_strTime
        {
            get { return _strTime; }
            set
            {
                _strTime = value;
                this.OnPropertyChanged("m_strTime");
            }
        }
        #endregion

        #region Construction
        public CCtrlCalib_Subset_Time()
        {
            InitializeComponent();

            m_bIsWaiting = false;
            m_strBtnContent = "";
            m_strLabelContent = "";

            this.txtBlockWaiting.IsEnabled = true;

            // The Unloaded handler stops the timer, so the clock stops updating while the control
            // is out of the tree, and Loaded starts it again.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += this.timer_Tick;
            timer.Start();
            this.Loaded += (sender, e) => timer.Start();
            this.Unloaded += (sender, e) => timer.Stop();
        }

        /// <summary>
        /// On each tick, m_strTime becomes DateTime.Now and the label shows it as year-month-day
        /// plus a 24-hour time with seconds.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            m_strTime = DateTime.Now;
            lb_SystemTime.Content = m_strTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
        #endregion

        /// <summary>
        /// Binds the Content of lb_RTCTime to path on source, replacing any earlier binding on it;
        /// the binding applies no string format.
        /// </summary>
        public void SetBindingTime(string path, object source)
        {
            this.lb_RTCTime.SetBinding(ContentProperty, new Binding(path) { Source = source });
        }

        private void BtnAction_Click(object sender, RoutedEventArgs e)
        {
            // Enter the waiting state first, so the button is disabled before the worker starts.
            m_bIsWaiting = true;

            try
            {
                // Attached per click and removed on completion; without that removal the next run
                // would raise each event twice.
                m_worker.DoWork += this.M_worker_DoWork;
                m_worker.RunWorkerCompleted += this.M_worker_RunWorkerCompleted;
                m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
            }
        }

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

            if (bSuccess && Dele_OperateCalibFlow != null)
            {
                Dele_OperateCalibFlow(m_step);
            }

            // Detach so the next click attaches the handlers exactly once.
            m_worker.DoWork -= this.M_worker_DoWork;
            m_worker.RunWorkerCompleted -= this.M_worker_RunWorkerCompleted;

            m_bIsWaiting = false;
        }

        /// <summary>
        /// Runs on a pool thread; because DateTime is a value type, the subscriber gets a copy of
        /// the last tick's time.
        /// </summary>
        void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {//内层同步调用
            if (Event_StartCalib_Thread != null)
            {
                Event_StartCalib_Thread(m_strTime);
            }
        }

    }
}
