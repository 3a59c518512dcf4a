/*
 * A connection wire is itself a module with one input pin and one output pin: its input attaches
 * to a source output pin, and its output fans out to target input pins. Function copies the source
 * value across on each step and uses low when nothing is attached. Deleting a wire detaches both
 * ends and returns the modules that were attached. LineManage computes a three-segment
 * right-angled path between the pin centres and gives the same geometry to a thin visible stroke
 * and a wide transparent one. LineInit must run first, because InitializeComponent is what creates
 * those two shapes.
 */
using System.Linq;

namespace SaftyRelay8901.Database
{
    public class CModuleBase_Line 
        : CModuleBase
    {
        public CModuleBase_Line() { }
    }

    public partial class CModuleLine 
        : CModuleBase_Line
    {
        public override System.Collections.Generic.List<CModuleBase> DeleteRelationship()
        {
            // 断开两端，返回两端的模块
            System.Collections.Generic.List<CModuleBase> listDeletedModule = new System.Collections.Generic.List<CModuleBase>();
            // The neighbours are gathered before DeleteRelationship_Input and
            // DeleteRelationship_Output run, while the links are still in place.
            if (m_ListInput[0].m_cPinConnected != null)
                listDeletedModule.Add(m_ListInput[0].m_cPinConnected.m_Parent);
            listDeletedModule.AddRange(m_ListOutput[0].m_ListPinConnected.Select(p => p.m_Parent));
            DeleteRelationship_Input();
            DeleteRelationship_Output();
            return listDeletedModule;
        }

        // CMonitor.SetData 所调；监视时没有旁路线的显示
        public bool IsOriginalLine() { return true; }
        public void BypassLine() { }

        public void DeleteRelationship_Input()
        {
            CModuleBase.CSubInPin cLineIn = m_ListInput[0];
            // The source pin is told to drop this wire first; the null-conditional skips this when
            // the input is not attached. Only then is the wire's own input cleared.
            cLineIn.m_cPinConnected?.RemoveOutput(cLineIn);
            cLineIn.RemoveInput();
        }

        public void DeleteRelationship_Output()
        {
            CModuleBase.CSubOutPin cLineOut = m_ListOutput[0];
            // ToList makes the loop walk a copy, so it stays valid even if RemoveOutput changes
            // m_ListPinConnected while the loop runs.
            foreach (CModuleBase.CSubInPin cPinTo in cLineOut.m_ListPinConnected.ToList())
            {
                cPinTo.RemoveInput();
                cLineOut.RemoveOutput(cPinTo);
            }
        }

        public override System.Collections.Generic.List<CModuleBase> RecoverRelationship()
        {
            return null;
        }

        public void RecoverRelationshop_Input() { }
        public void RecoverRelationshop_Output() { }
        /// <summary> 把起点输出管脚的值送到终点（未接时为低） </summary>
        public override void Function(int time_ms)
        {
            // When the input is not attached, ?? substitutes cValueLow, so the wire never passes
            // on null.
            m_ListOutput[0].SetValue(m_ListInput[0].m_cPinConnected?.GetValue() ?? cValueLow);
        }

        public override CModuleBase.CSubInPin NewSubInPin(int index)
        {
            return new CSubInPin_Line { m_Parent = this, m_index = index };
        }

        public override CModuleBase.CSubOutPin NewSubOutPin(int index)
        {
            return new CSubOutPin_Line { m_Parent = this, m_index = index };
        }

        public override void SelfCheck(ref System.Collections.Generic.List<CModuleBase.CCheckRes> listCheckRes) { }
        public override void UIInit() { }

        /// <summary>
        /// 按两端管脚的位置重画折线；两端未接时按已有的点画（如正在拖出的连线）
        /// </summary>
        public void LineManage()
        {
            // The Count checks guard wires whose pins do not exist yet. Only the first target is
            // used for the path, so a wire that feeds several inputs is drawn to one of them.
            CModuleBase.CSubOutPin cPinFrom = m_ListInput.Count > 0 ? m_ListInput[0].m_cPinConnected : null;
            CModuleBase.CSubInPin cPinTo = m_ListOutput.Count > 0 ? m_ListOutput[0].m_ListPinConnected.FirstOrDefault() : null;
            if (cPinFrom != null && cPinTo != null)
                Points = CreatePoints(PinCenter(cPinFrom), PinCenter(cPinTo));
            // If either end is loose, the existing Points are kept, such as the points of a wire
            // that is still being dragged. ConnectLine stays null until LineInit has run
            // InitializeComponent.
            if (Points == null || Points.Count == 0 || ConnectLine == null)
                return;
            System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure { StartPoint = Points[0] };
            // The first point is already the figure's StartPoint, hence Skip(1). The true argument
            // makes the segment stroked.
            figure.Segments.Add(new System.Windows.Media.PolyLineSegment(Points.Skip(1), true));
            System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry(new[] { figure });
            ConnectLine.Data = geometry;
            // Both paths share one geometry, so the wide transparent hit area always matches the
            // drawn line.
            BorderLine.Data = geometry;
        }

        /// <summary>
        /// 从 ptFrom 到 ptTo 的折线：水平出，在中间竖直转折，水平进
        /// </summary>
        public static System.Windows.Media.PointCollection CreatePoints(System.Windows.Point ptFrom, System.Windows.Point ptTo)
        {
            // Example: from (0,0) to (100,40) this gives (0,0), (50,0), (50,40), (100,40), which
            // is horizontal, then vertical at x = 50, then horizontal again.
            double xMid = (ptFrom.X + ptTo.X) / 2;
            return new System.Windows.Media.PointCollection { ptFrom, new System.Windows.Point(xMid, ptFrom.Y), new System.Windows.Point(xMid, ptTo.Y), ptTo };
        }

        /// <summary>
        /// 管脚圆点的中心（画布坐标）
        /// </summary>
        public static System.Windows.Point PinCenter(CModuleBase.CSubPin cPin)
        {
            // Left and Top give the pin's top-left corner, so adding half the size gives the
            // centre. With Left 10 and Width 6, x is 13.
            return new System.Windows.Point(cPin.Left + cPin.Width / 2, cPin.Top + cPin.Height / 2);
        }

        public CModuleLine() { }

        /// <summary>
        /// 连线的画面：细线显示，较宽的透明线便于点选；选中时变色
        /// </summary>
        public void LineInit()
        {
            InitializeComponent();
            ConnectLine.StrokeThickness = 2;
            // The stroke is bound rather than assigned, so a change to LineBackground recolours
            // the wire without calling LineManage.
            ConnectLine.SetBinding(System.Windows.Shapes.Shape.StrokeProperty, new System.Windows.Data.Binding(nameof(LineBackground)) { Source = this });
            BorderLine.Stroke = System.Windows.Media.Brushes.Transparent;
            BorderLine.StrokeThickness = 8;
            // With Z-index 0, the wire sits beneath any panel children that have a higher index.
            System.Windows.Controls.Panel.SetZIndex(this, 0);
            LineManage();
        }
        private void PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) { }

        public class CSubOutPin_Line 
            : CModuleBase.CSubOutPin
        { }

        public class CSubInPin_Line 
            : CModuleBase.CSubInPin
        { }
    }

    public class CMod_Line 
        : CModuleLine
    {
        public CMod_Line() { }
    }
}
