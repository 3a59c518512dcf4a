/*
 * Wires pins together with line modules. SetStartPin stores the start pin on one side (input or
 * output) and makes a temporary line, which LineMoving(Point) redraws from the pin to the pointer.
 * SetEndPin or LineConnecting supply the other side and apply the connection rules, and
 * CreateNewLine asks the collection for a line module and relationship. Line_Delete ends a drag by
 * removing the temporary line and the pin highlights. LineMoving(CModuleBase) redraws the lines
 * attached to a module that has moved.
 */
using System.Collections.Generic;
using System.Linq;
using SaftyRelay8901.Database;

namespace SaftyRelay8901.WorkviewOperation
{
    using Point = System.Windows.Point;
    public class CLineOperation
    {
        private CModCollection m_cModCollection = null;
        public List<Point> lPoints = null;
        private CModuleLine line = null;

        /// <summary>
        /// Replaced by SetStartPin and nulled by Line_Delete. After a start, at most one of the two
        /// is non-null, and that tells the drag direction.
        /// </summary>
        private CModuleBase.CSubInPin m_cPinIn = new CModuleBase.CSubInPin();
        private CModuleBase.CSubOutPin m_cPinOut = new CModuleBase.CSubOutPin();

        public CLineOperation(CModCollection cModuleCollection)
        {
            m_cModCollection = cModuleCollection;
            lPoints = new List<Point>();
        }

        // 设置后连字符
        public void SetStartPin(CModuleBase.CSubPin cSubPin)
        {
            Line_Delete();
            // The as-casts leave the pin on its own side and null on the other; a pin of neither
            // type leaves both null.
            m_cPinIn = cSubPin as CModuleBase.CSubInPin;
            m_cPinOut = cSubPin as CModuleBase.CSubOutPin;
            SetPinSelected(cSubPin, true);
            lPoints.Clear();
            // lPoints[0] is the fixed end that LineMoving draws from.
            lPoints.Add(CModuleLine.PinCenter(cSubPin));

            // 跟随鼠标的临时连线，画在拖动层上
            line = new CMod_Line();
            line.Init();
            // Not hit-testable, so hit tests under the pointer find the pin or module beneath the
            // temporary line.
            line.IsHitTestVisible = false;
        }

        // 设置前连字符
        // 规则：一端为输出、一端为输入，不在同一模块，输入管脚尚未被占用
        public bool SetEndPin(CModuleBase.CSubPin cSubPin)
        {
            // The missing side is taken from cSubPin. A drag started on an output that ends on
            // another output leaves cPinIn null and fails.
            CModuleBase.CSubInPin cPinIn = m_cPinIn ?? cSubPin as CModuleBase.CSubInPin;
            CModuleBase.CSubOutPin cPinOut = m_cPinOut ?? cSubPin as CModuleBase.CSubOutPin;
            // Releasing on the start pin itself is rejected.
            if (cPinIn == null || cPinOut == null || cSubPin == m_cPinIn || cSubPin == m_cPinOut)
                return false;
            // Both ends can't belong to one module, and an input accepts only one connection.
            // Outputs hold a list and may fan out.
            if (cPinIn.m_Parent == cPinOut.m_Parent || cPinIn.m_cPinConnected != null)
                return false;
            m_cPinIn = cPinIn;
            m_cPinOut = cPinOut;
            return true;
        }

        // 刷新所有线条
        public void RefreshAllLine()
        {
            foreach (CModuleLine cLine in m_cModCollection.GetModuleList_Line())
                cLine.LineManage();
        }


        //新建线条(包括板卡引脚到Module引脚)
        public void CreateNewLine()
        {
            // Both ends are needed, that is, a SetEndPin that succeeded.
            if (m_cPinIn == null || m_cPinOut == null)
                return;
            CModuleBase cLine = m_cModCollection.CreateNewModuleByClassName(nameof(CMod_Line));
            // Only a zero result counts as success and raises EventAfter_Connecting.
            if (m_cModCollection.CreateNewRelationship(cLine, m_cPinOut, m_cPinIn) == 0)
                EventAfter_Connecting?.Invoke(cLine);
        }

         //线条跟踪移动
        public void LineMoving(Point point)
        {
            if (line == null)
            {
                return;
            }

            // The previous temporary line is erased before it is rebuilt and re-added below.
            m_cModCollection.EraseLineTmp(line);

            // 从起点管脚到鼠标处；从输入管脚拉出时方向相反
            Point ptPin = lPoints[0];
            // Points always run from the output side to the input side: pin to pointer when
            // starting from an output, pointer to pin when starting from an input.
            line.Points = m_cPinOut != null ? CModuleLine.CreatePoints(ptPin, point) : CModuleLine.CreatePoints(point, ptPin);
            line.LineManage();
            CModuleBase.m_workView?.DraggingCanvas.Children.Add(line);
        }

        // 模块移动后，与它相连的线条跟着重画
        public void LineMoving(CModuleBase cMod)
        {
            // Collects the parents of every pin connected to this module's inputs and outputs.
            // Only those that are line modules are redrawn.
            IEnumerable<CModuleBase> listLinked = cMod.m_ListInput.Where(p => p.m_cPinConnected != null).Select(p => p.m_cPinConnected.m_Parent)
                .Concat(cMod.m_ListOutput.SelectMany(p => p.m_ListPinConnected).Select(p => p.m_Parent));
            foreach (CModuleLine cLine in listLinked.OfType<CModuleLine>())
                cLine.LineManage();
        }

        //线条连接功能(复杂比较多)
        // 松开在模块上而不在管脚上：接到该模块第一个可接的管脚
        public bool LineConnecting(CModuleBase cMod)
        {
            // From an output, the first free input of the module is taken; from an input, the
            // module's first output. With no candidate pin this returns false.
            CModuleBase.CSubPin cSubPin = m_cPinOut != null
                ? (CModuleBase.CSubPin)cMod.m_ListInput.FirstOrDefault(p => p.m_cPinConnected == null)
                : cMod.m_ListOutput.FirstOrDefault();
            // SetEndPin still applies the same-module and occupied-input rules.
            if (cSubPin == null || !SetEndPin(cSubPin))
                return false;
            CreateNewLine();
            return true;
        }

        // 结束拉线：去掉临时连线与起点
        public void Line_Delete()
        {
            // Clears the preview and both highlights even after a failed connect, so the next
            // SetStartPin starts clean.
            if (line != null)
                m_cModCollection.EraseLineTmp(line);
            line = null;
            SetPinSelected(m_cPinIn, false);
            SetPinSelected(m_cPinOut, false);
            m_cPinIn = null;
            m_cPinOut = null;
        }      //线条删除

        //判断是否有pin脚被点击
        public bool IfAnyPinSelected(ref CModuleBase.CSubPin cSubPin)
        {
            return true;
        }

        private static void SetPinSelected(CModuleBase.CSubPin cSubPin, bool bSelected)
        {
            // Null or other pin types are ignored, so Line_Delete can pass either side unchecked.
            if (cSubPin is CModuleBase.CSubInPin cPinIn)
                cPinIn.IsNetSelected = bSelected;
            else if (cSubPin is CModuleBase.CSubOutPin cPinOut)
                cPinOut.IsNetSelected = bSelected;
        }

         #region Events
        //添加线条创建的事件
        public event EventAfter_Connecting_Handler EventAfter_Connecting;
        public delegate void EventAfter_Connecting_Handler(CModuleBase CMod);
        #endregion
    }
}
