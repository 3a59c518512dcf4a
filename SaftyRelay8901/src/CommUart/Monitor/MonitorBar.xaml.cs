/*
 * Toolbar window for online work: its buttons call the handlers that COnlineOperation subscribes,
 * and StartOperation turns each handler's ref result into the bar's state. The m_EnumStatus setter
 * enables or disables the buttons and the port-setting boxes and writes the status text, so
 * callers change the UI by assigning a status. Port settings are bound to the shared CPortApp_Uart
 * and the progress bar to Percent on the engine's config object. Closing only hides the window, so
 * it can be shown again.
 */
using System.ComponentModel;
using System.Windows;
using SaftyRelay8901.CommUart.CSerialPort;
using SaftyRelay8901.Complier;

namespace SaftyRelay8901.CommUart.Monitor
{
    /// <summary>
    /// MonitorBar.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorBar
    {
        #region 类

        /// <summary>
        /// CommState shows the member name without its first character, so eWriteIntoFlash shows as
        /// "WriteIntoFlash"; renaming a member changes the displayed text.
        /// </summary>
        public enum EnumStatus
        {
            eIdle, //待机
            eDownloading, //正在下载
            eUploading, //正在上传
            eWriteIntoFlash,
            eMonitorRunning, //正在监控
            eMonitorStop, //停止监控
        }

        #endregion

        #region 事件

        /// <summary>
        /// A handler leaves strRes null to mean the operation started, and sets it to a message to
        /// mean the operation could not start.
        /// </summary>
        public delegate void Event_Handler_WithRes(ref string strRes);

        public delegate void Event_Handler();

        private Event_Handler_WithRes m_EventUpload;

        /// <summary>
        /// 界面发起上传监控
        /// </summary>
        public event Event_Handler_WithRes Event_Upload
        {
            add
            {
                // Removing before adding keeps the same method on the same object registered at
                // most once, because delegate removal matches target and method; a click then runs
                // it once even if subscription is repeated. The other five events follow the same
                // pattern.
                m_EventUpload -= value;
                m_EventUpload += value;
            }
            remove { m_EventUpload -= value; }
        }

        private Event_Handler_WithRes m_EventDownload;

        /// <summary>
        /// 界面发起下载监控
        /// </summary>
        public event Event_Handler_WithRes Event_Download
        {
            add
            {
                m_EventDownload -= value;
                m_EventDownload += value;
            }
            remove { m_EventDownload -= value; }
        }

        private Event_Handler_WithRes m_EventConfirm;

        /// <summary>
        /// 界面发起确认监控
        /// </summary>
        public event Event_Handler_WithRes Event_Confirm
        {
            add
            {
                m_EventConfirm -= value;
                m_EventConfirm += value;
            }
            remove { m_EventConfirm -= value; }
        }


        private Event_Handler_WithRes m_EventStartMonitor;

        /// <summary>
        /// 界面发起开始监控
        /// </summary>
        public event Event_Handler_WithRes Event_StartMonitor
        {
            add
            {
                m_EventStartMonitor -= value;
                m_EventStartMonitor += value;
            }
            remove { m_EventStartMonitor -= value; }
        }

        private Event_Handler m_EventStopMonitor;

        /// <summary>
        /// 界面发起停止监控
        /// </summary>
        public event Event_Handler Event_StopMonitor
        {
            add
            {
                m_EventStopMonitor -= value;
                m_EventStopMonitor += value;
            }
            remove { m_EventStopMonitor -= value; }
        }

        private Event_Handler m_EventCloseWindow;

        /// <summary>
        /// 窗口关闭时的处理
        /// </summary>
        public event Event_Handler Event_CloseWindow
        {
            add
            {
                m_EventCloseWindow -= value;
                m_EventCloseWindow += value;
            }
            remove { m_EventCloseWindow -= value; }
        }

        #endregion

        #region 属性变量

        /// <summary>
        /// The same port and engine objects that COnlineOperation uses, so settings chosen here
        /// apply to its operations.
        /// </summary>
        CPortApp_Uart m_cPortApp;
        CDownloadUpload m_cDownloadUpload;

        //界面运行状态
        EnumStatus _EnumStatus = EnumStatus.eIdle;

        #endregion

        #region 构造函数

        public MonitorBar(CPortApp_Uart cPortApp, CDownloadUpload cDownloadUpload)
        {
            InitializeComponent();
            m_cPortApp = cPortApp;
            m_cDownloadUpload = cDownloadUpload;

            // 串口参数（打开成功后记入记录文件，下次启动时读回）
            DataContext = cPortApp;
            // Each box lists the choices offered by the port object, which is also the window's
            // DataContext.
            portName.ItemsSource = cPortApp.PortNameCollect;
            baudRate.ItemsSource = cPortApp.BaudRateCollect;
            dataBits.ItemsSource = cPortApp.DataBitsCollect;
            stopBits.ItemsSource = cPortApp.StopBitsCollect;
            parity.ItemsSource = cPortApp.ParityCollect;
            // The progress bar's Value follows Percent on the engine's config object, which is
            // only known once it is passed to this constructor.
            UPDownProgress.SetBinding(System.Windows.Controls.Primitives.RangeBase.ValueProperty,
                new System.Windows.Data.Binding("Percent") { Source = cDownloadUpload.m_cCommConfigApp });
            // Assigning through the property runs its setter, so the controls start in the idle
            // layout: action buttons and port boxes enabled, stop disabled, status text "Idle".
            m_EnumStatus = EnumStatus.eIdle;
        }

        /// <summary>
        /// 产品的监视画面放在工具栏下方
        /// </summary>
        public void SetMonitorControl(System.Windows.Controls.UserControl monitorControl)
        {
            m_MonitorPanel.Children.Add(monitorControl);
        }

        /// <summary>
        /// 发起一项操作：界面进入该状态，直到操作结束；操作没能开始时回到待机并提示原因
        /// </summary>
        private void StartOperation(Event_Handler_WithRes eventHandler, EnumStatus eStatus)
        {
            string strRes = null;
            eventHandler?.Invoke(ref strRes);
            // Order matters: the status is set first, which writes the state name into CommState,
            // and only then does a failure message overwrite it. For example, Download with a busy
            // port: the handler puts OpenPort's message in strRes, the bar goes to eIdle and shows
            // that message. With no subscriber, strRes stays null and the bar enters eStatus.
            m_EnumStatus = strRes == null ? eStatus : EnumStatus.eIdle;
            if (strRes != null)
                CommState.Text = strRes;
        }

        #endregion

        #region 操作功能区

        /// <summary>
        /// 上传按钮，处理函数
        /// </summary>
        private void Btn_Upload_Click(object sender, RoutedEventArgs e)
        {
            StartOperation(m_EventUpload, EnumStatus.eUploading);
        }

        /// <summary>
        /// 下载按钮，处理函数
        /// </summary>
        private void Btn_Download_Click(object sender, RoutedEventArgs e)
        {
            StartOperation(m_EventDownload, EnumStatus.eDownloading);
        }

        /// <summary>
        /// 写入到Flash按钮，处理函数
        /// </summary>
        private void Btn_WriteIntoFlash_Click(object sender, RoutedEventArgs e)
        {
            StartOperation(m_EventConfirm, EnumStatus.eWriteIntoFlash);
        }

        /// <summary>
        /// 启动监控按钮，处理函数
        /// </summary>
        private void Btn_StartMonitor_Click(object sender, RoutedEventArgs e)
        {
            StartOperation(m_EventStartMonitor, EnumStatus.eMonitorRunning);
        }

        /// <summary>
        /// 停止监控按钮，处理函数
        /// </summary>
        private void Btn_StopMonitor_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other buttons this skips StartOperation, so clicking sets no status.
            m_EventStopMonitor?.Invoke(); // 监视线程结束后状态为 eMonitorStop
        }

