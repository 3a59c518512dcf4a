using SaftyRelay8901.Complier;
using SaftyRelay8901.CommUart;
using SaftyRelay8901.CommUart.Monitor;
using SaftyRelay8901.Database;
using SaftyRelay8901.OutputConsole;
using SaftyRelay8901.Product;
using SaftyRelay8901.Simulator;
using SaftyRelay8901.View;
using SaftyRelay8901.WorkviewOperation;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SaftyRelay8901.Projects
{
    public partial class CProject : SafConfigExInterface.InterfaceProject.IProject
    {
        public enum Enum_ModeStatus
        {
            eEdit,
            eSimulate,
            eMonitor,
        }

        #region ----------变量定义---------
        #region 工程类型
        public CModCollection m_cModuleCollection;
        #endregion
        #region 产品类
        CProductBase m_cProduct;
        #endregion

        #region simulate
        ICheckBeforeComplie m_cSafComplier;
        public CMonitor m_cMonitor;
        #endregion

        #region 工程内容变更事件
        public event EventHandler<LocalTool.BaseINotify.BaseEventArgs> OnProjectContentChanged;
        #endregion

        #endregion
        #region -------对象定义--------
        #region 模拟器
        public SaftyRelay8901.Simulator.CSimulator m_CSimulator;
        #endregion

        #region 工程区域
        public WorkView m_WorkView;
        public ModulesListView m_ModulesListView;
        public BasicInforControl m_BaseInforView;
        #endregion

        #region 输出窗口
        public SaftyRelay8901.OutputConsole.OutputConsoleWindow m_Window_OutputConsle;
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
        public Enum_ModeStatus m_eStatus
        {
            set
            {

                main_Master.Instance.m_UControl_StatusBar.SetStatusProjectMode((int)value);
                ToolBar_Project toolbarProject = (ToolBar_Project)GetItem_ToolBarProject();
                if (value == Enum_ModeStatus.eEdit)
                {
                    MaskControlEdit();

                }
                else if (value == Enum_ModeStatus.eMonitor)
                {
                    toolbarProject.SetBtnMonitorChecked(true);
                    MaskControlLocking();
                }
                else if (value == Enum_ModeStatus.eSimulate)
                {
                    toolbarProject.SetBtnSimulateChecked(true);
                    MaskControlUnable();
                }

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
        SimulatorBar debugBarWindow;
        #endregion

        #endregion

        #region ----------函数定义-------

        public void MaskControl(Enum_ModeStatus status = Enum_ModeStatus.eEdit)
        {
        }



        #region 构造与初始化
        #region 创建new一个工程


        #endregion


        #region 构造函数

        public CProject(CProductBase cProduct)
        {

        }

        #endregion

        private void CanvasEngine_EventAfter_CanvasOperated()
        {
        }

        private void ToolBar_Project_EventAfter_BtnStartSimulateClick()
        {
        }

        private void ToolBar_Project_EventAfter_BtnStartMonitorClick()
        {

        }

        #endregion
        #region 在线操作接口
        public void OnlineEnter()
        {
        }
        #region 菜单栏窗口更新 仿真按钮链接菜单栏按钮
        public void SetMonitorControl()
        {
        }
        #endregion

        #region 退出在线
        public void OnlineExit()
        {
        }
        #endregion

        #endregion
        #endregion

        #region 模拟器

        #region 开始模拟，打开仿真工具栏
        public void StartSimulate()
        {
        }
        #endregion
        #region 退出模拟
        private void DebugBarWindow_Event_OnEndSimulator()
        {
        }
        #endregion
        #endregion

        #region ---------事件处理------
        #region ToolBar_Project

        #region 编译
        private void ToolBar_Project_EventAfter_BtnBuildClick()
        {
        }
        #endregion
        #endregion
        #region ToolBar_Operate

        #region 重做 Redo
        private void ToolBar_Operate_EventAfter_BtnRedoClick()
        {
        }


        #endregion

        #region 撤销操作 Undo
        private void ToolBar_Operate_EventAfter_BtnUndoClick()
        {
        }
        #endregion

        #endregion
        #region 输出窗口的事件处理
        public UserControl GetItem_ToolBarOperate()
        {
            return null;
        }
        public UserControl GetItem_ToolBarProject()
        {
            return null;
        }
        public UserControl GetItem_MainArea()
        {
            return null;
        }

        public UserControl GetItem_ToolBarProjectfile()
        {
            return null;
        }


        public bool IfAllowed_OpenFile(ref string strRes)
        {
            return true;
        }
        public bool IfAllowed_SaveFile(ref string strRes)
        {
            return true;
        }
        public bool IfAllowed_SaveAsFile(ref string strRes)
        {
            return true;
        }
        public bool IfAllowed_CloseFile(ref string strRes)
        {
            return true;
        }

        private void OutputConsle_EventAfter_DoubleClick(int index)
        {
        }
        #endregion
        #region 内部方法
        #region 编译
        public bool BuildProject()
        {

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
            return null;
        }


        /// <summary>
        /// 对话框传回的 数据 更新
        /// </summary>
        /// <param name="cData"></param>
        public int SetDataUartConfig(CommUart.ICommData_Config cData, ref string strRes)
        {

            return 0;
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
            return null;
        }


        /// <summary>
        /// 批量打开工程文件
        /// 从string到内容，用于读取工程文件
        /// </summary>
        /// <param name="strContent">工程内容</param>
        /// <returns></returns>
        public bool OpenProjectWithContent(string strContent)
        {

            return true;
        }
        #endregion

        #endregion

        #region 其他
        #region 关闭工程
        public void CloseProject()
        {
        }
        #endregion

        #region 工程基本信息发生变化
        private void M_BaseInforView_EventHandler_AfterOpt()
        {
        }
        #endregion

        #endregion
    }
}
