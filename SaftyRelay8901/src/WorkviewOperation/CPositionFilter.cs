/*
 * Keeps the canvas size and the port slot positions computed in Init, checks whether a module's
 * rectangle lies inside the canvas, and finds overlaps with other non-line modules. CFbOperation
 * creates one filter per Init and calls PlacePort for ports, DragModule for moves, and
 * CheckIfPosLegal with CheckIfIntersect before accepting a drop or a group move. Init has to run
 * first, because the canvas size and the slots are filled only there.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SaftyRelay8901.Database;

namespace SaftyRelay8901.WorkviewOperation
{
    using Point = System.Windows.Point;
    //位置过滤器
    //类功能：实现worklist上的组件位置控制
    //功能块（ModuleBase）都应以左对齐进行摆放，按高度排序。
    //端口放在布局最左侧。
    //连接线尽量不相交

    public class CPositionFilter
    {
        // 数据源
        public CModCollection m_cModuleCollection;    // 注意数据源的时效性 (因为数据源可能在RootHandler里被修改)

        // 初始化参数(不要改动!!!)
        private double ai = 0;
        /// <summary>
        /// Eleven entries: index 0 stays 0, and index i holds i tenths of the canvas height, so a
        /// height of 600 gives Sector[3] = 180.
        /// </summary>
        private double[] Sector;

        /// <summary>
        /// The bounds used by CheckXValid and CheckYValid, read from the main view in Init.
        /// </summary>
        public double m_CanvasWidth { get; private set;}  //worklist的宽度
        public double m_CanvasHeight { get; private set; }//worklist的高度
        double aj = 0;
        List<double> heightList;//传感器列表，根据高度进行排序
        // 存储各个port的physical位置
        public List<Point> m_ListInputPortPoint;
        public List<Point> m_ListOutputPortPoint;

        public CIntersectInfo m_IntersectInfo;

        public CPositionFilter(CModCollection cModuleCollection)
        {
            // 存储各端口的位置
            m_ListInputPortPoint = new List<Point>(128);
            m_ListOutputPortPoint = new List<Point>(128);

            Sector = new double[11];
            this.m_cModuleCollection = cModuleCollection;
        }

        // 初始化
        public void Init(int numOfInputPort, int numOfOutputPort, int m_InputAndOutputSpacing)
        {
            //初始化worklist：画布的大小（界面尚未布局时 ActualWidth 为 0）
            m_CanvasWidth = CMainWorkView.m_MainControl.View.Width;
            m_CanvasHeight = CMainWorkView.m_MainControl.View.Height;

            for (int i = 1; i <= 10; i++)
            {
                //根据列表，计算线单位粗细
                Sector[i] = i * m_CanvasHeight / 10;
            }

            // A width of 1200 gives ai = 50.
            ai = m_CanvasWidth / 24;//12
            aj = m_CanvasHeight;

            heightList = new List<double>();

            //创建默认的四个端口(Input)
            for (int i = 0; i < numOfInputPort; i++)
            {
                Point p;
                // The canvas type picks the layout. Otherwise x equals ai and the ports stack 75
                // apart, centred on half the height. The block-height term is integer division: 4
                // ports on a height of 600 give 300 − 275/2 = 300 − 137, so y is 163, 238, 313 and
                // 388.
                if (CMainWorkView.m_MainControl.GetRelativeCurrentCanvasType() == CanvasType.MAIN)
                {
                    // A left column at x 10. With a spacing of 60, y is 10, 80, 150 and so on.
                    p = new Point(10, 10 * (i + 1) + m_InputAndOutputSpacing * i);
                }
                else
                {
                    // 靠近原点的点
                    p = new Point(100 * 1 + (ai - 100), m_CanvasHeight * 5 / 10 - (numOfInputPort * 50 + (numOfInputPort - 1) * 25) / 2 + (50 + 25) * i);
                }

                m_ListInputPortPoint.Add(p);
            }

            //初始化Output端口
            for (int i = 0; i < numOfOutputPort; i++)
            {
                Point p;

                // In the other layout, x = 23·ai + ai − 100, which equals the canvas width minus
                // 100, as in the MAIN branch.
                if (CMainWorkView.m_MainControl.GetRelativeCurrentCanvasType() == CanvasType.MAIN)
                {
                    // A right column 100 from the right edge, on the same y sequence as the
                    // inputs.
                    p = new Point(m_CanvasWidth - 100, 10 * (i + 1) + m_InputAndOutputSpacing * i);
                }
                else
                {
                    //接近x轴方向的200个单位宽度的CModuleBase_Port
                    p = new Point((24 - 1) * ai + (ai - 100), m_CanvasHeight * 5 / 10 - (numOfOutputPort * 50 + (numOfOutputPort - 1) * 25) / 2 + (50 + 25) * i);
                }

                m_ListOutputPortPoint.Add(p);
            }
        }

        //检测坐标点是否合法(左侧传感器，右侧OSSD)
        //左侧0.5个宽度范围；
        //右侧1-0.5-0.06
        //各方向缩小2%
        //检查点是否合法
        public bool CheckIfPosLegal(CModuleBase cMod)
        {
            // Legal means the whole rectangle lies within the canvas; the edges themselves are
            // allowed.
            Rect rect = cMod.GetRect();
            return CheckXValid(cMod, rect.TopLeft) && CheckYValid(cMod, rect.TopLeft);
        }
        //移动到工作面板上后格式化对齐位置
        public bool IsEnterWorkPanel(CModuleBase cMod)
        {
            return true;
        }

        //检查坐标点是否合法
        public bool CheckIfValid(CModuleBase cMod = null)//检查功能块X轴有没有重叠的，
        {
            return true;
        }
        //检查功能块和障碍物是否相交。同时记录相交信息以方便计算合法相交区域。
        public bool CheckIfModIntersect(CModuleBase cMod)
        {
            return true;
        }
        //检查坐标点的x是否合法
        //cMod参数用于绘制时排除自身障碍结构体的影响
        public bool CheckXValid(string type, Point pt, Rect rect, double offset)
        {
            // offset narrows the band on both sides. With a width of 1000 and a module 200 wide at
            // offset 0, X may run from 0 to 800.
            return pt.X - offset >= 0 && pt.X + rect.Width + offset <= m_CanvasWidth;
        }
        //检查坐标点的x是否合法
        //cMod参数用于绘制时排除自身障碍结构体的影响
        public bool CheckXValid(CModuleBase cMod, Point pt)
        {
            return CheckXValid(cMod.GetType().Name, pt, cMod.GetRect(), 0);
        }

        //检查坐标点的y是否合法
        //cMod参数用于绘制时排除自身障碍结构体的影响
        public bool CheckYValid(Point pt, Rect rect, double offset)
        {
            // The vertical counterpart: with a height of 600 and a module 100 high, Y may run from
            // 0 to 500.
            return pt.Y - offset >= 0 && pt.Y + rect.Height + offset <= m_CanvasHeight;
        }
        //检查坐标点的y是否合法
        //cMod参数用于绘制时排除自身障碍结构体的影响
        public bool CheckYValid(CModuleBase cMod, Point pt)
        {
            return CheckYValid(pt, cMod.GetRect(), 0);
        }
        //检查移动是否是直线移动
        public bool IsDirectSpear(CModuleBase cMod, Point pt, Point last_pt, Direct direct)
        {
            return true;
        }

        //移动指针的位置，用于计算cSensor的新位置。
        //特别注意，此方法只供鼠标拖拉传感器时使用，不影响方法下的cSensor对象，
        //如果需要改变此cSensor对象的数据，请使用PlacePort来替代（当然，你应当通知界面进行更新！）
        //isMove为移动时是否需要重叠的检测
        public bool PlaceModule(Point fromPoint, CModuleBase cMod)
        {
            return true;
        }

        //拖拽传感器功能。
        public void DragModule(CModuleBase cMod, double left, double top)
        {
            // No legality check here; CFbOperation checks afterwards and rolls back if needed.
            SetModulePos(cMod, left, top);
        }

        private void SetModulePos(CModuleBase cMod, double left, double top)
        {
            cMod.SetPosition(left, top);
        }

        public bool TryToPlaceModule(CModuleBase cMod)
        {
            return true;
        }
        //计算cSensor的新位置。
        //isMove为移动时是否需要重叠的检测
        private bool PlaceModule(CModuleBase cMod)
        {
            return true;
        }


        //拥有位置信息的cPort。这是一个CModuleBasePort-Input类型
        // 当Port的总数变化时要修改这个方法
        public CModuleInputPort GetPortBySensorPos(CModuleBase cMod)
        {

            return null;
        }


        // 获得之后该传感器相应的Index (注意：是port的Index，不是传感器的Index)
        public int GetPortIndexBySensorConn(CModuleBase cMod)
        {
            return 0;
        }


        // 获得之后该传感器新位置的Index (注意：是port的Index，不是传感器的Index)
        public int GetPortIndexBySensorPos(CModuleBase cMod)
        {
        
            return 0;
        }

        //根据cSensor的位置信息，设定相应的cPort的位置.cPort在末尾新建
        public void PlacePort(CModuleBase port, int i)
        {
            // Output ports use the output slots and any other module uses the input slots. An
            // index past the end leaves the position unchanged.
            List<Point> listPoint = port is CModuleOutputPort ? m_ListOutputPortPoint : m_ListInputPortPoint;
            if (i < listPoint.Count)
                SetModulePos(port, listPoint[i].X, listPoint[i].Y);
        }
        #region 判断矩形相交

        // 返回相交部分
        private CIntersectInfo IsRectIntersect(CModuleBase cMod)
        {
            // Gathers every other non-line module whose rectangle meets this one. WPF's
            // IntersectsWith counts shared edges, so a right edge at 200 touching a left edge at
            // 200 is an overlap.
            var intersectInfo = new CIntersectInfo();
            Rect rect = cMod.GetRect();
            foreach (CModuleBase cModOther in m_cModuleCollection.m_listModule)
                if (cModOther != cMod && !(cModOther is CModuleLine) && cModOther.GetRect().IntersectsWith(rect))
                    intersectInfo.Add(cModOther);
            return intersectInfo;
        }

        // 检查模块与模块是否相交
        public bool CheckIfIntersect(CModuleBase cMod)
        {
            // The collected list already meets the test IsModInterSect repeats, so this is true
            // exactly when some other non-line module overlaps.
            if
            (
                IsRectIntersect(cMod).IsModInterSect(cMod)
            )
                return true;


            return false;
        }

        //相交信息
        public class CIntersectInfo
        {

            public CModuleBase interMod;
            public Rect interRect;

            private List<CModuleBase> interModsCollect = new List<CModuleBase>();

            // cMod 是否与记下的任一模块相交
            public bool IsModInterSect(CModuleBase cMod)
            {
                // Filters again for modules other than cMod that are not lines and that overlap
                // it.
                return interModsCollect.Any(m => m != cMod && isModInterSect(m) && m.GetRect().IntersectsWith(cMod.GetRect()));
            }

            private bool isModInterSect(CModuleBase cMod)
            {
                return !(cMod is CModuleLine);
            }

            public void Add(CModuleBase cMod)
            {
                interModsCollect.Add(cMod);
            }

            public bool CheckInterSect(CModuleBase cMod)
            {
                return true;
            }
        }
        #endregion
    }

   
}