        #endregion

        #region 窗口事件

        /// <summary>
        /// 窗口关闭前触发的事件
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // 只是隐藏，再次进入在线时重新显示
            e.Cancel = true;
            // Cancelling keeps the window object alive, because a WPF window cannot be shown again
            // once it has really closed; this lets Show work on the next entry into online mode.
            Hide();
            m_EventCloseWindow?.Invoke();
        }

        /// <summary>
        /// 自定义关闭功能
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closing, so this button also hides the bar rather than ending the
            // window.
            Close();
        }
        #endregion  --> 窗口事件

        #region 供外部访问的变量

        /// <summary>
        /// Every assignment, from this window or from COnlineOperation's callbacks, reapplies the
        /// whole control layout, so setting the same value twice is harmless.
        /// </summary>
        public EnumStatus m_EnumStatus
        {
            get { return _EnumStatus; }
            set
            {
                _EnumStatus = value;

                // 下载、上传、写入或监视中只能等它结束（监视可停止）
                bool bIdle = value == EnumStatus.eIdle || value == EnumStatus.eMonitorStop;
                // eIdle and eMonitorStop both count as idle. For example, with eMonitorRunning the
                // action buttons and port boxes are disabled, stop is enabled and the status reads
                // "MonitorRunning"; with eDownloading every button and box is disabled.
                btn_Upload.IsEnabled = btn_Download.IsEnabled = btn_WriteIntoFlash.IsEnabled = btn_StartMonitor.IsEnabled = bIdle;
                portName.IsEnabled = baudRate.IsEnabled = dataBits.IsEnabled = stopBits.IsEnabled = parity.IsEnabled = bIdle;
                btn_StopMonitor.IsEnabled = value == EnumStatus.eMonitorRunning;
                // Text appears only during an upload, download or flash write, when it shows the
                // engine's UPDownMode.
                UPDownText.Text = bIdle || value == EnumStatus.eMonitorRunning ? "" : m_cDownloadUpload.UPDownMode;
                CommState.Text = value.ToString().Substring(1);
            }
        }
        #endregion

    }
}
