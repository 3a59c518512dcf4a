/*
 * Turns left-button mouse events on the work canvas into editing actions through a state field. A
 * press hit-tests the canvas and starts line drawing on a pin, a click-and-drag on a module, or
 * rubber-band selection on empty space. Moves and releases update CurrentPoint and advance the
 * state, and Handler performs the work for whatever state is current, often switching to the next
 * one. The handler relies on cFbOperation.m_WorkView being set, since hit testing and the
 * selection rectangle use its canvases. It shares the drag group with CFbOperation and the pending
 * connection with CLineOperation.
 */
using SaftyRelay8901.Database;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Interop;
namespace SaftyRelay8901.WorkviewOperation
{
    using Clipboard = System.Windows.Clipboard;
    using Panel = System.Windows.Controls.Panel;
    using Point = System.Windows.Point;


    // 状态机
    public enum StateMachine
    { 
        // 处于默认
        Idle = -1,

        // 拖动功能模块
        // ----------------点击中---------------- //
        ItemDragging,
        /// <summary>
        /// Idle is −1, so ItemDragging is 0 and the later members follow in declaration order;
        /// inserting a member renumbers everything after it.
        /// </summary>
        ItemDragComfirming,         // 拖动完成确认

        // 放线
        LineDrawing,

        // ----------------释放---------------- //
        ItemCicked_OR_UnClicked,    // 确定点击模块
        

        // 复制  
        ItemCopied,

        // 未选择任何模块(进入鼠标选择状态)
        SelectDragging,
        /// <summary>
        /// Reached from SelectDragging on release; Handler then selects and returns to Idle.
        /// </summary>
        SelectDragConfirming,       // 完成区域选择

        // ----------------释放---------------- //
        AnyItemSelected,            // 选择了模块后
        PostItemDrag,               // 模块移动完毕
        PostItemSelect,             // 选中模块后

        // 放新的模块
        CreateNewItem,
        CreateNewItemComfirming,

        // ----------------释放---------------- //
        SelfCheck,
        SelfChecking,
        SelfChecked,


        // 修改了放线的file
        DocumentEdited,
        DocumentNoSave,
        DocumentSaving,
        DocumentSaied,

        // ----------------释放---------------- //

        // 保存逻辑
        DocumentCreat,              // 逻辑确认的时候
        DocumentPutIn,
        AutoSave,
        Saving,

        // ----------------释放---------------- //

        // compile
        DocumentCompiledAfterSave,                  // 编译完成后
        ConfigurationRefreshed,                     // sensor重新链接好端口后

        // 点击Editor
        // 判断是否已有Configuration 如有询问是否加入

        ConfigurationAdded,
        ConfigurationAdding,
        ConfigurationOpening_Load,                      // 刷新Viewer端口
        ConfigurationOpening_New,
        DocumentReady_Load,                           // 已完成Viewer端口修改
        DocumentReady_New,
        ConfigurationClicked,

        // 关闭editor
        ConfigurationClosed,
        DocumentCloseed,


        // 打开Editor 默认逻辑程序文件:默认布局+一个功能模块
        // 修改Editor 的项目属性



        // ----------------释放---------------- //

        // 打开逻辑程序文件
        LogicFilePreparing,
        LogicFileOpening,

        // 刷线
        RefreshAll,
    }


    /// <summary>
    /// MouseMove等一切元素的根本操作函数
    /// 
    /// 1.最重要的操作：点击改变状态
    /// 2.由状态机安全地执行各种操作
    /// 矩形栏第三个和第四个
    /// </summary>
    class CRootHandler
    {
        private CLineOperation cLineOpration = null;
        private CFbOperation cFbOperation = null;
        private CModCollection m_cModuleCollection = null;

        private Rectangle m_RectangleSuggest = null;
        /// <summary>
        /// Shown on CenterView_Buttom_Fw during rubber-band selection and removed once the
        /// selection is applied.
        /// </summary>
        private Rectangle m_RectangleSelect = null;

