/*
 * Drives the online session for one product over a serial port. UpdateProductConfig picks the
 * monitor view, port, download/upload engine and monitor from the product's protocol, code and
 * platform, then builds a MonitorBar and wires its buttons to Upload, DownLoad, WriteIntoFlash,
 * StartMonitor and StopMonitor here. Upload, download, flash write and monitor start each open the
 * shared CPortApp_Uart through InitPort and report a failure to start back to the bar through its
 * ref string. Success ends later in a callback from CDownloadUpload or from the monitor, which
 * puts the bar back to eIdle or eMonitorStop. Project data is exchanged with the owner through the
 * Function_ delegates.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using SaftyRelay8901.CommUart.CSerialPort;
using SaftyRelay8901.Complier;
using SaftyRelay8901.Database;
using SaftyRelay8901.Product;
using SaftyRelay8901.Resource;
using static SaftyRelay8901.Complier.CCommData_Monitor;


namespace SaftyRelay8901.CommUart.Monitor
{
    /// <summary>
    /// 产品的串口操作类 
    /// 主控台界面在线操作（监控，上传，下载，串口监视器）均经过该类
    /// </summary>
    public partial class COnlineOperation
    {
        #region 内部类型

        #endregion

        #region delegate 与 event

        #region *const* RemoteHelper通知委托

        /// <summary>
        /// Must be set before a download, because DownLoad calls it directly; StartMonitor
        /// tolerates it being unset and then passes null to the monitor.
        /// </summary>
        public Func_GetData Function_GetData; //获得数据
        /// <summary>
        /// Receives the configuration read from the device after an upload; when unset, the
        /// uploaded data is not handed on.
        /// </summary>
        public Func_SetData Function_SetData; //设置数据

        /// <summary>
        /// Checked before a download; returning false cancels it before the port is opened, shows
        /// the equipment-not-exist message and makes that message the bar's status text.
        /// </summary>
        public Func_BeforeDownload Function_BeforeDownload; //导出前检查
        /// <summary>
        /// Called after a successful upload, after Function_SetData has run; returning false shows
        /// an "add failure" message box.
        /// </summary>
        public Func_AfterUpload Function_AfterUpload; //上传后处理

        #endregion

        #region *event* 中止通知事件

        /// <summary>
        /// Raised by OnWindowClose, after monitoring has been asked to stop, each time the bar
        /// window is closed.
        /// </summary>
        public EventHandler Event_OblineAbort;

        #endregion

        #endregion

        #region 属性

        /// <summary>
        /// 产品数据库
        /// </summary>
        private CModCollection m_cModCollection;

        private CProductBase m_cProduct;

        private MonitorBar m_WndMonitorBar;

        private CPortApp_Uart m_cPortApp;

        public CDownloadUpload m_cDownloadUpload;

        ICommData_MonitorOperate m_cData_MonitorOperate;
        ICommData_MonitorStatus m_cData_MonitorStatus;
        /// <summary>
        /// 处理监控接收帧
        /// </summary>
        private CMonitor m_cMonitor;

        /// <summary>
        /// Product-specific monitor view created in UpdateProductConfig and hosted in the
        /// MonitorBar's panel; it is bound to the channel-A operate and status data.
        /// </summary>
        public UserControl monitorControl;

        #endregion


        #region 构造 与 析构

        /// <summary>
        /// The product must be set before UpdateProductConfig runs, since every choice there reads
        /// it; the module collection is read only later, by StartMonitor.
        /// </summary>
        public COnlineOperation(CModCollection cModCollection ,CProductBase cProduct)
        {
            this.m_cProduct = cProduct;

            UpdateProductConfig();

            this.m_cModCollection = cModCollection;
        }

        #endregion


        #region 重新编译配置后，调用此模块

        /// <summary>
        /// Rebuilds the online objects for the current product settings and can be called again
        /// after recompiling. For example, master 8901, slave 8901, code "42" and platform "2022"
        /// give MonitorCtl_8901_2A4S, while code "42" with any other platform gives
        /// MonitorCtl_8902_2A4S. Each branch builds its own port, engine and monitor around the
        /// channel-A data.
        /// </summary>
        public void UpdateProductConfig()
        {
            // The previous view is collapsed before a new one replaces it, so it stops showing
            // wherever it is still hosted.
            if(monitorControl!=null)
                monitorControl.Visibility=Visibility.Collapsed;
            
            // The code after this switch uses monitorControl, m_cPortApp, m_cDownloadUpload and
            // m_cMonitor, so both the master and the slave protocol must be 8901 for this call to
            // set them.
            switch (m_cProduct.m_iProtoclMaster)
            {
                case 8901://*** 串口监视
                {
                    switch (m_cProduct.m_iProtoclSlave)
                    {
                        case 8901:
                        {
                            switch (m_cProduct.m_Code_8_0)
                            {
                                // Any code other than "42" lands here; platform "2023" selects the
                                // 8902 view, and every other platform selects the 8901 view.
                                default:
                                {
                                    m_cData_MonitorOperate = CCommData_MonitorOperate_8901.GetInstance_CChannelA();
                                    m_cData_MonitorStatus = CCommData_MonitorStatus_8901.GetInstance_CChannelA();

                                    if (m_cProduct.m_cPlatform.m_strPlatType == "2023")
                                        monitorControl = new MonitorCtl_8902_2A(m_cProduct,
                                            CCommData_MonitorOperate_8901.GetInstance_CChannelA(),
                                            CCommData_MonitorStatus_8901.GetInstance_CChannelA());
                                    else
                                        monitorControl = new MonitorCtl_8901_2A(m_cProduct,
                                            CCommData_MonitorOperate_8901.GetInstance_CChannelA(),
                                            CCommData_MonitorStatus_8901.GetInstance_CChannelA());
                                    m_cPortApp = new CPortApp_Uart();
                                    // The engine gets a fresh communication config object from the
                                    // product; its m_cCommConfigApp is pointed at the new port
                                    // after the switch.
                                    m_cDownloadUpload = new CDownloadUpload(m_cProduct.New_ICommConfigApp());
                                    m_cMonitor = new CMonitor(m_cPortApp,
                                        CCommData_MonitorOperate_8901.GetInstance_CChannelA(),
                                        CCommData_MonitorStatus_8901.GetInstance_CChannelA());
                                }
                                    break;
                                case "42":
                                {
                                    if (m_cProduct.m_cPlatform.m_strPlatType == "2022")
                                    {
                                        m_cData_MonitorOperate = CCommData_MonitorOperate_8901.GetInstance_CChannelA();
                                        m_cData_MonitorStatus = CCommData_MonitorStatus_8901.GetInstance_CChannelA();

                                        monitorControl = new MonitorCtl_8901_2A4S(m_cProduct,
                                            CCommData_MonitorOperate_8901.GetInstance_CChannelA(),
                                            CCommData_MonitorStatus_8901.GetInstance_CChannelA());
                                        m_cPortApp = new CPortApp_Uart();
                                        m_cDownloadUpload = new CDownloadUpload(m_cProduct.New_ICommConfigApp());
                                        m_cMonitor = new CMonitor(m_cPortApp,
                                            CCommData_MonitorOperate_8901.GetInstance_CChannelA(),
                                            CCommData_MonitorStatus_8901.GetInstance_CChannelA());
                                    }
                                    else
                                    {
                                        m_cData_MonitorOperate = CCommData_MonitorOperate_8901.GetInstance_CChannelA();
                                        m_cData_MonitorStatus = CCommData_MonitorStatus_8901.GetInstance_CChannelA();

                                        monitorControl = new MonitorCtl_8902_2A4S(m_cProduct,
                                            CCommData_MonitorOperate_8901.GetInstance_CChannelA(),
                                            CCommData_MonitorStatus_8901.GetInstance_CChannelA());
                                        m_cPortApp = new CPortApp_Uart();
                                        m_cDownloadUpload = new CDownloadUpload(m_cProduct.New_ICommConfigApp());
                                        m_cMonitor = new CMonitor(m_cPortApp,
                                            CCommData_MonitorOperate_8901.GetInstance_CChannelA(),
                                            CCommData_MonitorStatus_8901.GetInstance_CChannelA());
                                    }
                                }
                                    break;
                            }
                        }
                            break;
                    }
                }
                    break;
                default:
                    break;
            }

            Panel p = monitorControl.Parent as Panel;
            if (p != null)
            {
                p.Children.Remove(monitorControl);
            }

            // 下载、上传、写入Flash 与监视都经由这个串口
            m_cDownloadUpload.m_cCommConfigApp.SetCommPort(m_cPortApp);
            // The success callbacks put the bar back to eIdle; the error callback also closes the
            // port, and its lambda reads m_cError when the error occurs, not now.
            m_cDownloadUpload.SetDelegateFuncAfterDownload(DownloadComplete);
            m_cDownloadUpload.SetDelegateFuncAfterUpload(UploadComplete);
            m_cDownloadUpload.SetDelegateFuncAfterWriteIntoFlash(WriteIntoFlashComplete);
            m_cDownloadUpload.SetDelegateFuncAfterError(() => ErrorHandlerAfterOpt(m_cDownloadUpload.m_cError));
            // AfterMonitorEnd then closes the port and sets eMonitorStop, which re-enables the
            // bar's action buttons.
            m_cMonitor.EventHandlerThreadAbort += (sender, e) => AfterMonitorEnd();

            // The bar shares this port and engine, so its port settings and progress bar act on
            // the same objects the operations below use.
            m_WndMonitorBar = new MonitorBar(m_cPortApp, m_cDownloadUpload);
            m_WndMonitorBar.SetMonitorControl(monitorControl);

            // Any close request, including the Close in HideMonitorBar, runs OnWindowClose, which
            // stops monitoring and raises Event_OblineAbort.
            m_WndMonitorBar.Closing += (sender, e) => this.OnWindowClose(); //窗口关闭事件
            m_WndMonitorBar.Event_Upload += new MonitorBar.Event_Handler_WithRes(this.Upload); //上传
            m_WndMonitorBar.Event_Download += new MonitorBar.Event_Handler_WithRes(this.DownLoad); //下载
            m_WndMonitorBar.Event_Confirm += new MonitorBar.Event_Handler_WithRes(this.WriteIntoFlash); //写入Flash
            m_WndMonitorBar.Event_StartMonitor += new MonitorBar.Event_Handler_WithRes(this.StartMonitor); //开启监控
            m_WndMonitorBar.Event_StopMonitor += new MonitorBar.Event_Handler(this.StopMonitor); //停止监控
        }

        public bool IfOnlineBarVisible()
        {
            return (m_WndMonitorBar.IsVisible);
        }

        /// <summary>
        /// 进入在线：显示在线工具栏与监视画面
        /// </summary>
        public void ShowMonitorBar()
        {
            m_WndMonitorBar.Show();
        }

        /// <summary>
        /// 退出在线：关闭在线工具栏（停止监视）
        /// </summary>
        public void HideMonitorBar()
        {
            // Closing only when the bar is visible keeps a second exit from running OnWindowClose
            // again while the bar is already hidden.
            if (m_WndMonitorBar.IsVisible)
                m_WndMonitorBar.Close();
        }

        #endregion


        #region 在线 --> 写Flash （与DownLoad位置接近）

        /// <summary>
        /// 在线 --> 写Flash
        /// </summary>
        private void WriteIntoFlash(ref string strRes)
        {
            // If the port can't open, strRes carries the reason and the bar returns to eIdle; a
            // failure during the write ends in ErrorHandlerAfterOpt instead of
            // WriteIntoFlashComplete.
            if (!InitPort(ref strRes))
                return;
            m_cDownloadUpload.WriteIntoFlash(); // 完成后 WriteIntoFlashComplete
        }

        #endregion

        #region 在线 --> 下载

        /// <summary>
        /// 在线 --> 下载
        /// </summary>
        private void DownLoad(ref string strRes)
        {
            // The check runs before the port is opened, so a rejected download leaves the port
            // untouched; setting strRes makes the bar return to eIdle and show the same message.
            if (Function_BeforeDownload != null)
            {
                if (!Function_BeforeDownload())
                {
                    MessageBox.Show(CSysTreeResource.m_AssertionEquipmentNotExist);
                    strRes = CSysTreeResource.m_AssertionEquipmentNotExist;
                    return;
                }
            }
            if (!InitPort(ref strRes))
                return;
            m_cDownloadUpload.SetData(Function_GetData()); // 工程编译出的配置
            m_cDownloadUpload.DownloadData(); // 下载成功后 DownloadComplete
        }

        #endregion

        #region 在线 --> 上传

        /// <summary>
        /// 在线 --> 上传
        /// </summary>
        private void Upload(ref string strRes)
        {
            if (!InitPort(ref strRes))
                return;
            // A fresh config object from the product is handed to the engine for the upload to
            // fill; UploadComplete reads it back with GetData.
            m_cDownloadUpload.SetData(m_cProduct.New_ICommConfigData()); // 读出的配置放入此处
            m_cDownloadUpload.UploadData(); // 上传成功后 UploadComplete
        }

        #endregion

        #region 在线 --> 上传 / 下载，后续操作

        /// <summary>
        /// 上传成功后的事件
        /// </summary>
        private void UploadComplete()
        {
            // The status is reset first, so the bar is usable again even when the hand-off to the
            // project below fails.
            m_WndMonitorBar.m_EnumStatus = MonitorBar.EnumStatus.eIdle;

            // 读出的配置交给工程，显示在编辑区
            if (Function_SetData != null)
                Function_SetData(m_cDownloadUpload.GetData());

            //添加新设备到系统树中
            if (Function_AfterUpload != null)
            {
                // A false result does not undo the Function_SetData call above; it only reports
                // the failure.
                if (!Function_AfterUpload())
                {
                    MessageBox.Show("add failure");
                    return;
                }
            }
        }

        /// <summary>
        /// 下载成功后的事件
        /// </summary>
        private void DownloadComplete()
        {
            m_WndMonitorBar.m_EnumStatus = MonitorBar.EnumStatus.eIdle;
            MessageBox.Show("write into device..."); //提示发送成功
        }

        /// <summary>
        /// 写入Flash后的事件
        /// </summary>
        private void WriteIntoFlashComplete()
        {
            m_WndMonitorBar.m_EnumStatus = MonitorBar.EnumStatus.eIdle;
        }

        /// <summary>
        /// 上传 / 下载，后续操作
        /// </summary>
        private void ErrorHandlerAfterOpt(Exception e)
        {
            // Closing the port on error means the next operation starts with InitPort opening it
            // again; the message appears after the bar is back to eIdle.
            m_cPortApp.ClosePort();
            m_WndMonitorBar.m_EnumStatus = MonitorBar.EnumStatus.eIdle;
            MessageBox.Show(e.Message);
        }

        #endregion


        #region 在线 --> 串口监视

        /// <summary>
        /// 初始化端口
        /// </summary>
        private bool InitPort(ref string strRes)
        {
            // Turns any exception from OpenPort into a false result with its message in strRes,
            // which MonitorBar.StartOperation shows as the status text instead of entering the
            // target state.
            try
            {
                m_cPortApp.OpenPort();
                return true;
            }
            catch (Exception e)
            {
                strRes = e.Message;
                return false;
            }
        }

        /// <summary>
        /// 开启监控
        /// </summary>
        private void StartMonitor(ref string strRes)
        {
            try
            {
                // The project data is set before the port opens, so a project that the monitor
                // rejects with InvalidOperationException never opens the port; other exception
                // types are not caught here.
                m_cMonitor.SetData(m_cModCollection, Function_GetData?.Invoke());
            }
            catch (InvalidOperationException e) // 工程超出设备可存的传感器数（编译前检查会列出）
            {
                strRes = e.Message;
                return;
            }
            if (!InitPort(ref strRes))
                return;
            // The end of monitoring is reported through EventHandlerThreadAbort, wired in
            // UpdateProductConfig to AfterMonitorEnd.
            m_cMonitor.MonitorStart();
        }

        /// <summary>
        /// 关闭在线监控后的动作
        /// </summary>
        private void AfterMonitorAbort()
        {
            m_cMonitor.MonitorAbort();
        }

        /// <summary>
        /// 停止监控
        /// </summary>
        private void StopMonitor()
        {
            // When m_cMonitor.m_bEnableAbort is false, no abort is requested: the port is closed
            // directly and the bar status is not changed here.
            if (m_cMonitor.m_bEnableAbort)
                AfterMonitorAbort(); // 监视线程结束后关闭串口
            else
                m_cPortApp.ClosePort();
        }

        /// <summary>
        /// 监视线程结束（停止，或设备失去联系）
        /// </summary>
        private void AfterMonitorEnd()
        {
            m_cPortApp.ClosePort();
            m_WndMonitorBar.m_EnumStatus = MonitorBar.EnumStatus.eMonitorStop;
        }

        #endregion

        #region 在线动作之后

        /// <summary>
        /// 窗口关闭时的操作
        /// </summary>
        private void OnWindowClose()
        {
            // Stopping comes first, so listeners of Event_OblineAbort run after monitoring has
            // already been asked to end.
            StopMonitor();
            Event_OblineAbort?.Invoke(this, EventArgs.Empty);
        }

        #endregion


    }
}
