/*
 * Handles function blocks on the work canvas: Init builds the position filter and the product's
 * fixed input and output ports, new modules are accepted only within the block limit, inside the
 * canvas and free of overlap, and ports can't be deleted. Moving a multi-selection is a three-step
 * sequence: SavePointMultiDrag records the group's offset from the press point, OnMultiDrag moves
 * each member by its stored vector, and OnMultiDrag_Confirm either rolls every member back or
 * raises EventAfter_MoveModuleList. The selection group m_cMultiSelectList is public and is filled
 * by CRootHandler. Init must run before any placement, because the filter is created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SaftyRelay8901.Database;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace SaftyRelay8901.WorkviewOperation
{
 /// <summary>
    /// 功能块的操作功能
    /// </summary>
    public class CFbOperation
    {
        /// <summary>
        /// Names of the input channels. The count decides how many input ports CreatePort makes,
        /// and each name becomes a port's top title.
        /// </summary>
        public List<string> m_StrListInputPortName;
        public List<string> m_StrListOutputPortName;
        /// <summary>
        /// Null until Init runs; every placement and legality check goes through it.
        /// </summary>
        CPositionFilter m_cPositionFilter;
        /// <summary>
        /// The group that multi-drag moves. CRootHandler fills it on a module click, and
        /// SelectModuleByRect adds to it.
        /// </summary>
        public CMultiSelectList m_cMultiSelectList;
        /// <summary>
        /// Written by SaveModuleLastPoint with the module's Left/Top.
        /// </summary>
        private Point m_LastPoint = new Point(0, 0);   // 鼠标上次双击左键的点(用于旋转)
        private Point m_MultiLastPoint = new Point(0, 0);  // 多选mod的起始点
        private Point m_fromPoint = new Point(0, 0);  // 多选mod的起始点，用来控制2

        // 保证数据源的时效性 (因为数据源有可能在RootHandler里被修改)
        public CModCollection m_cModuleCollection;
        /// <summary>
        /// Assigned from outside after construction.
        /// </summary>
        public SaftyRelay8901.UndoRedo.CUndoRedoStack m_cUndoRedoStack;
        public SaftyRelay8901.View.WorkView m_WorkView;
        internal CRootHandler m_CRootHandler;
        /// <summary>
        /// May stay null; each call into it uses ?. so dragging still works without a line handler.
        /// </summary>
        public CLineOperation cLineOpration;
        public CFbOperation(CModCollection cModuleCollection)
        {
            // Clear allocates the inner lists, so m_selectedModules can be read straight after
            // construction.
            m_cMultiSelectList = new CMultiSelectList();
            m_cMultiSelectList.Clear();
            this.m_cModuleCollection = cModuleCollection;
        }

        // 初始化
        public void Init(List<string> strListInputPortName, List<string> strListOutputPortName, int m_InputAndOutputSpacing)
        {
            // The filter gets the same collection and computes the canvas size and the port slot
            // positions from the port counts.
            m_cPositionFilter = new CPositionFilter(m_cModuleCollection);
            m_cPositionFilter.Init(strListInputPortName.Count, strListOutputPortName.Count, m_InputAndOutputSpacing);
            this.m_StrListInputPortName = strListInputPortName;
            this.m_StrListOutputPortName = strListOutputPortName;

            // Runs last because it reads both name lists and the filter set just above.
            CreatePort();
        }

        #region Events
        // 事件
        /// <summary>
        /// 功能模块被删除后引发此事件
        /// </summary>
        public event EventAfter_DeleteModule_Handler EventAfter_DeleteModule;
        public delegate void EventAfter_DeleteModule_Handler(CModuleBase CMod);

        public event EventAfter_DeleteModuleList_Handler EventAfter_DeleteModuleList;
        /// <summary>
        /// Raised once by DeleteModule(List) with only the non-port modules.
        /// </summary>
        public delegate void EventAfter_DeleteModuleList_Handler(List<CModuleBase> CModuleList);

        /// <summary>
        /// 新功能模块创建完成后引发此事件
        /// </summary>
        public event EventAfter_CreateNewModule_Handler EventAfter_CreateNewModule;
        public delegate void EventAfter_CreateNewModule_Handler(CModuleBase CMod);

        /// <summary>
        /// 功能模块换位置后发生的时间
        /// </summary>
        public event EventAfter_MoveModule_Handler EventAfter_MoveModule;
        public delegate void EventAfter_MoveModule_Handler(Point fromPt, CModuleBase cMod);

        public event EventAfter_MoveModuleList_Handler EventAfter_MoveModuleList;
        /// <summary>
        /// listPts holds each module's position from before the drag, in the same order as
        /// listMods.
        /// </summary>
        public delegate void EventAfter_MoveModuleList_Handler(List<CModuleBase> listMods, List<Point> listPts);
        #endregion


        //创建port
        // 产品的输入通道依次为 CMod_Input1…，输出通道为 CMod_OutputRelay、CMod_OutputSemiconductor1…；
        // 输入排在左侧、输出排在右侧
        public void CreatePort()
        {
            // Three inputs give classes CMod_Input1, CMod_Input2 and CMod_Input3, with slot
            // indexes 0, 1 and 2.
            for (int i = 0; i < m_StrListInputPortName.Count; i++)
                CreatePort("CMod_Input" + (i + 1), m_StrListInputPortName[i], i);
            // Index 0 is the relay output. Later outputs count from 1, so index 2 gives
            // CMod_OutputSemiconductor2. The + binds tighter than ?:, so the number is only
            // appended in the non-relay branch.
            for (int i = 0; i < m_StrListOutputPortName.Count; i++)
                CreatePort(i == 0 ? "CMod_OutputRelay" : "CMod_OutputSemiconductor" + i, m_StrListOutputPortName[i], i);
        }

        /// <summary>
        /// If the collection can't create the class, this returns with no placement and no event.
        /// Otherwise the channel name goes into the title and the port is put in slot `index` of
        /// its side.
        /// </summary>
        private void CreatePort(string className, string strChannel, int index)
        {
            CModuleBase cPort = m_cModuleCollection.CreateNewModuleByClassName(className);
            if (cPort == null)
                return;
            cPort.m_TopTitlevalue = strChannel;
            m_cPositionFilter.PlacePort(cPort, index);
            EventAfter_CreateNewModule?.Invoke(cPort);
        }

        // 端口由产品决定，不能删除
        private static bool IsPort(CModuleBase cMod)
        {
            // Ports are recognised by type alone, so every input- or output-port subclass is
            // protected from deletion.
            return cMod is CModuleInputPort || cMod is CModuleOutputPort;
        }

        // 删除功能模块
        public void DeleteModule(CModuleBase cMod)
        {
            // A port never reaches the collection. A negative result from the collection counts as
            // failure: the selection is kept and no event is raised.
            if (IsPort(cMod) || m_cModuleCollection.DeleteModule(cMod) < 0)
                return;
            // The selection is emptied because the deleted module may still be in the drag group.
            m_cMultiSelectList.Clear();
            EventAfter_DeleteModule?.Invoke(cMod);
        }

        public void DeleteModule(List<CModuleBase> listMods)
        {
            // Ports are dropped from the list. The collection's return value isn't checked here,
            // so the event receives every module in listDel.
            List<CModuleBase> listDel = listMods.Where(m => !IsPort(m)).ToList();
            // An empty list, or a list of only ports, changes nothing and raises no event.
            if (listDel.Count == 0)
                return;
            foreach (CModuleBase cMod in listDel)
                m_cModuleCollection.DeleteModule(cMod);
            m_cMultiSelectList.Clear();
            EventAfter_DeleteModuleList?.Invoke(listDel);
        }

        // 新建功能模块
        public bool CreateNewItem(string typeName, ref CModuleBase cMod)
        {
            return true;
        }

        public bool OnCreateNewItem(Point pt, CModuleBase cMod)
        {
            return true;
        }

        /// <summary>
        /// Takes the preview out of whatever Panel hosts it. A null module or a non-Panel parent is
        /// ignored.
        /// </summary>
        public void OnCreateNewItemCancel(CModuleBase cMod)
        {
            (cMod?.Parent as Panel)?.Children.Remove(cMod);
        }

        // 在 pt 放下新模块：功能块数未满、位置在画布内且不与其他模块重叠时加入集合
        public bool OnCreateNewItemConfirm(Point pt, ref CModuleBase cMod)
        {
            // The preview is detached first and then positioned, because the checks below read the
            // module's rectangle.
            OnCreateNewItemCancel(cMod);
            cMod.SetPosition(pt.X, pt.Y);
            if (cMod.IsFb())
            {
                // Recounts before comparing. With m_NumFBs 8 and m_NumMaxFBs 8, the message is
                // shown and the drop is refused.
                m_cModuleCollection.CheckNumOfFBs();
                if (m_cModuleCollection.m_NumFBs >= m_cModuleCollection.m_NumMaxFBs)
                {
                    new SaftyRelay8901.View.MessageWindow("notice", "Function blocks: " + m_cModuleCollection.m_StrNumFBs + ", no more can be placed.", "OK").ShowDialog();
                    // The ref is nulled, so the caller loses the refused module.
                    cMod = null;
                    return false;
                }
            }
            // Refused without a message if any part lies outside the canvas or the module overlaps
            // another non-line module.
            if (!m_cPositionFilter.CheckIfPosLegal(cMod) || m_cPositionFilter.CheckIfIntersect(cMod))
            {
                cMod = null;
                return false;
            }
            EventAfter_CreateNewModule?.Invoke(cMod);
            return true;
        }

        // 拖动功能模块
        public bool OnDrag(Point pt, CModuleBase cMod)
        {
            return true;
        }

        public bool OnDrag_Confirm(Point toPoint, CModuleBase cMod)
        {
            return true;
        }

        // 多选组新的左上角（不出画布左上）
        private Point GetPointOnMultiDrag(Point pt)
        {
            // UnionRect.X/Y hold the group's left minus the press point. Group left 200 pressed at
            // 250 gives −50, so a pointer at 300 puts the group at 250, and a pointer at 30 gives
            // −20, clamped to 0. Right and bottom edges are checked only on confirm.
            return new Point(Math.Max(0, pt.X + m_cMultiSelectList.UnionRect.X), Math.Max(0, pt.Y + m_cMultiSelectList.UnionRect.Y));
        }

        // 组中一个模块随组的左上角 pt 移动
        private bool onMultiDrag(Point pt, CModuleBase cMod)
        {
            // The vector index matches because RefreshPosition builds m_ModulesVector from
            // m_selectedModules in the same order. A module outside the group is not moved.
            int index = m_cMultiSelectList.m_selectedModules.IndexOf(cMod);
            if (index < 0)
                return false;
            Vector vector = m_cMultiSelectList.m_ModulesVector[index];
            // DragModule sets the position without checks, and the connected lines are redrawn to
            // follow.
            m_cPositionFilter.DragModule(cMod, pt.X + vector.X, pt.Y + vector.Y);
            cLineOpration?.LineMoving(cMod);
            return true;
        }

        public bool OnMultiDrag(Point pt)
        {
            Point ptGroup = GetPointOnMultiDrag(pt);
            foreach (CModuleBase cMod in m_cMultiSelectList.m_selectedModules)
                onMultiDrag(ptGroup, cMod);
            // True when the group had members to move.
            return m_cMultiSelectList.m_selectedModules.Count > 0;
        }

        // 松开：有模块出界或与组外模块重叠时，整组回到拖动前的位置
        public void OnMultiDrag_Confirm(Point pt)
        {
            // A snapshot of the group, so the checks, the rollback and the event all use the same
            // list.
            List<CModuleBase> listMods = m_cMultiSelectList.m_selectedModules.ToList();
            if (listMods.Count == 0)
                return;
            // Applies the final position from the release point before validity is judged.
            OnMultiDrag(pt);
            // Every member must lie inside the canvas and must not overlap any other non-line
            // module. One failure rejects the whole group.
            bool bLegal = listMods.All(m => m_cPositionFilter.CheckIfPosLegal(m) && !m_cPositionFilter.CheckIfIntersect(m));
            // m_ModuleLastPt was saved by CRootHandler when the drag began, so these are the
            // pre-drag positions.
            List<Point> listPts = listMods.Select(m => m.m_ModuleLastPt).ToList();
            if (!bLegal)
            {
                // Rollback: each member returns to its saved point and its lines are redrawn.
                foreach (CModuleBase cMod in listMods)
                {
                    m_cPositionFilter.DragModule(cMod, cMod.m_ModuleLastPt.X, cMod.m_ModuleLastPt.Y);
                    cLineOpration?.LineMoving(cMod);
                }
                // Recomputes the bounds and vectors from the restored positions, so the next drag
                // starts from them.
                m_cMultiSelectList.RefreshPosition();
                return;
            }
            m_cMultiSelectList.RefreshPosition();
            // Raised only for a legal move.
            EventAfter_MoveModuleList?.Invoke(listMods, listPts);
        }

 
        #region 多选操作
        //保存点击时的位置
        public void SaveLastPoint(Point point)
        {
          
        }

        public void SaveModuleLastPoint(CModuleBase cMod)
        {
            // Copies the module's current top-left.
            m_LastPoint.X = cMod.Left;
            m_LastPoint.Y = cMod.Top;
        }


        //保存即将被拖动的点
        public void SavePointMultiDrag(Point pt)
        {
            m_MultiLastPoint = pt;  // 更新多选开始拖拽的起始位置
            // UnionRect.X/Y are reused as the offset from the press point to the group's top-left;
            // Width and Height stay as they are. m_Left/m_Top come from the last RefreshPosition,
            // so the group must be filled before this call.
            m_cMultiSelectList.UnionRect.X = m_cMultiSelectList.m_Left - pt.X;
            m_cMultiSelectList.UnionRect.Y = m_cMultiSelectList.m_Top - pt.Y;
        }

        //清除所有选中的组件
        public void ClearAllSelected()
        {
            // Deselects in the collection and empties the drag group as well.
            m_cModuleCollection.ClearModuleAllSelected();
            m_cMultiSelectList.Clear();
        }

       
        //矩形选择时判断是否有选中的模块
        public bool IfAnyModuleSelected()
        {
            return false;
        }
    
  


        // 矩形选择时判断是否有选中的模块
        public bool CheckIfSelectNull()
        {
            return true;
        }


        // 矩形选择时选择模块：整个落在矩形内的模块与连线
        public void SelectModuleByRect(Rectangle rect)
        {
            // Built from the rectangle's Canvas attached position and size, which CRootHandler
            // sets in UpdateDragSeleRect.
            Rect rectSelect = new Rect(Canvas.GetLeft(rect), Canvas.GetTop(rect), rect.Width, rect.Height);
            foreach (CModuleBase cMod in m_cModuleCollection.m_listModule)
            {
                Rect rectMod = cMod.GetRect();
                // Only modules entirely inside count. With a selection of (0,0,100,100), a module
                // at X 90 that is 20 wide is skipped.
                if (rectMod.IsEmpty || !rectSelect.Contains(rectMod))
                    continue;
                cMod.IsSelected = true;
                // Lines are marked selected but are not put in the drag group; they follow their
                // modules through LineMoving instead.
                if (!(cMod is CModuleLine))
                    m_cMultiSelectList.Add(cMod);
            }
        }



        // 按下左键时检查选择框状态
        public bool VisualRectControl(ref Rectangle rectangle, Point point, CModuleBase cMod)
        {
            // 最高 20 px
            // rectangle 是用于显示警示信号的备用矩形，应当让它覆盖到参照物模块上
            rectangle.Width = cMod.ActualWidth / 12 > 20 ? 20 : cMod.ActualWidth / 12;
            // One twelfth of the module, capped at 20. A width of 300 gives 25 and is capped to
            // 20; a width of 120 gives 10.
            rectangle.Height = cMod.ActualHeight / 12 > 20 ? 20 : cMod.ActualHeight / 12;


            // Centres the marker on the module. Left 100, ActualWidth 120 and marker width 10 give
            // 100 − 5 + 60 = 155.
            Canvas.SetLeft(rectangle, cMod.Left - rectangle.Width / 2 + cMod.ActualWidth / 2);
            Canvas.SetTop(rectangle, cMod.Top - rectangle.Height / 2 + cMod.ActualHeight / 2);

            // The module is passed as both the module and the port.
            return VisualRect(ref rectangle, point, cMod, cMod);
        }


        // 获得与该传感器相关的那个管脚 (端口)
        public CModuleInputPort GetInterestedInputPort(CModuleBase cSensor)
        {
            return null;
        }

        // 是否绘制 指示区域
        private bool VisualRect(ref Rectangle rectangle, Point pt, CModuleBase cMod, CModuleBase port)
        {
            // Reference point that all four zones below are measured from.
            var moduleCenter = PosGridManage(cMod, Canvas.GetLeft(cMod), Canvas.GetTop(cMod));


            // 竖直方向靠近

            if (!IsApproachin(cMod.Left, cMod.Top, cMod.Left + cMod.ActualWidth, cMod.Top)
                && !IsApproachin(cMod.Left, cMod.Top + cMod.ActualHeight, cMod.Left + cMod.ActualWidth, cMod.Top + cMod.ActualHeight)
              )
            {
                // 水平方向两边正中间 一段的范围 (12也并非最优方案)
                if (            
                    pt.X <= moduleCenter.X + cMod.ActualWidth / 12
                    && pt.X >= moduleCenter.X - cMod.ActualWidth / 12
                    && pt.Y >= moduleCenter.Y + cMod.ActualHeight / 12
                    && pt.Y <= moduleCenter.Y + cMod.ActualHeight - cMod.ActualHeight / 12
                    )
                    return true;

                // Same band as the zone above, shifted right by one module width. This whole block
                // is reached only when neither horizontal edge of the module counts as
                // approaching, which for these equal-Y pairs means the width is at least 100.
                if (
                    pt.X <= moduleCenter.X + cMod.ActualWidth / 12 + cMod.ActualWidth
                    && pt.X >= moduleCenter.X - cMod.ActualWidth / 12 + cMod.ActualWidth
                    && pt.Y >= moduleCenter.Y + cMod.ActualHeight / 12
                    && pt.Y <= moduleCenter.Y + cMod.ActualHeight - cMod.ActualHeight / 12
                    )
                    return true;
            }

            // 水平方向靠近

            if (!IsApproachin(cMod.Left, cMod.Top, cMod.Left, cMod.Top + cMod.ActualHeight)
                && !IsApproachin(cMod.Left + cMod.ActualWidth, cMod.Top, cMod.Left + cMod.ActualWidth, cMod.Top + cMod.ActualHeight)
              )
            {
                // Reached when the left and right edges don't count as approaching, that is, a
                // height of at least 100. The zone is a thin band within ±height/12 of the
                // reference Y.
                if (    
                    pt.Y <= moduleCenter.Y + cMod.ActualHeight / 12
                    && pt.Y >= moduleCenter.Y - cMod.ActualHeight / 12
                    && pt.X >= moduleCenter.X + cMod.ActualWidth / 12
                    && pt.X <= moduleCenter.X + cMod.ActualWidth - cMod.ActualWidth / 12
                    )
                    return true;

                // Same band as the zone above, shifted down by one module height.
                if (
                    pt.Y <= moduleCenter.Y + cMod.ActualHeight / 12 + cMod.ActualHeight
                    && pt.Y >= moduleCenter.Y - cMod.ActualHeight / 12 + cMod.ActualHeight
                    && pt.X >= moduleCenter.X + cMod.ActualWidth / 12
                    && pt.X <= moduleCenter.X + cMod.ActualWidth - cMod.ActualWidth / 12
                    )
                    return true;
            }


            // No zone contains the point.
            return false;
        }

        // 检测两对点是否靠近 注意:左右两边的点和上下两边的点的关系是不一样的
        private bool IsApproachin(double x1, double y1, double x2, double y2)
        {
            // True when the points almost share X (within 0.2) and are less than 100 apart in Y,
            // or the reverse. (0,0) and (0,50) match; (0,0) and (0,150) do not.
            if ((Math.Abs(x1 - x2) < 0.2 && Math.Abs(y1 - y2) < 100) || (Math.Abs(y1 - y2) < 0.2 && Math.Abs(x1 - x2) < 100))
                return true;

            return false;
        }


        // 将点转成居中的中心点
        private Point PosGridManage(CModuleBase cMod, double x, double y)
        {
            return new Point();
        }



        #endregion

        // 多选的模块列表
        public class CMultiSelectList
        {
            /// <summary>
            /// The members for which IsSensor is true, kept beside the full list.
            /// </summary>
            public List<CModuleBase> m_SelectedSensors;
            /// <summary>
            /// Order matters: m_ModulesVector is parallel to this list.
            /// </summary>
            public List<CModuleBase> m_selectedModules;
            public List<Vector> m_ModulesVector;
            /// <summary>
            /// Group bounds from the last RefreshPosition.
            /// </summary>
            public double m_Left;
            public double m_Top;
            public double m_Right;
            public double m_Bottom;
            public double offset_x;
            public double offset_y;
            /// <summary>
            /// After RefreshPosition it holds the group bounds. SavePointMultiDrag then overwrites
            /// X/Y with the press offset.
            /// </summary>
            public Rect UnionRect;

            public void Add(CModuleBase cMod)
            {
                // Allocates the lists if Clear has not run yet.
                if (m_selectedModules == null)
                    Clear();
                // A duplicate is ignored, so a module can't get two vectors.
                if (m_selectedModules.Contains(cMod))
                    return;
                m_selectedModules.Add(cMod);
                if (cMod.IsSensor())
                    m_SelectedSensors.Add(cMod);
                // Recomputed on each add, so the bounds and vectors always cover the current
                // members.
                RefreshPosition();
            }

            public void Clear()
            {
                // Creates new lists instead of emptying the old ones, so a list taken from these
                // fields earlier keeps its items.
                m_SelectedSensors = new List<CModuleBase>();
                m_selectedModules = new List<CModuleBase>();
                m_ModulesVector = new List<Vector>();
                m_Left = m_Top = m_Right = m_Bottom = 0;
                // A default Rect sits at the origin with zero size.
                UnionRect = new Rect();
            }

            // 组的外框，以及各模块相对组左上角的位置
            public void RefreshPosition()
            {
                // An empty group keeps its previous bounds and vectors.
                if (m_selectedModules == null || m_selectedModules.Count == 0)
                    return;
                // Seeded with the first rectangle, then united with all of them. A at
                // (10,10,50,30) and B at (100,40,50,30) give bounds (10,10)–(150,70), vector A
                // (0,0) and vector B (90,30).
                Rect rect = m_selectedModules[0].GetRect();
                foreach (CModuleBase cMod in m_selectedModules)
                    rect.Union(cMod.GetRect());
                m_Left = rect.Left;
                m_Top = rect.Top;
                m_Right = rect.Right;
                m_Bottom = rect.Bottom;
                UnionRect = rect;
                m_ModulesVector = m_selectedModules.Select(m => new Vector(m.Left - m_Left, m.Top - m_Top)).ToList();
            }

            public void SaveOffsets(Point pt)
            {
            }
        }
    }
}
