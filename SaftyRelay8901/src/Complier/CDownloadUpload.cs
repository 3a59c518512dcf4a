/*
 * Runs upload, download or flash-write operations of the configuration data on a BackgroundWorker,
 * so the serial transfer does not block the caller. Each public operation records the command in
 * cmd, builds a fresh worker and starts it. M_worker_DoWork then calls the matching
 * CommUart.CMD_EditDevice routine with m_cCommConfigApp and m_Data. When the worker finishes,
 * M_worker_RunWorkerCompleted hides the progress flag and stores any exception in m_cError. It
 * then calls either the error delegate or the success delegate for that command. SetData must
 * supply the config object before an upload or download.
 */
using System.ComponentModel;
using System.Windows;

namespace SaftyRelay8901.Complier
{
    // 用于就是确定UART和Logic配置界面通讯的类，主要处理上传和下载功能（跨层连接）
    public partial class CDownloadUpload
    {
        /// <summary>
        /// Replaced by every operation. The previous worker is not cancelled or unsubscribed.
        /// </summary>
        private BackgroundWorker m_worker;

        // 公共数据区，提供给UART的转换数据区域
        private CommUart.ICommData_Config m_Data;
        // UARTApp，用于管理使用的串口数据通道
        public CommUart.ICommConfigApp m_cCommConfigApp;

        // 子线程中调用的指令应该提供类级的公共变量来标识是何命令
        private Comm_CMD cmd;

        // 标识界面，确定界面是在上载和下载
        private string upDownMode;
        // 界面提示的可见性
        private Visibility upDownVisibility = Visibility.Hidden;

        // 定义委托变量
        Func_AfterOpt FuncAfterDownload;
        Func_AfterOpt FuncAfterUpload;
        Func_AfterOpt FuncAfterWriteIntoFlash;
        Func_AfterError FuncAfterError;

        // 上一次通讯的错误（FuncAfterError 时可取）
        public System.Exception m_cError;

        // 定义可用的命令类型
        private enum Comm_CMD
        {
            /// <summary>
            /// The command shared between the starter, DoWork and the completion handler. Only one
            /// operation should run at a time, because starting another overwrites it before the
            /// first one completes.
            /// </summary>
            CMD_UP = 1, CMD_DOWN, CMD_WriteIntoFlash
        }

        /// <summary>
        /// Plain field-backed properties: changes made by the operations raise no notifications, so
        /// the UI must poll or rebind.
        /// </summary>
        public string UPDownMode
        {
            get
            {
                return upDownMode;
            }
            set
            {
                upDownMode = value;
            }
        }
        public Visibility UPDownVisibility
        {
            get
            {
                return upDownVisibility;
            }
            set
            {
                upDownVisibility = value;
            }
        }


        // 构造函数（外部调用的唯一接口）
        public CDownloadUpload(CommUart.ICommConfigApp cCommConfigApp)
        {
            // Stores the channel used by every command. No worker or data is created until an
            // operation starts.
            m_cCommConfigApp = cCommConfigApp;
        }

        // 设置内部用于上载下载数据的数据指针
        public bool SetData(CommUart.ICommData_Config cData)
        {
            // Always succeeds, and null is accepted. The object is used by reference, so later
            // uploads fill this same instance unless the routine replaces it.
            m_Data = cData;

            return true;
        }

        // 获得内部用于上载下载数据的数据指针中数据
        public CommUart.ICommData_Config GetData()
        {
            return m_Data;
        }

        // 定义委托动作
        // （1）通讯出错之后
        public void SetDelegateFuncAfterError(Func_AfterError func)
        {
            FuncAfterError = func;
        }

        // （2）配置写入串口设备Flash之后
        public void SetDelegateFuncAfterWriteIntoFlash(Func_AfterOpt func)
        {
            FuncAfterWriteIntoFlash = func;
        }

        // （3）公共数据区下载到串口设备之后
        public void SetDelegateFuncAfterDownload(Func_AfterOpt func)
        {
            FuncAfterDownload = func;
        }

        // （4）串口设备上载到公共数据区之后
        public void SetDelegateFuncAfterUpload(Func_AfterOpt func)
        {
            FuncAfterUpload = func;
        }

