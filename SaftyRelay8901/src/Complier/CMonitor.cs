/*
 * Runs live monitoring of a connected relay on a BackgroundWorker. SetData supplies the module
 * collection and the compiled configuration and sorts the modules into lists. MonitorStart moves
 * the button state machine to Operate and starts the worker, which every 500 ms exchanges operate
 * and status data through CCommMonitorApp and pushes them into the modules. MonitorAbort requests
 * cancellation, and whenever the worker ends the state returns to Ready, an error message is shown
 * if the loop threw, and EventHandlerThreadAbort is raised. State changes also load or save the
 * recorded runtime text.
 */
using Global;
using LocalTool.BaseINotify;
using SaftyRelay8901.CommUart;
using SaftyRelay8901.CommUart.CSerialPort;
using SaftyRelay8901.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace SaftyRelay8901.Complier
{
    /// <summary>
    /// 下达监视命令
    /// </summary>
    public partial class CMonitor : BaseModel
    {
        public ICommData_MonitorOperate m_Data_MonitorOperate = null;
        public ICommData_MonitorStatus m_Data_MonitorStatus = null;
        public ICommData_Config m_Data_Config = null;

        public CCommMonitorApp m_cCommMonitor = null;
        private List<CModuleBase> m_listOutputPort;
        private List<CModuleBase> m_listFBs;
        private List<CModuleBase> m_listSensor;
        private List<CModuleBase> m_listLine;
        private List<CModuleBase> m_listInputPort;

        private eFsmMoniStatus efsmStatus;
        bool _bEnableStart; public bool m_bEnableAbort;
        private string _runtime; 
        public event Event_Exception EventHandlerThreadAbort;
        BackgroundWorker m_worker;

        public CMonitor(CPortApp_Uart portApp,ICommData_MonitorOperate cDataUartMonitor , ICommData_MonitorStatus cDataUartMonitor_Status)
        {
            m_cCommMonitor = new CCommMonitorApp(portApp);
            m_Data_MonitorOperate = cDataUartMonitor;
            m_Data_MonitorStatus = cDataUartMonitor_Status;
            Init();
        }

        /// <summary>
        /// Must be called before MonitorStart, because the worker reads m_cModCollection and the
        /// module lists filled here; the configuration is also handed to CCommMonitorApp for its
        /// CRC comparison.
        /// </summary>
        public void SetData(CModCollection cModuleCollection, ICommData_Config cData_Config)
        {
            m_cModCollection = cModuleCollection;
            m_Data_Config = cData_Config;
            m_cCommMonitor.m_Data_Config = cData_Config;

            IsInputPortCheckedConnnected(m_cModCollection.CList());

            // 设置 BypassLine 显示
            foreach (var line in m_listLine)
            {
                CModuleLine cLine = line as CModuleLine;
                if (cLine.IsOriginalLine())
                    cLine.BypassLine();
            }
        }

        // 按键状态机
        private eFsmMoniStatus m_efsmStatus 
        { 
            get
            {
                return this.efsmStatus;
            } 
            // Each assignment reruns the side effects even when the state is unchanged: Ready
            // reloads the recorded runtime, Operate and Pause save it, and any other value throws
            // ArgumentException.
            set
            {
                this.efsmStatus = value;
                switch (this.efsmStatus)
                {
                    case eFsmMoniStatus.Ready: // 就绪状态
                        ReadRecordFile();
                        m_bEnableStart = true;
                        m_bEnableAbort = false;
                        break;
                    case eFsmMoniStatus.Operate: // 操作状态
                        WriteRecordFile();
                        m_bEnableStart = false;
                        m_bEnableAbort = true;
                        break;
                    case eFsmMoniStatus.Pause: // 暂停状态
                        WriteRecordFile();
                        m_bEnableStart = true;
                        m_bEnableAbort = false;
                        break;
                    default:
                        throw new ArgumentException();
                }
            } 
        }

        /// <summary>
        /// Raises PropertyChanged so a bound Start button follows the state, whereas m_bEnableAbort
        /// is a plain field and raises nothing.
        /// </summary>
        public bool m_bEnableStart
        {
            get
            {
                return this._bEnableStart;
            }
            set
            {
                this._bEnableStart = value;
                OnPropertyChanged("m_bEnableStart");
            }
        }

        public string Runtime
        {
            get
            {
                return this._runtime;
            }
            set
            {
                this._runtime = value;
                OnPropertyChanged("Runtime");
            }
        }

        // 委托定义 异常退出之后清空Control
        public delegate void Event_Exception(object sender, EventArgs e);

        public delegate void Func_AfterError();
        Func_AfterError FuncAfterError;
        public void SetDelegateFuncAfterError(Func_AfterError func)
        {

        }

        /// <summary>
        /// The Ready transition reads the saved runtime first, and the assignment to Runtime at the
        /// end replaces it with the current clock. Example: day 5 at 14:03:09 gives "runtime: 5d
        /// 14h 3m 9s".
        /// </summary>
        private void Init()
        {
            // 监视信息状态机
            m_efsmStatus = eFsmMoniStatus.Ready;

            // 监视子线程
            m_worker = new BackgroundWorker();
            m_worker.WorkerSupportsCancellation = true;
            m_worker.DoWork += new DoWorkEventHandler(this.ThreadMonitor);
            m_worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.ThreadMonitorComplete);

            Runtime = "runtime: " + DateTime.Now.Day + "d " + DateTime.Now.Hour + "h " + DateTime.Now.Minute + "m " + DateTime.Now.Second +"s";
        }

        /// <summary>
        /// 进入监视状态
        /// </summary>
        private void StatusMonitorEnter()
        {
            m_efsmStatus = eFsmMoniStatus.Operate;
        }

        /// <summary>
        /// 退出监视状态
        /// </summary>
        private void StatusMonitorExit()
        {
            m_efsmStatus = eFsmMoniStatus.Ready;
        }

        /// <summary>
        /// 下达监视命令
        /// </summary>
        public void MonitorStart()
        {
            // The state must be Operate before the worker starts, because the loop exits as soon
            // as it sees any other state. RunWorkerAsync throws InvalidOperationException if the
            // worker is still running.
            this.StatusMonitorEnter();

            #region 启动监听串口监视线程
            m_worker.RunWorkerAsync();
            #endregion
        }

        // 强行终止线程
        public void MonitorAbort()
        {
            // Cancellation is only a request: the loop sees it at the start of its next pass,
            // after the current exchange and the 500 ms sleep, while the dialog below is shown at
            // once.
            if (m_worker != null && m_worker.WorkerSupportsCancellation)
            {
                m_worker.CancelAsync();
            }

            SaftyDialog sd = new SaftyDialog("监视已中断", DialogButtons.OK);
            Global_Windows.SaftyMessageBox(sd);
        }

        // 监视线程结束
        private void ThreadMonitorComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs whenever the worker ends, whether cancelled, completed or failed; an exception
            // thrown from CommMonitor arrives here as e.Error.
            StatusMonitorExit();

            // 设备失去联系等异常：提示其原因
            if (e.Error != null)
                MessageDialog.Show(e.Error.Message, DialogButtons.OK);
            EventHandlerThreadAbort?.Invoke(this, e);
        }

        // 串口监视线程  queries devices' appearance periodically  and refresh device list.
        private void ThreadMonitor(object sender, DoWorkEventArgs e)
        {
            // 一直监视，直到取消
            while (m_efsmStatus == eFsmMoniStatus.Operate)
            {
                // Setting e.Cancel marks the run as cancelled in the completion arguments.
                if (m_worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                else
                {
                    // 完成与单片机的监视信息交换
                    m_cCommMonitor.CommMonitor(ref m_Data_MonitorOperate);
                    // Operate data is exchanged before status. If CommMonitor returns early on a
                    // CRC mismatch, the status object keeps its previous values and the modules
                    // below show them again.
                    m_cCommMonitor.CommMonitor(ref m_Data_MonitorStatus);

                    // 显示当前的监视画面
                    foreach (var mod in m_cModCollection.m_listModule)
                        mod.SetStatus(this.m_Data_MonitorStatus);
                    // The cast assumes the operate data given to the constructor is a
                    // CCommData_MonitorOperate_8901; the module lists come from SetData.
                    CCommData_MonitorOperate_8901 cOperate = m_Data_MonitorOperate as CCommData_MonitorOperate_8901;
                    cOperate.UpdateValuesInputPort(ref m_listInputPort);
                    cOperate.UpdateValuesFBs(ref m_listFBs);
                    cOperate.UpdateValuesOutputPort(ref m_listOutputPort);

                    // 线程阻塞设定的时间间隔
                    Thread.Sleep(500);
                }
            }
        }

        private void DisableStartAndAbort()
        {
            m_bEnableStart = false;
            m_bEnableAbort = false;
        }

        private void ConnectInputModules()
        {
            if (m_cProduct.m_cHostInfo.m_cUartType == Product.CHostInfo.CUartType.Uart8Line)
                this.InputCIModulesDoubleConnectedToOutCI();
            else if (m_cProduct.m_cHostInfo.m_cUartType == Product.CHostInfo.CUartType.Uart6G0F)
                this.InputCIModulesConnectToOutputCIModules();
        }

        private void CheckInputPortPairs()
        {
            // Ports are taken in pairs (0,1), (2,3) and so on, and with an odd count the last port
            // has no partner. Example: 5 ports give pairs at i = 0 and 2, and port 4 is skipped. A
            // fault is marked on both ports only when the first is connected, the second is not,
            // and AreEqual says they differ.
            for (int i = 0; i < m_listInputPort.Count - 1; i += 2)
            {
                CModuleInputPort cCI_1 = m_listInputPort[i] as CModuleInputPort;
                CModuleInputPort cCI_2 = m_listInputPort[i + 1] as CModuleInputPort;
                bool isConnect_1 = cCI_1.IsConnect();
                bool isConnect_2 = cCI_2.IsConnect();
                if (isConnect_1 && !isConnect_2)
                {
                    bool Isequal = CModuleInputPort.AreEqual(cCI_1, cCI_2);
                    if (!Isequal)
                    {
                        cCI_1.ConnectionFault(0);
                        cCI_2.ConnectionFault(1);
                    }
                }
            }
        }

        private CModCollection m_cModCollection;
        private Product.CProductBase m_cProduct;

        /// <summary>
        /// 监视记录：上次监视的运行时间
        /// </summary>
        private void ReadRecordFile()
        {
            // With no saved value, the current Runtime is kept.
            string strRuntime = new CJsonFileOper(Global_Path.appGlobalPath).GetData("MonitorRuntime");
            if (strRuntime != null)
                Runtime = strRuntime;
        }

        private void WriteRecordFile()
        {
            new CJsonFileOper(Global_Path.appGlobalPath).WriteData("MonitorRuntime", Runtime);
        }

        /// <summary>
        /// 记下各类模块，供监视时刷新
        /// </summary>
        private void IsInputPortCheckedConnnected(List<CModuleBase> listModule)
        {
            // Lines and ports are picked by type, while sensors and function blocks are picked by
            // the module's own IsSensor and IsFb tests.
            m_listLine = listModule.FindAll(m => m is CModuleLine);
            m_listInputPort = listModule.FindAll(m => m is CModuleInputPort);
            m_listOutputPort = listModule.FindAll(m => m is CModuleOutputPort);
            m_listSensor = listModule.FindAll(m => m.IsSensor());
            m_listFBs = listModule.FindAll(m => m.IsFb());
        }

        // ConnectInputModules 所调；无人调用 ConnectInputModules
        private void InputCIModulesDoubleConnectedToOutCI()
        {
        }

        private void InputCIModulesConnectToOutputCIModules()
        {
        }

        private enum eFsmMoniStatus
        {
            Ready = 0, // 就绪状态
            Operate, // 操作状态
            Pause // 暂停状态
        }

    }// end class CMonitor

} // end namespace Complier
