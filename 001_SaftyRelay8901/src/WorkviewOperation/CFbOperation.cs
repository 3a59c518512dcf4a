using System;
using System.Collections.Generic;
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
        public List<string> m_StrListInputPortName;
        public List<string> m_StrListOutputPortName;
        CPositionFilter m_cPositionFilter;
        public CMultiSelectList m_cMultiSelectList;
        private Point m_LastPoint = new Point(0, 0);   // 鼠标上次双击左键的点(用于旋转)
        private Point m_MultiLastPoint = new Point(0, 0);  // 多选mod的起始点
        private Point m_fromPoint = new Point(0, 0);  // 多选mod的起始点，用来控制2

        // 保证数据源的时效性 (因为数据源有可能在RootHandler里被修改)
        public CModCollection m_cModuleCollection;
        public SaftyRelay8901.UndoRedo.CUndoRedoStack m_cUndoRedoStack;
        public SaftyRelay8901.View.WorkView m_WorkView;
        internal CRootHandler m_CRootHandler;
        public CLineOperation cLineOpration;
        public CFbOperation(CModCollection cModuleCollection)
        {
            m_cMultiSelectList = new CMultiSelectList();
            this.m_cModuleCollection = cModuleCollection;
        }

        // 初始化
        public void Init(List<string> strListInputPortName, List<string> strListOutputPortName, int m_InputAndOutputSpacing)
        {
            m_cPositionFilter = new CPositionFilter(m_cModuleCollection);
            m_cPositionFilter.Init(strListInputPortName.Count, strListOutputPortName.Count, m_InputAndOutputSpacing);
            this.m_StrListInputPortName = strListInputPortName;
            this.m_StrListOutputPortName = strListOutputPortName;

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
        public delegate void EventAfter_MoveModuleList_Handler(List<CModuleBase> listMods, List<Point> listPts);
        #endregion


        //创建port
        public void CreatePort()
        {
        }

        // 删除功能模块
        public void DeleteModule(CModuleBase cMod)
        {
        }

        public void DeleteModule(List<CModuleBase> listMods)
        {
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

        public void OnCreateNewItemCancel(CModuleBase cMod)
        {
        }

        public bool OnCreateNewItemConfirm(Point pt, ref CModuleBase cMod)
        {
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

        private Point GetPointOnMultiDrag(Point pt)
        {
            return new Point();
        }

        private bool onMultiDrag(Point pt, CModuleBase cMod)
        {
            return true;
        }

        public bool OnMultiDrag(Point pt)
        {
            return true;
        }

        public void OnMultiDrag_Confirm(Point pt)
        {
        }

 
        #region 多选操作
        //保存点击时的位置
        public void SaveLastPoint(Point point)
        {
          
        }

        public void SaveModuleLastPoint(CModuleBase cMod)
        {
            m_LastPoint.X = cMod.Left;
            m_LastPoint.Y = cMod.Top;
        }


        //保存即将被拖动的点
        public void SavePointMultiDrag(Point pt)
        {
            m_MultiLastPoint = pt;  // 更新多选开始拖拽的起始位置
            m_cMultiSelectList.UnionRect.X = m_cMultiSelectList.m_Left - pt.X;
            m_cMultiSelectList.UnionRect.Y = m_cMultiSelectList.m_Top - pt.Y;
        }

        //清除所有选中的组件
        public void ClearAllSelected()
        {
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


        // 矩形选择时选择模块
        public void SelectModuleByRect(Rectangle rect)
        {
        }



        // 按下左键时检查选择框状态
        public bool VisualRectControl(ref Rectangle rectangle, Point point, CModuleBase cMod)
        {
            var myViewModel = cMod;

            // 最高 20 px
            // rectangle 是用于显示警示信号的备用矩形，应当让它覆盖到参照物模块上
            rectangle.Width = myViewModel.ActualWidth / 12 > 20 ? 20 : myViewModel.ActualWidth / 12;
            rectangle.Height = myViewModel.ActualHeight / 12 > 20 ? 20 : myViewModel.ActualHeight / 12;


            Canvas.SetLeft(rectangle, myViewModel.Left - rectangle.Width / 2 + myViewModel.ActualWidth / 2);
            Canvas.SetTop(rectangle, myViewModel.Top - rectangle.Height / 2 + myViewModel.ActualHeight / 2);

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
            var myViewModel = cMod;

            var moduleCenter = PosGridManage(cMod, Canvas.GetLeft(cMod), Canvas.GetTop(cMod));


            // 竖直方向靠近

            if (!IsApproachin(cMod.Left, cMod.Top, cMod.Left + cMod.ActualWidth, cMod.Top)
                && !IsApproachin(cMod.Left, cMod.Top + cMod.ActualHeight, cMod.Left + cMod.ActualWidth, cMod.Top + cMod.ActualHeight)
              )
            {
                // 水平方向两边正中间 一段的范围 (12也并非最优方案)
                if (            
                    pt.X <= moduleCenter.X + myViewModel.ActualWidth / 12
                    && pt.X >= moduleCenter.X - myViewModel.ActualWidth / 12
                    && pt.Y >= moduleCenter.Y + myViewModel.ActualHeight / 12
                    && pt.Y <= moduleCenter.Y + myViewModel.ActualHeight - myViewModel.ActualHeight / 12
                    )
                    return true;

                if (
                    pt.X <= moduleCenter.X + myViewModel.ActualWidth / 12 + myViewModel.ActualWidth
                    && pt.X >= moduleCenter.X - myViewModel.ActualWidth / 12 + myViewModel.ActualWidth
                    && pt.Y >= moduleCenter.Y + myViewModel.ActualHeight / 12
                    && pt.Y <= moduleCenter.Y + myViewModel.ActualHeight - myViewModel.ActualHeight / 12
                    )
                    return true;
            }

            // 水平方向靠近

            if (!IsApproachin(cMod.Left, cMod.Top, cMod.Left, cMod.Top + cMod.ActualHeight)
                && !IsApproachin(cMod.Left + cMod.ActualWidth, cMod.Top, cMod.Left + cMod.ActualWidth, cMod.Top + cMod.ActualHeight)
              )
            {
                if (    
                    pt.Y <= moduleCenter.Y + myViewModel.ActualHeight / 12
                    && pt.Y >= moduleCenter.Y - myViewModel.ActualHeight / 12
                    && pt.X >= moduleCenter.X + myViewModel.ActualHeight / 12
                    && pt.X <= moduleCenter.X + myViewModel.ActualWidth - myViewModel.ActualWidth / 12
                    )
                    return true;

                if (
                    pt.Y <= moduleCenter.Y + myViewModel.ActualHeight / 12 + myViewModel.ActualHeight
                    && pt.Y >= moduleCenter.Y - myViewModel.ActualHeight / 12 + myViewModel.ActualHeight
                    && pt.X >= moduleCenter.X + myViewModel.ActualHeight / 12
                    && pt.X <= moduleCenter.X + myViewModel.ActualWidth - myViewModel.ActualWidth / 12
                    )
                    return true;
            }


            return false;
        }

        // 检测两对点是否靠近 注意:左右两边的点和上下两边的点的关系是不一样的
        private bool IsApproachin(double x1, double y1, double x2, double y2)
        {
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
            public List<CModuleBase> m_SelectedSensors;
            public List<CModuleBase> m_selectedModules;
            public List<Vector> m_ModulesVector;
            public double m_Left;
            public double m_Top;
            public double m_Right;
            public double m_Bottom;
            public double offset_x;
            public double offset_y;
            public Rect UnionRect;

            public void Add(CModuleBase cMod)
            {
            }

            public void Clear()
            {
            }

            public void RefreshPosition()
            {
            }

            public void SaveOffsets(Point pt)
            {
            }
        }
    }
}