        /// <summary>
        /// Handler only acts on Idle, module click, drag, drag confirm, line drawing, rubber-band
        /// drag and rubber-band confirm; any other state does nothing there.
        /// </summary>
        private StateMachine _state = StateMachine.Idle;
        private ItemsControl control = null;

        #region 临时记录需要的参数
        /// <summary>
        /// The module under the press, read when the click is resolved.
        /// </summary>
        private CModuleBase fB = null;     // 临时记录被选中的模块
        /// <summary>
        /// Also compared with the current point to tell a click from a real drag.
        /// </summary>
        private Point StartPoint = new Point(0, 0);    // 临时记录拖放的起点
        private Point CurrentPoint = new Point(0, 0);  // 临时记录拖放的当前点
        /// <summary>
        /// fB's top-left when the drag began.
        /// </summary>
        public Point fromPoint = new Point(0, 0);      // 传感器移动的起始点
        private Point mousePositionOnModule = new Point();  // 记录鼠标在模块的位置

        private StateMachine leaveWindowLastState = new StateMachine();//临时记录要离开worklist前的状态 

        private StateMachine state
        {
            get
            {
                return _state;
            }

            set
            {
                _state = value;
            }
        }

        #endregion

        // 构造函数
        public CRootHandler(ItemsControl m_control,
                            Rectangle rectangleSuggest,
                            Rectangle rectangleSelect,
                            CLineOperation cLine,
                            CFbOperation cFb,
                            CModCollection cMCollect)
        {
            this.control = m_control;

            this.cLineOpration = cLine;
            this.cFbOperation = cFb;
            this.m_cModuleCollection = cMCollect;
            this.m_RectangleSuggest = rectangleSuggest;
            this.m_RectangleSelect = rectangleSelect;
        }
       
        #region 貌似根本不使用
        /// <summary>
        /// 连接传感器和端口
        /// </summary>
        /// <param name="cSensor"></param>
        private void ConnnectSensorWithInputPort(CModuleBase cSensor)
        {
            
        }
        #endregion 

        /// <summary>
        /// 新建功能块
        /// </summary>
        /// <param name="cMod"></param>
        private void CreateNewItemComfirm(CModuleBase cMod, Point pt)
        {

        }

        /// <summary>
        /// 拖动传感器工作
        /// </summary>
        /// <param name="cSensor"></param>
        public void RebuildSensorConnection(CModuleBase_Sensor cSensor)
        {

        }

        /// <summary>
        /// 拖动操作模块的确定
        /// </summary>
        /// <param name="cMod"></param>
        /// <param name="pt"></param>
        private void ItemDragComfirm(CModuleBase cMod, Point pt)
        {
            // A release exactly at the press point counts as a click, with no validation and no
            // move event.
            if (pt != StartPoint)
                cFbOperation.OnMultiDrag_Confirm(pt);
        }

        /// <summary>
        /// 用于矩形选择功能块时
        /// </summary>
        /// <param name="point"></param>
        private void SelectRectControl(Point point)
        {
            // The rectangle is updated first because SelectModuleByRect reads its canvas position
            // and size; it is removed from the layer only afterwards.
            UpdateDragSeleRect(StartPoint, point);
            cFbOperation.SelectModuleByRect(m_RectangleSelect);
            cFbOperation.m_WorkView.CenterView_Buttom_Fw.Children.Remove(m_RectangleSelect);
        }

        /// <summary>
        /// 鼠标左键点击模块攻击
        /// </summary>
        /// <param name="point"></param>
        private void VisualRectControl(Point point)
        {
           
        }

        // 选中的模块可拖动，连线不能
        private bool IsAllowDrag(CModuleBase cModuleBase)
        {
            // Lines can be selected but are never moved directly.
            return cModuleBase.IsSelected && !(cModuleBase is CModuleLine);
        }

