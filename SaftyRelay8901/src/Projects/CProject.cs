using SaftyRelay8901.Complier;
using SaftyRelay8901.CommUart.Monitor;
using SaftyRelay8901.Database;
using SaftyRelay8901.OutputConsole;
using SaftyRelay8901.Product;
using SaftyRelay8901.Simulator;
using SaftyRelay8901.View;
using SaftyRelay8901.WorkviewOperation;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace SaftyRelay8901.Projects
{
    public partial class CProject : SafConfigExInterface.InterfaceProject.IProject
    {
        /// <summary>
        /// The setter of m_eStatus derives the toolbar label by dropping the first character of the
        /// name, so eMonitor shows as "Monitor".
        /// </summary>
        public enum Enum_ModeStatus
        {
            eEdit,
            eSimulate,
            eMonitor,
        }

        #region ----------变量定义---------
        #region 工程类型
        /// <summary>
        /// Passed by ref to DeComplieFromUart, so that call may replace the object this field
        /// points to.
        /// </summary>
        public CModCollection m_cModuleCollection;
        #endregion
        #region 产品类
        CProductBase m_cProduct;
        #endregion

        #region simulate
        /// <summary>
        /// Supplied by the product and configured in the constructor. StartCheck on this object
        /// gates both BuildProject and StartSimulate.
        /// </summary>
        ICheckBeforeComplie m_cSafComplier;
        public CMonitor m_cMonitor;
        #endregion

        #region 工程内容变更事件
        /// <summary>
        /// Raised through RaiseContentChanged after canvas operations, basic-information edits and
        /// uploads from the device.
        /// </summary>
        public event EventHandler<LocalTool.BaseINotify.BaseEventArgs> OnProjectContentChanged;
        #endregion

        #endregion
        #region -------对象定义--------
        #region 模拟器
        /// <summary>
        /// A new simulator is created on each simulation start.
        /// </summary>
        public CSimulator m_CSimulator;
        #endregion

        #region 工程区域
        public WorkView m_WorkView;
        public ModulesListView m_ModulesListView;
        public BasicInforControl m_BaseInforView;
        #endregion

        #region 输出窗口
        public OutputConsoleWindow m_Window_OutputConsle;
        public COutputConsole m_cOutputConsole;
        public CCanvasEngine m_cCanvasEngine;
        #endregion


        public MainArea m_MainArea;
        public ToolBar_Operate m_ToolBar_Operate;
        public ToolBar_Project m_ToolBar_Project;

        #region 在线操作对象
        public COnlineOperation m_cOnlineOperation;
        #endregion

        #region 工程状态对象
        public CProjectStatus m_cProjectStatus;
        Enum_ModeStatus _eStatus;
        /// <summary>
        /// The setter does not compare with the previous mode, so assigning the current mode
        /// re-applies its theme and locks. It only checks the monitor or simulate button.
        /// Unchecking those buttons on the way back to edit is left to OnlineExit and
        /// DebugBarWindow_Event_OnEndSimulator.
        /// </summary>
        public Enum_ModeStatus m_eStatus
        {
            set
            {

                // Edit mode gets one fixed color, and both simulate and monitor get another. The
                // label comes from the enum name, for example eSimulate becomes "Simulate".
                m_ToolBar_Project.SetStatusTheme(value == Enum_ModeStatus.eEdit ? Color.FromArgb(255, 65, 79, 76) : Color.FromArgb(255, 0, 218, 255), value.ToString().Substring(1));
                if (value == Enum_ModeStatus.eEdit)
                {
                    MaskControlEdit();

                }
                else if (value == Enum_ModeStatus.eMonitor)
                {
                    m_ToolBar_Project.SetBtnMonitorChecked(true);
                    MaskControlLocking();
                }
                else if (value == Enum_ModeStatus.eSimulate)
                {
                    m_ToolBar_Project.SetBtnSimulateChecked(true);
                    MaskControlUnable();
                }

                // Stored last, so while the lock methods above run, the getter still returns the
                // previous mode.
                _eStatus = value;
            }
            get
            {
                return _eStatus;
            }
        }
        #endregion


        #endregion

        #region 运行过程中变量
        #region 在线
        public MonitorBar m_MonitorBar;
        #endregion

        #region 仿真
        /// <summary>
        /// Non-null only while a simulation bar is open. The end handler sets it back to null.
        /// </summary>
        SimulatorBar debugBarWindow;
        #endregion

        #endregion

        #region ----------函数定义-------

        public void MaskControl(Enum_ModeStatus status = Enum_ModeStatus.eEdit)
        {
        }

        /// <summary>
        /// 编辑模式：解锁各视图
        /// </summary>
        private void MaskControlEdit()
        {
            // Undoes both lock modes: the canvas is enabled again, the work view has no mask and
            // the basic information view leaves lock mode.
            m_cCanvasEngine.bIsEnabled = true;
            m_WorkView.LockMaskSwitchNone();
            m_BaseInforView.ExitLockMode();
            m_MainArea.Mode_Simulate_OFF();
        }

        /// <summary>
        /// 在线模式：锁定编辑
        /// </summary>
        private void MaskControlLocking()
        {
            m_cCanvasEngine.bIsEnabled = false;
            // Unlike simulation, which masks everything except sensors, monitor mode masks the
            // whole work view.
            m_WorkView.LockMaskSwitchFull();
            m_BaseInforView.EnterLockMode();
            m_MainArea.Mode_Monitor_ON();
        }

        /// <summary>
        /// 仿真模式：只允许操作传感器
        /// </summary>
        private void MaskControlUnable()
        {
            m_cCanvasEngine.bIsEnabled = false;
            // Sensors stay usable so inputs can be toggled during simulation, while the canvas
            // itself stays disabled.
            m_WorkView.LockMaskSwitchSensor();
            m_BaseInforView.EnterLockMode();
            m_MainArea.Mode_Simulate_ON();
        }

        /// <summary>
        /// 通知主程序工程内容已变（标记未保存、自动保存）
        /// </summary>
        private void RaiseContentChanged()
        {
            // The null-conditional call lets this run when the host has not subscribed. Every
            // caller sends the same ContentTreeModify message.
            OnProjectContentChanged?.Invoke(this, new LocalTool.BaseINotify.BaseEventArgs() { Message = LocalTool.BaseINotify.MessageType.ContentTreeModify });
        }



        #region 构造与初始化
        #region 创建new一个工程


        #endregion


        #region 构造函数

        /// <summary>
        /// 新建工程的通讯地址（基本信息中可填 0~127）
        /// </summary>
        public byte m_MbSlaveAddr = 1;

        /// <summary>
        /// The order matters. The canvas engine needs the module collection, and the views need the
        /// engine. The engine is given its views and main page before SetupParam and CanvasInit
        /// run.
        /// </summary>
        public CProject(CProductBase cProduct)
        {
            m_cProduct = cProduct;
            m_cProjectStatus = new CProjectStatus();

            // 模块集合与画布
            m_cModuleCollection = new CModCollection(cProduct);
            m_cCanvasEngine = new CCanvasEngine(m_cModuleCollection);
            m_WorkView = new WorkView(m_cCanvasEngine);
            m_ModulesListView = new ModulesListView(m_cCanvasEngine);
            m_BaseInforView = new BasicInforControl(cProduct);

            // 输出窗口
            m_cOutputConsole = new COutputConsole();
            m_Window_OutputConsle = new OutputConsoleWindow(m_cOutputConsole);

            // 主区域
            m_MainArea = new MainArea(m_cCanvasEngine);
            m_MainArea.m_WorkView.Content = m_WorkView;
            m_MainArea.m_ModuleList.Content = m_ModulesListView;
            m_MainArea.m_OutConsoleControl.Content = m_Window_OutputConsle;
            m_MainArea.m_BasicInforControl.Content = m_BaseInforView;
            // The thumbnail is attached before Adjustment_Thumbnail, which works on the main
            // area's thumbnail.
            m_WorkView.m_ThumbNail = m_MainArea.Thumbnail;
            m_MainArea.Adjustment_Thumbnail();
            m_cCanvasEngine.m_WorkView = m_WorkView;
            m_cCanvasEngine.m_ModulesListView = m_ModulesListView;
            m_cCanvasEngine.MainPage = m_MainArea;
            m_cCanvasEngine.SetupParam(m_WorkView._WorkView);
            m_cCanvasEngine.CanvasInit(cProduct);

            // 工具栏
            m_ToolBar_Operate = new ToolBar_Operate(m_WorkView, m_cCanvasEngine);
            m_ToolBar_Project = new ToolBar_Project(m_cProjectStatus);

            // 编译前检查与在线操作
            m_cSafComplier = cProduct.New_ICheckBeforeComplie();
            m_cSafComplier.SetParam(m_cModuleCollection, cProduct, m_cOutputConsole);
            m_cOnlineOperation = new COnlineOperation(m_cModuleCollection, cProduct);

            // 事件
            m_cCanvasEngine.EventAfter_CanvasOperated += CanvasEngine_EventAfter_CanvasOperated;
            m_ToolBar_Project.EventAfter_BtnBuildClick += ToolBar_Project_EventAfter_BtnBuildClick;
            m_ToolBar_Project.EventAfter_BtnStartSimulateClick += ToolBar_Project_EventAfter_BtnStartSimulateClick;
            m_ToolBar_Project.EventAfter_BtnStartMonitorClick += ToolBar_Project_EventAfter_BtnStartMonitorClick;
            m_ToolBar_Operate.EventAfter_BtnUndoClick += ToolBar_Operate_EventAfter_BtnUndoClick;
            m_ToolBar_Operate.EventAfter_BtnRedoClick += ToolBar_Operate_EventAfter_BtnRedoClick;
            // The zoom and reset lambdas ignore the sender argument and act directly on the work
            // view.
            m_ToolBar_Operate.EventAfter_BtnZoomInClick += obj => m_WorkView.ZoomIn();
            m_ToolBar_Operate.EventAfter_BtnZoomOutClick += obj => m_WorkView.ZoomOut();
            m_ToolBar_Operate.EventAfter_BtnViewResetClick += obj => m_WorkView.ViewDefault();
            m_Window_OutputConsle.EventAfter_DoubleClick += OutputConsle_EventAfter_DoubleClick;
            m_BaseInforView.EventHandler_AfterOpt += M_BaseInforView_EventHandler_AfterOpt;

            // Must stay last: the setter touches the project toolbar, canvas engine, work view,
            // basic information view and main area, which must all exist by this point.
            m_eStatus = Enum_ModeStatus.eEdit;
        }

        #endregion

        private void CanvasEngine_EventAfter_CanvasOperated(object obj)
        {
            RaiseContentChanged();
        }

        /// <summary>
        /// Acts as a toggle. While simulating it only closes the bar; the mode is reset in
        /// DebugBarWindow_Event_OnEndSimulator, not here.
        /// </summary>
        private void ToolBar_Project_EventAfter_BtnStartSimulateClick(object obj)
        {
            if (m_eStatus == Enum_ModeStatus.eSimulate)
                debugBarWindow?.Close();
            else
                StartSimulate();
        }

        /// <summary>
        /// Acts as a toggle between OnlineEnter and OnlineExit based on the current mode.
        /// </summary>
        private void ToolBar_Project_EventAfter_BtnStartMonitorClick(object obj)
        {
            if (m_eStatus == Enum_ModeStatus.eMonitor)
                OnlineExit();
            else
                OnlineEnter();
        }

        #endregion
        #region 在线操作接口
        /// <summary>
        /// The delegates are attached before the monitor bar is shown, so download, upload and
        /// abort already point at this project.
        /// </summary>
        public void OnlineEnter()
        {
            SetMonitorControl();
            m_cProjectStatus.m_ProjectSituation = EnProject.Monitor;
            m_eStatus = Enum_ModeStatus.eMonitor;
            m_cOnlineOperation.ShowMonitorBar();
        }
        #region 菜单栏窗口更新 仿真按钮链接菜单栏按钮
        public void SetMonitorControl()
        {
            // 在线工具栏的下载、上传与监视取用本工程的配置
            m_cOnlineOperation.Function_BeforeDownload = BuildProject;
            m_cOnlineOperation.Function_GetData = GetDataUartConfig;
            // The result code and the message from SetDataUartConfig are discarded here.
            m_cOnlineOperation.Function_SetData = cData =>
            {
                string strRes = null;
                SetDataUartConfig(cData, ref strRes);
            };
            // An upload replaces the editor content, so it is reported as a change. This step
            // always reports success.
            m_cOnlineOperation.Function_AfterUpload = () =>
            {
                RaiseContentChanged();
                return true;
            };
            // The mode check means an abort that arrives after the project has already left
            // monitor mode does nothing.
            m_cOnlineOperation.Event_OblineAbort = (sender, e) =>
            {
                if (m_eStatus == Enum_ModeStatus.eMonitor)
                    OnlineExit();
            };
        }
        #endregion

        #region 退出在线
        /// <summary>
        /// Moves the project to edit mode and unlocks the views. It then unchecks the monitor
        /// button, which the m_eStatus setter does not do, and hides the bar.
        /// </summary>
        public void OnlineExit()
        {
            m_cProjectStatus.m_ProjectSituation = EnProject.Edit;
            m_eStatus = Enum_ModeStatus.eEdit;
            m_ToolBar_Project.SetBtnMonitorChecked(false);
            m_cOnlineOperation.HideMonitorBar();
        }
        #endregion

        #endregion
        #endregion

        #region 模拟器

        #region 开始模拟，打开仿真工具栏
        /// <summary>
        /// On refusal, the simulate button that was just pressed is unchecked so the toolbar
        /// matches the unchanged mode.
        /// </summary>
        public void StartSimulate()
        {
            // 通过编译前检查才仿真
            if (m_eStatus != Enum_ModeStatus.eEdit || !m_cSafComplier.StartCheck())
            {
                m_ToolBar_Project.SetBtnSimulateChecked(false);
                return;
            }
            // A fresh simulator is built over the current module collection each time, so it
            // reflects the latest edits.
            m_CSimulator = new CSimulator(m_cModuleCollection);
            m_cProjectStatus.m_ProjectSituation = EnProject.Simulate;
            m_eStatus = Enum_ModeStatus.eSimulate;
            m_CSimulator.Start();
            debugBarWindow = new SimulatorBar { Owner = System.Windows.Window.GetWindow(m_MainArea) };
            debugBarWindow.Event_OnEndSimulator += DebugBarWindow_Event_OnEndSimulator;
            debugBarWindow.Show();
        }
        #endregion
        #region 退出模拟
        /// <summary>
        /// The reference is cleared first, so a later debugBarWindow?.Close() in CloseProject or
        /// the toggle does nothing.
        /// </summary>
        private void DebugBarWindow_Event_OnEndSimulator()
        {
            debugBarWindow = null;
            m_CSimulator.Stop();
            m_cProjectStatus.m_ProjectSituation = EnProject.Edit;
            m_eStatus = Enum_ModeStatus.eEdit;
            m_ToolBar_Project.SetBtnSimulateChecked(false);
        }
        #endregion
        #endregion

        #region ---------事件处理------
        #region ToolBar_Project

        #region 编译
        private void ToolBar_Project_EventAfter_BtnBuildClick(object obj)
        {
            // 仿真、在线时不编译；那时按下的仿真、在线按钮回到当前的状态
            string strRes = null;
            if (!IfAllowed_InEdit(ref strRes))
            {
                // Each button is re-checked only if the project is currently in that mode. The
                // refusal text then goes to the console.
                m_ToolBar_Project.SetBtnSimulateChecked(m_eStatus == Enum_ModeStatus.eSimulate);
                m_ToolBar_Project.SetBtnMonitorChecked(m_eStatus == Enum_ModeStatus.eMonitor);
                m_cOutputConsole.AddConsoleInfo(strRes);
                return;
            }
            BuildProject();
        }
        #endregion
        #endregion
        #region ToolBar_Operate

        #region 重做 Redo
        private void ToolBar_Operate_EventAfter_BtnRedoClick(object obj)
        {
            m_cCanvasEngine.Redo();
        }


        #endregion

        #region 撤销操作 Undo
        private void ToolBar_Operate_EventAfter_BtnUndoClick(object obj)
        {
            m_cCanvasEngine.Undo();
        }
        #endregion

        #endregion
        #region 输出窗口的事件处理
        /// <summary>
        /// These three accessors hand the host the controls built in the constructor.
        /// </summary>
        public UserControl GetItem_ToolBarOperate()
        {
            return m_ToolBar_Operate;
        }
        public UserControl GetItem_ToolBarProject()
        {
            return m_ToolBar_Project;
        }
        public UserControl GetItem_MainArea()
        {
            return m_MainArea;
        }

        public UserControl GetItem_ToolBarProjectfile()
        {
            return null;
        }


        /// <summary>
        /// Open, save, save-as and close all apply the same edit-mode rule through
        /// IfAllowed_InEdit.
        /// </summary>
        public bool IfAllowed_OpenFile(ref string strRes)
        {
            return IfAllowed_InEdit(ref strRes);
        }
        public bool IfAllowed_SaveFile(ref string strRes)
        {
            return IfAllowed_InEdit(ref strRes);
        }
        public bool IfAllowed_SaveAsFile(ref string strRes)
        {
            return IfAllowed_InEdit(ref strRes);
        }
        public bool IfAllowed_CloseFile(ref string strRes)
        {
            return IfAllowed_InEdit(ref strRes);
        }

        /// <summary>
        /// 文件操作只在编辑状态下进行；仿真或在线时说明原因
        /// </summary>
        private bool IfAllowed_InEdit(ref string strRes)
        {
            if (m_eStatus == Enum_ModeStatus.eEdit)
                return true;
            // When the call is allowed, strRes is left untouched. In eSimulate the message asks to
            // stop simulating; any other non-edit mode, which here means eMonitor, asks to go
            // offline.
            strRes = m_eStatus == Enum_ModeStatus.eSimulate ? "Please stop the simulation first." : "Please go offline (stop monitoring) first.";
            return false;
        }

        /// <summary>
        /// A null module is ignored. Otherwise the work view is centred on the module the console
        /// line refers to.
        /// </summary>
        private void OutputConsle_EventAfter_DoubleClick(object sender, CModuleBase cMod)
        {
            if (cMod != null)
                m_WorkView.SetCenterByConsole(cMod);
        }
        #endregion
        #region 内部方法
        #region 编译
        /// <summary>
        /// 编译前检查（问题列在输出框），通过后编译并报告结果
        /// </summary>
        public bool BuildProject()
        {
            // On a failed check nothing is compiled, and no success line is written.
            if (!m_cSafComplier.StartCheck())
                return false;
            // Compiles a fresh configuration. If its data stream is not a CStructCover, the
            // message is just "Build succeeded". Example: 12 function blocks, 3 sensors and CRC
            // 6699 give "Build succeeded: 12 function blocks, 3 sensors, CRC 0x1A2B" ("X4" pads to
            // at least four uppercase hex digits).
            CCommData_Config_8901.CStructCover cStructCover = GetDataUartConfig().GetDataStream() as CCommData_Config_8901.CStructCover;
            m_cOutputConsole.AddConsoleInfo("Build succeeded" + (cStructCover == null ? "" : ": " + cStructCover.headFBs.total + " function blocks, "
                + cStructCover.headSensors.total + " sensors, CRC 0x" + cStructCover.Get78CRC().ToString("X4")));
            return true;
        }
        #endregion



        #endregion

        #region 工程设置



        public bool CheckPasswordSetting()
        {
            return true;
        }


        #endregion


        #region 设备配置

        /// <summary>
        /// 获取工程配置 数据
        /// </summary>
        public CommUart.ICommData_Config GetDataUartConfig()
        {
            // Uses a new compiler per call over the current collection. Both BuildProject and the
            // online GetData delegate read the configuration through this method.
            return m_cProduct.New_IComplier().ComplieToUart(m_cModuleCollection, m_cProduct);
        }


        /// <summary>
        /// 对话框传回的 数据 更新
        /// </summary>
        /// <param name="cData"></param>
        public int SetDataUartConfig(CommUart.ICommData_Config cData, ref string strRes)
        {
            // 从设备上传的配置反编译到编辑区
            int iRes = m_cProduct.New_IComplier().DeComplieFromUart(cData, ref m_cModuleCollection);
            m_cProduct.New_IComplier().DeComplieFromUart(cData, m_cProduct);
            m_cCanvasEngine.RefreshAllLine();
            m_cCanvasEngine.UndoRedoReset();
            return iRes;
        }
        #endregion


        #region 外部接口


        /// <summary>
        /// 产生一个字符串
        /// 从而获得当前工程的内容
        /// </summary>
        /// <returns></returns>
        public string TransToString()
        {
            // The JSON text is returned through the out parameter.
            new CModuleJson().RecordExportDataToJson(m_cModuleCollection, m_cProduct, out string strJson);
            return strJson;
        }


        /// <summary>
        /// 批量打开工程文件
        /// 从string到内容，用于读取工程文件
        /// </summary>
        /// <param name="strContent">工程内容</param>
        /// <returns></returns>
        public bool OpenProjectWithContent(string strContent)
        {
            // The ref arguments are these locals, so the fields keep their current references
            // whatever the import assigns to the locals.
            CModCollection cModCollection = m_cModuleCollection;
            CProductBase cProduct = m_cProduct;
            // Any nonzero result is treated as failure. The canvas is then left without a refresh
            // and its undo history is kept.
            if (new CModuleJson().RecordImportDataFromJson(strContent, ref cModCollection, ref cProduct) != 0)
                return false;
            m_cCanvasEngine.RefreshAllLine();
            m_cCanvasEngine.UndoRedoReset();
            return true;
        }
        #endregion

        #endregion

        #region 其他
        #region 关闭工程
        /// <summary>
        /// Leaves monitor or simulation mode before closing the canvas, so those modes are not left
        /// running on a closed canvas.
        /// </summary>
        public void CloseProject()
        {
            if (m_eStatus == Enum_ModeStatus.eMonitor)
                OnlineExit();
            if (m_eStatus == Enum_ModeStatus.eSimulate)
                debugBarWindow?.Close();
            m_cCanvasEngine.CanvasClose();
        }
        #endregion

        #region 工程基本信息发生变化
        /// <summary>
        /// Changes in the basic information view are reported like canvas edits.
        /// </summary>
        private void M_BaseInforView_EventHandler_AfterOpt()
        {
            RaiseContentChanged();
        }
        #endregion

        #endregion
    }
}
