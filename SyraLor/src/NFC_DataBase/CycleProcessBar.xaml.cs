/*
 * A circular progress ring. A progress value, either a 0–1 fraction or a "done/total" string,
 * becomes an angle. The angle becomes a clockwise ArcSegment that starts at the top of a radius-14
 * circle centered at (17,17), and the resulting geometry goes onto the ring path. Three routines
 * share this math: the CurrentValue callback, the CurrenStringtValue callback, and the private
 * SetValue, which the CLR setters call and which also fills the second path. Each routine also
 * writes a label: a two-decimal percentage, the raw string, or a whole percentage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Media;

namespace SyraLor.NFC_DataBase
{
    /// <summary>
    /// CycleProcessBar.xaml 的交互逻辑
    /// </summary>
    public partial class CycleProcessBar : UserControl
    {
        #region 变量声明
        /// <summary>
        /// 当前进度值，属性变化时会触发动态值的设置
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty = DependencyProperty.Register("CurrentValue", typeof(float), typeof(CycleProcessBar), new PropertyMetadata(0.0f, OnCurrentValuePropertyChange));
        /// <summary>
        /// Holds progress as "done/total"; the default "0/0" draws nothing until another value is
        /// set, because WPF does not invoke the change callback for a default value.
        /// </summary>
        public static readonly DependencyProperty CurrenStringtValueProperty = DependencyProperty.Register("CurrenStringtValue", typeof(string), typeof(CycleProcessBar), new PropertyMetadata("0/0", OnCurrenStringtValuePropertyChange));

        /// <summary>
        /// 剩余时间，属性变化时会触发动态值的设置
        /// </summary>
        public static readonly DependencyProperty RemainderProperty = DependencyProperty.Register("Remainder", typeof(int), typeof(CycleProcessBar), new PropertyMetadata(0, OnRemainderPropertyChange));
        #endregion

        #region 构造方法
        public CycleProcessBar()
        {
            InitializeComponent();
        }
        #endregion

        #region 定义属性
        /// <summary>
        /// Copied as text into m_Remainder by OnRemainderPropertyChange whenever the value changes.
        /// </summary>
        public int Remainder
        {
            get { return (int)this.GetValue(RemainderProperty); }
            set { this.SetValue(RemainderProperty, value); }
        }
        private static void OnRemainderPropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CycleProcessBar).m_Remainder.Text = args.NewValue.ToString();
        }

        /// <summary>
        /// 当前值
        /// </summary>
        public double CurrentValue1
        {
            // Write-only entry that draws through SetValue without storing anything in
            // CurrentValueProperty, so CurrentValue keeps reading its previous value.
            set
            {
                SetValue(value, this.Remainder);
        }
        }
        /// <summary>
        /// This CLR setter first triggers OnCurrentValuePropertyChange when the value differs, then
        /// SetValue redraws both paths and rewrites the label without decimals; a binding sets the
        /// dependency property directly and runs only the callback.
        /// </summary>
        public float CurrentValue
        {
            get { return (float)this.GetValue(CurrentValueProperty); }
            set { this.SetValue(CurrentValueProperty, value); SetValue(value, this.Remainder); }
        }
        /// <summary>
        /// The value is a fraction where 1 means a full ring: 0.25 gives angle 90, label "25.00%",
        /// and an arc end at (31,17), the right side of the ring.
        /// </summary>
        private static void OnCurrentValuePropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            CycleProcessBar cycle = (sender as CycleProcessBar);

            double angle = (float)args.NewValue * 360;
            double r = 14;//圆半径14
            // The circle's real center is (ox, oy + r) = (17,17); (ox, oy) is the top point where
            // every arc starts.
            double ox = 17;//圆中心点
            double oy = 3;//圆中心点

            double dot_X = 0;//角弧度点位置坐标 
            double dot_Y = 0;//角弧度点位置坐标 

            string strPercent = String.Format("{0:f2}", ((float)args.NewValue) * 100);
            cycle.lbValue.Content = strPercent + "%";

            #region 比较角度，以及计算点位，赋值圆弧起始位置

            // Set only past 180 degrees; at exactly 180 the end is the bottom point (17,31), and
            // the small arc already covers half the circle.
            bool isLargeArc = false;

            // dot_a is measured from the horizontal, so angle 0 lands on the start point (17,3)
            // and angle 90 on (31,17).
            if (angle <= 90)
            {
                //当前位置角度
                double dot_a = (90 - angle) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox + Math.Cos(dot_a) * r;
                dot_Y = oy + r - Math.Sin(dot_a) * r;
            }
            else if (angle <= 180)
            {
                //当前位置角度
                double dot_a = (angle - 90) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox + Math.Cos(dot_a) * r;
                dot_Y = oy + r + Math.Sin(dot_a) * r;
            }
            else if (angle <= 270)
            {
                // From 180 to 270 the end climbs the left half, e.g. 270 gives (3,17), and the arc
                // now needs the large-arc flag.
                isLargeArc = true;
                //当前位置角度
                double dot_a = (angle - 180) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox - Math.Sin(dot_a) * r;
                dot_Y = oy + r + Math.Cos(dot_a) * r;
            }
            else if (angle < 360)
            {
                // Between 270 and 360 the end returns toward the top, e.g. 315 gives about
                // (7.1,7.1).
                isLargeArc = true;
                //当前位置角度
                double dot_a = (angle - 270) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox - Math.Cos(dot_a) * r;
                dot_Y = oy + r - Math.Sin(dot_a) * r;
            }
            else
            {
                // Reached for 360 and above, and also for NaN, since every comparison above is
                // false for NaN; the arc then draws the nearly full ring.
                isLargeArc = true;
                //当前位置坐标
                dot_X = ox - 0.001;//不能等于起始点的X轴，否则页面不显示
                dot_Y = oy;
            }
            #endregion
            #region 设置圆环
            // A single arc from the top point to the end point with the circle's radius; the sweep
            // and large-arc flags choose which of the possible arcs between those points is drawn.
            ArcSegment arc = new ArcSegment()
            {//第二个1/4圆弧路径
                Point = new Point(dot_X, dot_Y),//结束点
                Size = new Size(r, r), //转弯半径
                SweepDirection = SweepDirection.Clockwise,//转弯方向
                IsLargeArc = isLargeArc//大角度=ture 
            };
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(arc);

            PathFigure pathFigure = new PathFigure();//PathFigure呈现一个连接的系列线段和贝塞尔曲线
            pathFigure.StartPoint = new Point(ox, oy);//开始点
            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);

            PathGeometry pathGeometry = new PathGeometry();//定义 Geometry 为 GeometryFigure PathFigure 对象的集合
            pathGeometry.Figures = pathFigureCollection;

            (sender as CycleProcessBar).myCycleProcessBar1.Data = pathGeometry;
            #endregion
            // Only at exactly 360: the geometry is printed as path markup, " z" closes the figure,
            // and the text is parsed back, joining the gap left by the 0.001 offset; larger angles
            // stay open.
            if (angle == 360)
            {
                (sender as CycleProcessBar).myCycleProcessBar1.Data =
                    Geometry.Parse((sender as CycleProcessBar).myCycleProcessBar1.Data.ToString() + " z");
            }
        }

        //数据全称整体变化触发这个变化的
        public string CurrenStringtValue
        {
            get { return (string)this.GetValue(CurrenStringtValueProperty); }
            set { this.SetValue(CurrenStringtValueProperty, value); }
        }
        private static void OnCurrenStringtValuePropertyChange(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            CycleProcessBar cycle = (sender as CycleProcessBar);
            // Needs a '/' with a number on each side; e.g. "3/4" gives 270 degrees and an end at
            // (3,17).
            string[] strParts = args.NewValue.ToString().Split('/');
            double angle = (Convert.ToSingle(strParts[0]) / Convert.ToSingle(strParts[1])) * 360;
            // Float division by zero does not throw but yields infinity or NaN, so the angle is
            // computed first and then forced to 0 for a zero total, which draws an empty arc.
            if (Convert.ToSingle(strParts[1]) == 0) angle = 0;//总数为0时不显示进度
            double r = 14;//圆半径14
            double ox = 17;//圆中心点
            double oy = 3;//圆中心点

            double dot_X = 0;//角弧度点位置坐标 
            double dot_Y = 0;//角弧度点位置坐标 

            // Shows the raw string, such as "3/4", rather than a percentage.
            cycle.lbValue.Content = args.NewValue;

            #region 比较角度，以及计算点位，赋值圆弧起始位置

            bool isLargeArc = false;

            if (angle <= 90)
            {
                //当前位置角度
                double dot_a = (90 - angle) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox + Math.Cos(dot_a) * r;
                dot_Y = oy + r - Math.Sin(dot_a) * r;
            }
            else if (angle <= 180)
            {
                //当前位置角度
                double dot_a = (angle - 90) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox + Math.Cos(dot_a) * r;
                dot_Y = oy + r + Math.Sin(dot_a) * r;
            }
            else if (angle <= 270)
            {
                isLargeArc = true;
                //当前位置角度
                double dot_a = (angle - 180) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox - Math.Sin(dot_a) * r;
                dot_Y = oy + r + Math.Cos(dot_a) * r;
            }
            else if (angle < 360)
            {
                isLargeArc = true;
                //当前位置角度
                double dot_a = (angle - 270) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox - Math.Cos(dot_a) * r;
                dot_Y = oy + r - Math.Sin(dot_a) * r;
            }
            else
            {
                isLargeArc = true;
                //当前位置坐标
                dot_X = ox - 0.001;//不能等于起始点的X轴，否则页面不显示
                dot_Y = oy;
            }
            #endregion
            #region 设置圆环
            ArcSegment arc = new ArcSegment()
            {//第二个1/4圆弧路径
                Point = new Point(dot_X, dot_Y),//结束点
                Size = new Size(r, r), //转弯半径
                SweepDirection = SweepDirection.Clockwise,//转弯方向
                IsLargeArc = isLargeArc//大角度=ture 
            };
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(arc);

            PathFigure pathFigure = new PathFigure();//PathFigure呈现一个连接的系列线段和贝塞尔曲线
            pathFigure.StartPoint = new Point(ox, oy);//开始点
            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);

            PathGeometry pathGeometry = new PathGeometry();//定义 Geometry 为 GeometryFigure PathFigure 对象的集合
            pathGeometry.Figures = pathFigureCollection;

            (sender as CycleProcessBar).myCycleProcessBar1.Data = pathGeometry;
            #endregion
            // Same closing step as in the fraction callback, done only when the count reaches
            // exactly its total.
            if (angle == 360)
            {
                (sender as CycleProcessBar).myCycleProcessBar1.Data =
                    Geometry.Parse((sender as CycleProcessBar).myCycleProcessBar1.Data.ToString() + " z");
            }


        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 设置动态值
        /// </summary>
        /// <param name="percentValue">当前进度的百分比</param>
        private void SetValue(double percentValue, int remainder)
        {
            // The label is rounded to a whole percent: 0.333 shows "33%", while the arc ends near
            // 119.9 degrees at about (29.1,24.0).
            double angle = percentValue * 360;

            double r = 14;//圆半径14
            double ox = 17;//圆中心点
            double oy = 3;//圆中心点

            double dot_X = 0;//角弧度点位置坐标 
            double dot_Y = 0;//角弧度点位置坐标 

            this.lbValue.Content = (percentValue * 100).ToString("0") + "%";

            #region 比较角度，以及计算点位，赋值圆弧起始位置

            bool isLargeArc = false;

            if (angle <= 90)
            {
                //当前位置角度
                double dot_a = (90 - angle) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox + Math.Cos(dot_a) * r;
                dot_Y = oy + r - Math.Sin(dot_a) * r;
            }
            else if (angle <= 180)
            {
                //当前位置角度
                double dot_a = (angle - 90) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox + Math.Cos(dot_a) * r;
                dot_Y = oy + r + Math.Sin(dot_a) * r;
            }
            else if (angle <= 270)
            {
                isLargeArc = true;
                //当前位置角度
                double dot_a = (angle - 180) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox - Math.Sin(dot_a) * r;
                dot_Y = oy + r + Math.Cos(dot_a) * r;
            }
            else if (angle < 360)
            {
                isLargeArc = true;
                //当前位置角度
                double dot_a = (angle - 270) * Math.PI / 180;
                //当前位置坐标
                dot_X = ox - Math.Cos(dot_a) * r;
                dot_Y = oy + r - Math.Sin(dot_a) * r;
            }
            else
            {
                isLargeArc = true;
                //当前位置坐标
                dot_X = ox - 0.001;//不能等于起始点的X轴，否则页面不显示
                dot_Y = oy;
            }
            #endregion
            #region 设置圆环
            ArcSegment arc = new ArcSegment()
            {//第二个1/4圆弧路径
                Point = new Point(dot_X, dot_Y),//结束点
                Size = new Size(r, r), //转弯半径
                SweepDirection = SweepDirection.Clockwise,//转弯方向
                IsLargeArc = isLargeArc//大角度=ture 
            };
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            pathSegmentCollection.Add(arc);

            PathFigure pathFigure = new PathFigure();//PathFigure呈现一个连接的系列线段和贝塞尔曲线
            pathFigure.StartPoint = new Point(ox, oy);//开始点
            pathFigure.Segments = pathSegmentCollection;

            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);

            PathGeometry pathGeometry = new PathGeometry();//定义 Geometry 为 GeometryFigure PathFigure 对象的集合
            pathGeometry.Figures = pathFigureCollection;

            // Both paths receive the same geometry instance; only the first is replaced by the
            // closed form at 360 below.
            this.myCycleProcessBar1.Data = pathGeometry;
            this.myCycleProcessBar2.Data = pathGeometry;

            #endregion
            if (angle == 360)
            {
                this.myCycleProcessBar1.Data = Geometry.Parse(this.myCycleProcessBar1.Data.ToString() + " z");
            }
        }
        #endregion
    }
}