        /// <summary>
        /// 用于(模块拖动时)多选拖动操作
        /// </summary>
        /// <param name="pt"></param>
        private void UpdateDragSeleRect(Point pt1, Point pt2)
        {
            // Min and Abs handle any drag direction. Start (200,150) and current (120,180) give
            // left 120, top 150, 80 × 30.
            Canvas.SetLeft(m_RectangleSelect, Math.Min(pt1.X, pt2.X));
            Canvas.SetTop(m_RectangleSelect, Math.Min(pt1.Y, pt2.Y));
            m_RectangleSelect.Width = Math.Abs(pt2.X - pt1.X);
            m_RectangleSelect.Height = Math.Abs(pt2.Y - pt1.Y);
            // Added once; the Parent check stops a second add on later moves.
            if (m_RectangleSelect.Parent == null)
                cFbOperation.m_WorkView.CenterView_Buttom_Fw.Children.Add(m_RectangleSelect);
        }

        /// <summary>
        /// 画布上 pt 处的模块与管脚（管脚圆点的 DataContext 为管脚）
        /// </summary>
        private void HitTest(Point pt, out CModuleBase cMod, out CModuleBase.CSubPin cSubPin)
        {
            cMod = null;
            cSubPin = null;
            Canvas canvas = cFbOperation.m_WorkView.Canvas;
            HitTestResult result = VisualTreeHelper.HitTest(canvas, pt);
            // Walks up from the hit visual to the canvas. The first Ellipse whose DataContext is a
            // CSubPin gives the pin, and the first CModuleBase ends the walk; a miss leaves both
            // null.
            for (DependencyObject node = result?.VisualHit; node != null && node != canvas; node = VisualTreeHelper.GetParent(node))
            {
                if (cSubPin == null && node is Ellipse ellipse)
                    cSubPin = ellipse.DataContext as CModuleBase.CSubPin;
                if (node is CModuleBase cModHit)
                {
                    cMod = cModHit;
                    return;
                }
            }
        }

        #region 鼠标操作
        /// <summary>
        /// 左键按下：在管脚上开始拉线，在模块上选中并准备拖动，在空白处开始框选
        /// </summary>
        public void OnMouseLeftButtonDown(Point pt)
        {
            StartPoint = CurrentPoint = pt;
            HitTest(pt, out CModuleBase cMod, out CModuleBase.CSubPin cSubPin);
            // The pin is tested first because pins sit inside modules, so both are usually found.
            if (cSubPin != null)
            {
                cLineOpration.SetStartPin(cSubPin);
                state = StateMachine.LineDrawing;
            }
            else if (cMod != null)
            {
                fB = cMod;
                state = StateMachine.ItemCicked_OR_UnClicked;
            }
            else
            {
                // Holding Ctrl keeps the current selection, so the rectangle adds to it.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
                    cFbOperation.ClearAllSelected();
                state = StateMachine.SelectDragging;
            }
            // Runs the new state at once; a module click becomes ItemDragging within this same
            // call.
            Handler();
        }

        public void OnMouseMove(Point pt)
        {
            CurrentPoint = pt;
            // 松开左键的消息没有收到（如双击打开了对话框）：当作在此松开
            if (state != StateMachine.Idle && Mouse.LeftButton != MouseButtonState.Pressed)
            {
                // Returns so Handler isn't run a second time, since OnMouseLeftButtonUp already
                // calls it.
                OnMouseLeftButtonUp(pt);
                return;
            }
            Handler();
        }

        public void OnMouseLeftButtonUp(Point pt)
        {
            CurrentPoint = pt;
            // Only these three states have a release transition; any other state just runs
            // Handler.
            switch (state)
            {
                case StateMachine.ItemDragging:
                    state = StateMachine.ItemDragComfirming;
                    break;
                case StateMachine.SelectDragging:
                    state = StateMachine.SelectDragConfirming;
                    break;
                case StateMachine.LineDrawing:
                    // Line drawing is finished here and skips Handler.
                    LineConnectComfirm(pt);
                    return;
            }
            Handler();
        }

