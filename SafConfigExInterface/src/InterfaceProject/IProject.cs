using LocalTool.BaseINotify;
using System;
using System.Windows.Controls;

namespace SafConfigExInterface.InterfaceProject
{
    /// <summary>
    /// 通用工程中内容 功能实现 接口
    /// 
    /// 工程在构建时 直接读取此 工程内容
    /// 
    /// 工程文件时，如果产品有需求，可以提供转换工具
    /// 
    /// </summary>
    public interface IProject
    {
        string TransToString();

        /// <summary>
        /// 读取 工程中的内容
        /// 将内容直接写入
        /// </summary>
        bool OpenProjectWithContent(string strContent);
        void CloseProject();//关闭窗体后执行的关闭
        event EventHandler<BaseEventArgs> OnProjectContentChanged;
        bool IfAllowed_OpenFile( ref string strRes);
        bool IfAllowed_SaveFile(ref string strRes);
        bool IfAllowed_SaveAsFile(ref string strRes);
        bool IfAllowed_CloseFile(ref string strRes);
        /// <summary>
        /// 操作
        /// 便携式 应为：连接设备
        /// QSM 为： 读写 操作
        /// </summary>
        /// <returns>【操作】</returns>
        UserControl GetItem_ToolBarOperate();


        /// <summary>
        /// 【配置】选项卡 便携式 应为：设备状态
        /// QSM 为： 工程文件选择
        /// </summary>
        UserControl GetItem_ToolBarProject();

        /// <summary>
        /// 配置过程中 嵌入的 窗口
        /// 便携式 应为：设备界面内容
        /// QSM 为：工程内容编辑 界面
        /// </summary>
        UserControl GetItem_MainArea();

        /// <summary>
        /// 工程文件 选项卡【新建、保存、修改、关闭】
        /// </summary>
        UserControl GetItem_ToolBarProjectfile();

    }
}