        // UART指令操作
        // （1）构造子线程
        // （2）设置通信类型为上载
        // （3）调用子线程开始异步上载
        // 注意：对子线程的直接引用将导致主线程挂起
        public bool UploadData()
        {
            // 设置开始上载标志
            cmd = Comm_CMD.CMD_UP;

            // A new worker per call, with the completion and work handlers attached before
            // RunWorkerAsync.
            m_worker = new BackgroundWorker();
            m_worker.WorkerReportsProgress = true;
            m_worker.WorkerSupportsCancellation = true;
            m_worker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
            m_worker.DoWork +=
                new DoWorkEventHandler(M_worker_DoWork);

            // 设置界面上载文本信息
            upDownVisibility = Visibility.Visible;
            upDownMode = "上载中";

            // Returns at once. The result arrives only through the delegates, and true means only
            // that the worker was started.
            m_worker.RunWorkerAsync();

            return true;
        }

        // （1）构造子线程
        // （2）设置通信类型为下载
        // （3）调用子线程开始异步下载
        // 注意：对子线程的直接引用将导致主线程挂起
        public bool DownloadData()
        {
            // 设置开始下载标志
            cmd = Comm_CMD.CMD_DOWN;

            // Same worker setup as UploadData, with the download command.
            m_worker = new BackgroundWorker();
            m_worker.WorkerReportsProgress = true;
            m_worker.WorkerSupportsCancellation = true;
            m_worker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
            m_worker.DoWork +=
                new DoWorkEventHandler(M_worker_DoWork);

            // 设置界面下载文本信息
            upDownVisibility = Visibility.Visible;
            upDownMode = "下载中";

            m_worker.RunWorkerAsync();

            return true;
        }

        // （1）构造子线程
        // （2）设置通信类型为写入Flash
        // （3）调用子线程开始异步写入
        // 注意：对子线程的直接引用将导致主线程挂起
        public bool WriteIntoFlash()
        {
            // 设置开始写入标志
            cmd = Comm_CMD.CMD_WriteIntoFlash;

            // Same worker setup, with the flash-write command. No config data is passed, only the
            // channel.
            m_worker = new BackgroundWorker();
            m_worker.WorkerReportsProgress = true;
            m_worker.WorkerSupportsCancellation = true;
            m_worker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(M_worker_RunWorkerCompleted);
            m_worker.DoWork +=
                new DoWorkEventHandler(M_worker_DoWork);

            // 设置界面写入文本信息
            upDownVisibility = Visibility.Visible;
            upDownMode = "写入";

            m_worker.RunWorkerAsync();

            return true;
        }

        // 异步子线程执行完毕，回调函数
        private void M_worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 设置界面下载文本全部信息
            upDownVisibility = Visibility.Hidden;

            // 通讯出错（设备无应答、校验失败等）
            m_cError = e.Error;
            // Any exception thrown in DoWork arrives here as e.Error. Then only the error delegate
            // runs, and the success delegates are skipped. On success, m_cError is reset to null.
            if (e.Error != null)
            {
                if (FuncAfterError != null)
                {
                    FuncAfterError();
                }
                return;
            }

            // FBs和端口状态上传
            switch (cmd)
            {
                // Each case runs its delegate only if one was registered, so an unset callback is
                // silently skipped.
                case Comm_CMD.CMD_UP:
                    // 调用委托对应函数（b）
                    if (FuncAfterUpload != null)
                    {
                        FuncAfterUpload();
                    }
                    break;
                case Comm_CMD.CMD_DOWN:
                    // 调用委托对应函数（a）
                    if (FuncAfterDownload != null)
                    {
                        FuncAfterDownload();
                    }
                    break;
                case Comm_CMD.CMD_WriteIntoFlash:
                    // 调用委托对应函数（c）
                    if (FuncAfterWriteIntoFlash != null)
                    {
                        FuncAfterWriteIntoFlash();
                    }
                    break;
                default:
                    break;
            }
        }

        // 异步子线程：执行_worker.RunWorkerAsync()活动要执行的操作。
        private void M_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread. Exceptions from the CommUart routines propagate out and
            // become e.Error in the completion handler.
            switch (cmd)
            {
                case Comm_CMD.CMD_UP:
                    // 底层调用函数
                    CommUart.CMD_EditDevice._CMD_UploadConfigAll(m_cCommConfigApp, ref m_Data);
                    // m_Data is passed by ref, so the upload routine may fill it or replace it
                    // with a new instance.
                    e.Result = m_Data;
                    break;
                case Comm_CMD.CMD_DOWN:
                    // 底层调用函数
                    CommUart.CMD_EditDevice._CMD_DownloadConfigAll(m_cCommConfigApp, m_Data);
                    break;
                case Comm_CMD.CMD_WriteIntoFlash:
                    // 底层调用函数
                    CommUart.CMD_EditDevice._CMD_DeviceConfigFlash(m_cCommConfigApp);
                    // Writes the device's current configuration into its flash. It sends only the
                    // command, with no data from m_Data.
                    break;
                default:
                    break;
            }
        }
    }
}