        /// <summary>
        /// 拉线松开：在管脚上按规则连接，在模块上接到它第一个可接的管脚
        /// </summary>
        private void LineConnectComfirm(Point pt)
        {
            // The temporary line is not hit-testable, so this finds what lies under the pointer.
            HitTest(pt, out CModuleBase cMod, out CModuleBase.CSubPin cSubPin);
            if (cSubPin != null)
            {
                // The connection rules sit in SetEndPin; a rejected pin creates no line.
                if (cLineOpration.SetEndPin(cSubPin))
                    cLineOpration.CreateNewLine();
            }
            else if (cMod != null)
                cLineOpration.LineConnecting(cMod);
            // Always clears the temporary line and the highlights, whether or not a line was made.
            cLineOpration.Line_Delete();
            state = StateMachine.Idle;
        }
        #endregion

        #region 状态机执行
        /// <summary>
        /// 自动进行处理任务
        /// </summary>
        public void Handler()
        {
            switch (state)
            {
                #region Idle
                case StateMachine.Idle:
                break;
                #endregion

                #region 点击模块：Ctrl 切换选中，否则单选（已选中的保持，以便一起拖动）
                case StateMachine.ItemCicked_OR_UnClicked:
                    // Ctrl toggles the module. Without Ctrl, an unselected module becomes the only
                    // selection, while an already selected one keeps the group so it can be
                    // dragged with it.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                        fB.IsSelected = !fB.IsSelected;
                    else if (!fB.IsSelected)
                    {
                        cFbOperation.ClearAllSelected();
                        fB.IsSelected = true;
                    }
                    // A module just deselected with Ctrl, or a line, isn't dragged.
                    if (!IsAllowDrag(fB))
                    {
                        state = StateMachine.Idle;
                        break;
                    }
                    // The group is rebuilt from every selected draggable module. SaveModuleLastPt
                    // keeps each one's position for rollback and for the move event.
                    cFbOperation.m_cMultiSelectList.Clear();
                    foreach (CModuleBase cMod in m_cModuleCollection.GetModuleAllSelected().Where(IsAllowDrag))
                    {
                        cMod.SaveModuleLastPt();
                        cFbOperation.m_cMultiSelectList.Add(cMod);
                    }
                    // Called after the group is filled, because it reads the bounds from
                    // RefreshPosition.
                    cFbOperation.SavePointMultiDrag(StartPoint);
                    fromPoint = new Point(fB.Left, fB.Top);
                    state = StateMachine.ItemDragging;
                    break;
                #endregion

                #region 拖动
                case StateMachine.ItemDragging:
                    // Nothing moves until the pointer leaves the press point.
                    if (CurrentPoint != StartPoint)
                        cFbOperation.OnMultiDrag(CurrentPoint);
                    break;
                case StateMachine.ItemDragComfirming:
                    // Confirms the drag, then returns to Idle.
                    ItemDragComfirm(fB, CurrentPoint);
                    state = StateMachine.Idle;
                    break;
                #endregion

                #region 拉线
                case StateMachine.LineDrawing:
                    cLineOpration.LineMoving(CurrentPoint);
                    break;
                #endregion

                #region 框选
                case StateMachine.SelectDragging:
                    UpdateDragSeleRect(StartPoint, CurrentPoint);
                    break;
                case StateMachine.SelectDragConfirming:
                    // Applies the selection from the release point, then returns to Idle.
                    SelectRectControl(CurrentPoint);
                    state = StateMachine.Idle;
                    break;
                #endregion
            }
        }
        #endregion

        private void CRootHandler_EventAfter_UndoRedoCompleted(CModuleBase cMod)
        {
            // 如果有组件被删除, 清空"多选"的项
            cFbOperation.m_cMultiSelectList.Clear();
        }
    }
}
