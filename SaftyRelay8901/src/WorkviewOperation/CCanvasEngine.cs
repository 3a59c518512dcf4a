/*
 * Coordinates editing of the work canvas. It runs the drag-in of a new module from the toolbox,
 * forwards other mouse input to CRootHandler, and records undo snapshots. Each change notification
 * from the module collection, the line operation or CFbOperation raises EventAfter_CanvasOperated
 * and pushes the Clone() of the module and line lists onto the static m_cUndoRedoStack. Collection
 * changes raise the event only when bIsEnabled. Setup order matters: SetupParam supplies the
 * ItemsControl, and m_WorkView must be assigned before CanvasInit builds the operators and ports
 * and resets the history. fB holds the module being dragged between press and release.
 */
using LocalTool.BaseINotify;
using SaftyRelay8901.Database;
using SaftyRelay8901.Util;
using SaftyRelay8901.View;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SaftyRelay8901.WorkviewOperation
{
    /// <summary>
    /// 工作畫布引擎
    /// </summary>
    public partial class CCanvasEngine : BaseModel
    {
        #region 底層元件
        #region 畫布操作元件
        /// <summary>
        /// Static, so every engine and ToolBar_Operate use the same history, and CanvasClose clears
        /// it for all of them.
        /// </summary>
        public static SaftyRelay8901.UndoRedo.CUndoRedoStack m_cUndoRedoStack = new SaftyRelay8901.UndoRedo.CUndoRedoStack();
        #endregion

        #region 運作控制器
        /// <summary>
        /// While false, canvas clicks and moves, toolbox drags, Delete, undo and redo are ignored,
        /// but collection changes still push snapshots.
        /// </summary>
        public bool bIsEnabled = false;

        private double _zoomRate;
        /// <summary>
        /// 工作畫面縮放比率
        /// </summary>
        public double m_ZoomRate
        {
            get => _zoomRate;
            // The value is stored even when it is zero or negative. Scale transforms are applied
            // only for positive rates, replacing each module's and each line's LayoutTransform
            // with a uniform scale.
            set
            {
                _zoomRate = value;
                if (_zoomRate > 0)
                {
                    foreach (var item in m_cModuleCollection.m_listModule)
                    {
                        item.LayoutTransform = new ScaleTransform(_zoomRate, _zoomRate);
                    }

                    foreach (var item in m_cModuleCollection.GetModuleList_Line())
                    {
                        item.LayoutTransform = new ScaleTransform(_zoomRate, _zoomRate);
                    }
                }
            }
        }
        /// <summary>
        /// 畫布縮放比率
        /// </summary>
        public string ZoomRate
        {
            // Truncates to a whole percent: 1.256 gives "125 %" and 0.5 gives "50 %".
            get => (int)(_zoomRate * 100) + " %";
        }

        /// <summary>
        /// 原件列操作器
        /// 1>移動到Canvas可視區域
        /// 2>獲取選中原件列
        /// 3>移動原件列
        /// 4>刪除原件列
        /// </summary>
        private CRootHandler m_CRootHandler;
        #endregion

        #region 畫布元素
        /// <summary>
        /// 提示框 >>黃色
        /// </summary>
        public System.Windows.Shapes.Rectangle m_RectangleSuggest;
        /// <summary>
        /// 選取框 >>紅色
        /// </summary>
        public System.Windows.Shapes.Rectangle m_RectangleSelect;
        #endregion
        #endregion

        #region 功能模組
        /// <summary>
        /// 模組集合
        /// </summary>
        public CModCollection m_cModuleCollection;
        /// <summary>
        /// Sensor原件操作
        /// </summary>
        public CLineOperation cLineOpration;
        public CFbOperation cFbOperation;
        #endregion

        #region 畫布事件
        #region 物件
        public ItemsControl control;

        #endregion

        #region 事件
        public delegate void EventAfter_Handler(object obj);

        public event EventAfter_Handler EventAfter_CanvasOperated;
        #endregion

        #region 私有變量
        CModuleBase fB;
        #endregion

        #region 視圖
        public SaftyRelay8901.Product.CProductBase cProduct;
        public WorkView m_WorkView;
        public ModulesListView m_ModulesListView;
        public MainArea MainPage;
        #endregion
        #endregion

        #region 建構函數
        /// <summary>
        /// 畫布操作物件建構函種
        /// </summary>
        /// <param name="cModuleCollection"></param>
        public CCanvasEngine(CModCollection cModuleCollection)
        {
            // CanvasClose later removes only the undo/redo subscription, so the module-collection
            // handler stays attached.
            m_cModuleCollection = cModuleCollection;
            m_cModuleCollection.OnModuleContentChanged += CModuleCollection_OnModuleContentChanged;
            m_cUndoRedoStack.EventAfter_UndoRedo += M_cUndoRedoStack_EventAfter_UndoRedo;
        }

        /// <summary>
        /// After the stack restores a snapshot, lines are rebuilt against the restored modules.
        /// This uses cLineOpration, so CanvasInit must have run first.
        /// </summary>
        private void M_cUndoRedoStack_EventAfter_UndoRedo()
        {
            ///Undo Redo操作完，重新連線
            RefreshAllLine();
        }

        private void CModuleCollection_OnModuleContentChanged(object sender, EventArgs e)
        {
            // The notification is suppressed while disabled, but the snapshot is pushed
            // regardless.
            if (bIsEnabled)
                EventAfter_CanvasOperated?.Invoke(null);
            m_cUndoRedoStack.Push(m_cModuleCollection.m_listModule.Clone(), m_cModuleCollection.GetModuleList_Line().Clone());
        }

        public void SetupParam(ItemsControl view)
        {
            control = view;
        }
        #endregion

        #region 初始化物件
        /// <summary>
        /// 畫布操作初始化
        /// </summary>
        /// <param name="cProduct"></param>
        public void CanvasInit(SaftyRelay8901.Product.CProductBase cProduct)
        {
            #region 內部資料
            this.cProduct = cProduct;
            // cLineOpration and cFbOperation must exist before CRootHandler is built, because it
            // receives both.
            cLineOpration = new CLineOperation(m_cModuleCollection);
            cLineOpration.EventAfter_Connecting += CLineOpration_EventAfter_Connecting;
            #endregion

            #region Module
            cFbOperation = new CFbOperation(m_cModuleCollection);
            m_RectangleSuggest = new System.Windows.Shapes.Rectangle { Stroke = Brushes.Gold, StrokeDashArray = new DoubleCollection { 4, 4 } };
            m_RectangleSelect = new System.Windows.Shapes.Rectangle { Stroke = Brushes.Red, Fill = new SolidColorBrush(Color.FromArgb(0x20, 0xFF, 0x00, 0x00)), IsHitTestVisible = false };
            // control must already be set by SetupParam, otherwise CRootHandler receives null.
            m_CRootHandler = new CRootHandler(control, m_RectangleSuggest, m_RectangleSelect, cLineOpration, cFbOperation, m_cModuleCollection);
            cFbOperation.m_cUndoRedoStack = m_cUndoRedoStack;            //---!!!傳送產物件
            // m_WorkView must be assigned before this call; assigning it later does not reach
            // cFbOperation.
            cFbOperation.m_WorkView = m_WorkView;
            cFbOperation.m_cModuleCollection = m_cModuleCollection;
            cFbOperation.m_CRootHandler = m_CRootHandler;
            cFbOperation.cLineOpration = cLineOpration;
            cFbOperation.EventAfter_MoveModuleList += CFbOperation_EventAfter_MoveModuleList;
            cFbOperation.EventAfter_MoveModule += CFbOperation_EventAfter_MoveModule;
            cFbOperation.EventAfter_CreateNewModule += CFbOperation_EventAfter_CreateNewModule;
            cFbOperation.EventAfter_DeleteModuleList += CFbOperation_EventAfter_DeleteModuleList;
            cFbOperation.EventAfter_DeleteModule += CFbOperation_EventAfter_DeleteModule;
            #endregion

            // 产品的输入、输出端口；其后的状态是撤销的起点
            cFbOperation.Init(cProduct.m_listStrInputCHs ?? new List<string>(), cProduct.m_listStrOutputCHs ?? new List<string>(), cProduct.m_InputAndOutputSpacing);
            UndoRedoReset();
            // Ctrl+Z on the work view goes through the Undo command to Undo(), which still
            // respects bIsEnabled; no Redo key binding is added here.
            m_WorkView.InputBindings.Add(new KeyBinding(ApplicationCommands.Undo, Key.Z, ModifierKeys.Control));
            m_WorkView.CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, (sender, e) => Undo()));
        }

        #region 撤销 重做
        /// <summary>
        /// 清空撤销记录，以当前画布为起点
        /// </summary>
        public void UndoRedoReset()
        {
            // After Clear, the current canvas is pushed as the first entry of the history.
            m_cUndoRedoStack.Clear();
            m_cUndoRedoStack.Push(m_cModuleCollection.m_listModule.Clone(), m_cModuleCollection.GetModuleList_Line().Clone());
        }

        public void Undo()
        {
            // The event is raised only when the stack reports that it changed the collection.
            if (bIsEnabled && m_cUndoRedoStack.Undo(m_cModuleCollection))
                EventAfter_CanvasOperated?.Invoke(null);
        }

        public void Redo()
        {
            if (bIsEnabled && m_cUndoRedoStack.Redo(m_cModuleCollection))
                EventAfter_CanvasOperated?.Invoke(null);
        }

        /// <summary>
        /// 关闭工程：不再响应共用的撤销栈
        /// </summary>
        public void CanvasClose()
        {
            m_cUndoRedoStack.EventAfter_UndoRedo -= M_cUndoRedoStack_EventAfter_UndoRedo;
            // Clearing the shared stack also drops the history seen by any other user of it.
            m_cUndoRedoStack.Clear();
        }
        #endregion

        /// <summary>
        /// 當連線相關
        /// </summary>
        /// <param name="cLine"></param>
        private void CLineOpration_EventAfter_Connecting(CModuleBase cLine)
        {
            // Each operation handler below follows the same pattern: notify listeners, then push a
            // snapshot of the lists as they are when the event fires.
            EventAfter_CanvasOperated?.Invoke(null);
            m_cUndoRedoStack.Push(m_cModuleCollection.m_listModule.Clone(), m_cModuleCollection.GetModuleList_Line().Clone());
        }

        /// <summary>
        /// 當位置移移時相關
        /// </summary>
        /// <param name="listMods"></param>
        /// <param name="listPts"></param>
        private void CFbOperation_EventAfter_MoveModuleList(List<CModuleBase> listMods, List<Point> listPts)
        {
            EventAfter_CanvasOperated?.Invoke(null);
            m_cUndoRedoStack.Push(m_cModuleCollection.m_listModule.Clone(), m_cModuleCollection.GetModuleList_Line().Clone());
        }

        /// <summary>
        /// 當位置移移時相關
        /// </summary>
        /// <param name="fromPt"></param>
        /// <param name="cMod"></param>
        private void CFbOperation_EventAfter_MoveModule(Point fromPt, CModuleBase cMod)
        {
            EventAfter_CanvasOperated?.Invoke(null);
            m_cUndoRedoStack.Push(m_cModuleCollection.m_listModule.Clone(), m_cModuleCollection.GetModuleList_Line().Clone());
        }

        /// <summary>
        /// 當加入Module前相關
        /// </summary>
        /// <param name="cMod"></param>
        private void CFbOperation_EventAfter_CreateNewModule(CModuleBase cMod)
        {
            // The module is initialised and listeners are notified before it is added, so
            // EventAfter_CanvasOperated handlers do not yet find it in m_listModule. The snapshot
            // is pushed after the add and includes it.
            cMod.Init();
            EventAfter_CanvasOperated?.Invoke(null);
            m_cModuleCollection.m_listModule.Add(cMod);
            m_cUndoRedoStack.Push(m_cModuleCollection.m_listModule.Clone(), m_cModuleCollection.GetModuleList_Line().Clone());
        }

        /// <summary>
        /// 刪除Module前
        /// </summary>
        /// <param name="listMod"></param>
        private void CFbOperation_EventAfter_DeleteModuleList(List<CModuleBase> listMod)
        {
            EventAfter_CanvasOperated?.Invoke(null);
            m_cUndoRedoStack.Push(m_cModuleCollection.m_listModule.Clone(), m_cModuleCollection.GetModuleList_Line().Clone());
        }

        /// <summary>
        /// 刪除Module前
        /// </summary>
        /// <param name="cMod"></param>
        private void CFbOperation_EventAfter_DeleteModule(CModuleBase cMod)
        {
            EventAfter_CanvasOperated?.Invoke(null);
            m_cUndoRedoStack.Push(m_cModuleCollection.m_listModule.Clone(), m_cModuleCollection.GetModuleList_Line().Clone());
        }

        /// <summary>
        /// 重新初始化Line
        /// </summary>
        public void RefreshAllLine()
        {
            cLineOpration.RefreshAllLine();
        }

        /// <summary>
        /// 畫布新增連線埠
        /// </summary>
        public void CanvasAddPorts()
        {
            // 無人調用：連線埠由 cFbOperation.Init 建立
        }

        /// <summary>
        /// 所有Sensor視覺初始化
        /// </summary>
        public void SensorAllVisualInit()
        {
            // 無人調用：連線由 RefreshAllLine 重畫
        }

        #region 滑鼠事件
        /// <summary>
        /// 當滑鼠左鍵按下時
        /// </summary>
        public void OnPreviewMouseLeftButtonDown_Toolbox()
        {
            // 無人調用：拖動物件由 OnPreviewMouseLeftButtonDown_Workview 建立
        }

        /// <summary>
        /// 當滑鼠左鍵按下時
        /// </summary>
        public void OnMouseLeftButtonDown_Toolbox()
        {
            // Presses from the toolbox and from the work view share one path, which reaches the
            // root handler only when enabled.
            OnMouseLeftButtonDown();
        }

        /// <summary>
        /// 當滑鼠移動時
        /// </summary>
        public void OnMouseMove_Toolbox()
        {
            OnMouseMove();
        }

        /// <summary>
        /// 當滑鼠左鍵放開時
        /// </summary>
        public void OnMouseLeftButtonUp_Toolbox()
        {
            // 在模块列表上松开：不放置，丢弃拖动中的模块
            fB = null;
            // Clearing fB abandons the drag, so OnMouseLeftButtonUp can no longer place the
            // module.
            m_WorkView.DraggingCanvas.Children.Clear();
        }

        /// <summary>
        /// 當滑鼠進入時
        /// </summary>
        public void OnMouseEnter_Toolbox()
        {

        }

        /// <summary>
        /// 當滑鼠離開時
        /// </summary>
        public void OnMouseLeave_Toolbox()
        {

        }



        /// <summary>
        /// 當滑鼠左鍵按下時
        /// </summary>
        public void OnPreviewMouseLeftButtonDown_Workview()
        {
            // A new drag starts only when none is in flight and editing is enabled; the module
            // type comes from the toolbox selection's CategoryCode.
            if (fB == null && bIsEnabled)
            {
                if (HandlerInfo.ToolboxSelectedItem != null)
                {
                    // 1.創建拖動物件
                    fB = m_cModuleCollection.CreateNewModuleByTypeCode(HandlerInfo.ToolboxSelectedItem.CategoryCode);
                    // 2.增加拖曳物件
                    if (fB != null)
                        m_WorkView.DraggingCanvas.Children.Add(fB);
                }
            }
        }


        /// <summary>
        /// 當滑鼠左鍵按下時
        /// </summary>
        public void OnMouseLeftButtonDown_Workview()
        {
            OnMouseLeftButtonDown();
        }

        /// <summary>
        /// 當滑鼠左鍵放開時
        /// </summary>
        public void OnMouseLeftButtonUp_Workview()
        {
            // When the dragging canvas holds capture, fB is cleared here. The following
            // OnMouseLeftButtonUp then places nothing and sends the release to the root handler
            // instead.
            if (m_WorkView.DraggingCanvas.IsMouseCaptured)
            {
                if (fB != null)
                    fB = null;
            }
            // The preview is removed before placement; OnCreateNewItemConfirm works from fB's Left
            // and Top, not from the preview.
            m_WorkView.DraggingCanvas.Children.Clear();

            OnMouseLeftButtonUp();
        }

        /// <summary>
        /// 當滑鼠移動時
        /// </summary>
        public void OnMouseMove_Workview()
        {
            OnMouseMove();
        }

        /// <summary>
        /// 當滑鼠離開時
        /// </summary>
        public void OnMouseLeave_Workview()
        {

        }

        /// <summary>
        /// 當滑鼠進入時
        /// </summary>
        public void OnMouseEnter_Workview()
        {

        }

        /// <summary>
        /// 當按鍵按下時
        /// </summary>
        public void OnKeyDown_Workview(Key key)
        {
            OnKeyDown(key);
        }


        /// <summary>
        /// 主視窗當滑鼠左鍵按下時
        /// </summary>
        public void OnMouseLeftButtonDown_Mainwindow()
        {

        }

        /// <summary>
        /// 主視窗當滑鼠左鍵放開時
        /// </summary>
        public void OnMouseLeftButtonUp_Mainwindow()
        {
            // A release outside the work view discards a captured drag and always clears the
            // preview, without running placement.
            if (m_WorkView.DraggingCanvas.IsMouseCaptured)
            {
                if (fB != null)
                    fB = null;
            }
            m_WorkView.DraggingCanvas.Children.Clear();
        }

        /// <summary>
        /// 主視窗當滑鼠移動時
        /// </summary>
        public void OnMouseMove_Mainwindow()
        {
            // Moves the preview only while the dragging canvas has capture, and skips the
            // collision check that OnMouseMove performs.
            if (m_WorkView.DraggingCanvas.IsMouseCaptured)
            {
                if (fB != null)
                {
                    Point p = Mouse.GetPosition(m_WorkView.DraggingCanvas);
                    fB.SetPosition(p.X, p.Y); //--這裡會卡頓
                }
            }
        }

        /// <summary>
        /// 主視窗當滑鼠離開時
        /// </summary>
        public void OnMouseLeave_Mainwindow()
        {

        }

        /// <summary>
        /// 主視窗當滑鼠進入時
        /// </summary>
        public void OnMouseEnter_Mainwindow()
        {

        }
        #endregion
        #endregion 


        #region 滑鼠事件
        /// <summary>
        /// 當滑鼠移動時
        /// </summary>
        private void OnMouseMove()
        {
            // During a drag the module follows the cursor in DraggingCanvas coordinates and its
            // overlap state is refreshed. Otherwise the root handler gets the position in Canvas
            // coordinates.
            if (fB != null)
            {
                Point p = Mouse.GetPosition(m_WorkView.DraggingCanvas);
                fB.SetPosition(p.X, p.Y);

                fB.CheckCollision(ref m_cModuleCollection);
            }
            else if (bIsEnabled)
                m_CRootHandler.OnMouseMove(Mouse.GetPosition(m_WorkView.Canvas));
        }

        /// <summary>
        /// 當滑鼠左鍵按下時
        /// </summary>
        private void OnMouseLeftButtonDown()
        {
            if (bIsEnabled)
                m_CRootHandler.OnMouseLeftButtonDown(Mouse.GetPosition(m_WorkView.Canvas));
        }

        /// <summary>
        /// 當滑鼠左鍵放開時
        /// </summary>
        private void OnMouseLeftButtonUp()
        {
            if (fB != null)
            {
                // A valid module that overlaps nothing is confirmed at its current top-left
                // corner; an overlap shows a message and nothing is created.
                if (fB.IsValid)
                {
                    if (fB.IsOverlap)
                        MessageBox.Show(" 你的物件有重疊 !");
                    else
                        cFbOperation.OnCreateNewItemConfirm(new Point(fB.Left, fB.Top), ref fB);
                }
                else
                {
                    if (fB.IsOverlap)
                        MessageBox.Show(" 你的物件超出畫的試窗大小 也同時與物件碰撞 !");
                    else if (IsOutOfWindow())
                    {
                    }
                }
                // Reset on every drop, whether or not a module was created, so the toolbox item
                // must be selected again for the next drag.
                fB = null; //--物件生成者 ---!!!這裡要注意，否則生成物件是有問題的
                HandlerInfo.ToolboxSelectedItem = null;
                HandlerInfo.MouseState = MouseState.Normal;
            }
            else if (bIsEnabled)
                m_CRootHandler.OnMouseLeftButtonUp(Mouse.GetPosition(m_WorkView.Canvas));
        }


        /// <summary>
        /// 拖動中的模塊是否已離開工作畫面
        /// </summary>
        private bool IsOutOfWindow()
        {
            // Position is relative to the work view, so with a width of 800, X = -5 or X = 801
            // counts as outside while X = 800 does not.
            Point p = Mouse.GetPosition(m_WorkView);
            return p.X < 0 || p.Y < 0 || p.X > m_WorkView.ActualWidth || p.Y > m_WorkView.ActualHeight;
        }

        private void OnKeyDown(Key key)
        {
            switch (key)
            {
                // Nothing happens when editing is disabled or no module is selected.
                case Key.Delete:
                    // 删除选中的模块与连线（连线随模块一起删除）
                    if (bIsEnabled && m_cModuleCollection.GetModuleAllSelected().Count != 0)
                        cFbOperation.DeleteModule(m_cModuleCollection.GetModuleAllSelected());
                    break;
                default:
                    break;
            }
        }
        #endregion

    }
}
