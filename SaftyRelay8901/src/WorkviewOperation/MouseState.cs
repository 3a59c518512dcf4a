/*
 * Small enums for the work view's mouse state, drag direction and canvas kind, plus a static
 * holder through which other code reaches the main WorkView.
 */
namespace SaftyRelay8901.WorkviewOperation
{
    /// <summary>
    /// 工作面板上的鼠标状态
    /// </summary>
    public enum MouseState
    {
        Normal,
        DragConnector_MouseMove_OverTransGround,
        DragLinkerPin_MouseMove_OverTransGround,
        DragModuleAttributeArea_MouseMove_OverTransGround,
        DragModule_MouseMove_Over_TransGround,
        OnMouseLeftBtnDown_MouseMove_Over_Toolbox,
    }

    /// <summary>
    /// 拖动方向
    /// </summary>
    public enum Direct
    {
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// 画布类型：主画布，或子画布
    /// </summary>
    public enum CanvasType
    {
        MAIN,
        SUB,
    }

    /// <summary>
    /// 主工作画布（由 WorkView 构造时登记）
    /// </summary>
    public static class CMainWorkView
    {
        /// <summary>
        /// Null until a WorkView registers itself here.
        /// </summary>
        public static SaftyRelay8901.View.WorkView m_MainControl;
    }
}
