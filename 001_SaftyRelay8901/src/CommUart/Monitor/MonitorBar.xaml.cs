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

        CPortApp_Uart m_cPortApp;

        //界面运行状态
        EnumStatus _EnumStatus = EnumStatus.eIdle;

        #endregion

        #region 构造函数

        public MonitorBar(CPortApp_Uart cPortApp, CDownloadUpload cDownloadUpload)
        {
            InitializeComponent();
            m_cPortApp = cPortApp;
        }

        #endregion

        #region 操作功能区

        /// <summary>
        /// 上传按钮，处理函数
        /// </summary>
        private void Btn_Upload_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 下载按钮，处理函数
        /// </summary>
        private void Btn_Download_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 写入到Flash按钮，处理函数
        /// </summary>
        private void Btn_WriteIntoFlash_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 启动监控按钮，处理函数
        /// </summary>
        private void Btn_StartMonitor_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 停止监控按钮，处理函数
        /// </summary>
        private void Btn_StopMonitor_Click(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region 窗口事件

        /// <summary>
        /// 窗口关闭前触发的事件
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {

        }

        /// <summary>
        /// 自定义关闭功能
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion  --> 窗口事件

        #region 供外部访问的变量

        public EnumStatus m_EnumStatus
        {
            get { return _EnumStatus; }
            set { return; }
        }
        #endregion

    }
}
