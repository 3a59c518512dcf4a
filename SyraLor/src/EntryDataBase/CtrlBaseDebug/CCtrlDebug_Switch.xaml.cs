/*
 * A WPF user control whose checkbox click runs one debug action on a background thread and shows a
 * waiting text while it runs. The click sets m_bIsWaiting, subscribes the worker handlers and
 * starts the BackgroundWorker. DoWork raises Event_StartDeBug_Thread, and completion reports any
 * error, unsubscribes the handlers and clears the waiting state.
 */
using SyraLor;
using LocalTool;
using LocalTool.Tools;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase.CtrlBaseDebug
{
    /// <summary>
    /// CCtrlDebug_Switch.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlDebug_Switch : UserControl
    {
        #region ====变量定义及属性====
        /// <summary>
        /// 声明一个后台工作线程
        /// </summary>
        private BackgroundWorker m_worker = new BackgroundWorker();

        bool _bIsWaiting;
        /// <summary>
        /// Only the waiting text changes. Hidden, rather than Collapsed, keeps its layout space, so
        /// the control does not shift when waiting starts or ends.
        /// </summary>
        public bool m_bIsWaiting
        {
            get => _bIsWaiting;
            set
            {
                _bIsWaiting = value;
                if (value)
                {
                    this.txtBlockWaiting.Visibility = Visibility.Visible;
                }
                else
                {
                    this.txtBlockWaiting.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion


        #region ====Action内置属性&构造函数====
        /// <summary>
        /// 重载构造函数
        /// </summary>
        public CCtrlDebug_Switch()
        {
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

        /// <summary>
        /// Action线程执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_chkBoxContent_Click(object sender, RoutedEventArgs e)
        {
            // Handlers are added here and removed on completion, so consecutive clicks do not
            // stack them. RunWorkerAsync throws if the worker is still busy, and that message is
            // then shown.
            m_bIsWaiting = true;
            // 创建一个线程
            try
            {
                m_worker.DoWork += new DoWorkEventHandler(M_worker_DoWork);
                m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
                m_worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                ShowMessageTool.Show(ex.Message);
            }
        }

        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 线程执行完成
            if ((!(e.Cancelled)) && (e.Error != null))
            {
                // The error is shown only when the run was not cancelled and the action threw.
                ShowMessageTool.Show(e.Error.Message);
            }
            m_worker.DoWork -= new DoWorkEventHandler(M_worker_DoWork);
            m_worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
            m_bIsWaiting = false;
        }

        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (null != Event_StartDeBug_Thread)
                {
                    Event_StartDeBug_Thread();
                }
            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace; BackgroundWorker then passes the
                // exception to M_worker_RunWorkerCompleted as e.Error.
                throw;
            }
        }
        #endregion
    }
}
