using System.Linq;

namespace SaftyRelay8901.Database
{
    public class CMod_Frequency_Monitor 
        : CModuleFunctionBlockControl
    {
        public CMod_Frequency_Monitor() { }

        private bool CheckDalayValue(string strNewText, ref string strTrim)
        {
            return true;
        }

        public override void SelfCheck(ref System.Collections.Generic.List<CModuleBase.CCheckRes> listCheckRes) { }
        public override void Function(int time_ms) { }
        public override void ValueInit() { }
        public override void UIInit() { }
    }

    public class CModuleBase_InputPort 
        : CModuleBase
    {
        public CModuleBase_InputPort() { }
    }

    public partial class CModuleInputPort 
        : CModuleBase_InputPort
    {
        private System.Windows.Media.DrawingImage drawingImage;

        public override System.Collections.Generic.List<CModuleBase> DeleteRelationship()
        {
            return base.DeleteRelationship();
        }

        public override System.Collections.Generic.List<CModuleBase> RecoverRelationship()
        {
            return base.RecoverRelationship();
        }

        public override void SelfCheck(ref System.Collections.Generic.List<CModuleBase.CCheckRes> listCheckRes) { }
        protected override void CheckIfConnected(ref bool bIfInputFloat, ref bool bIfOutputFloat) { }

        public override CModuleBase.CSubOutPin NewSubOutPin(int index)
        {
            return new CSubOutPin_InputPort { m_Parent = this, m_index = index };
        }

        public override void ValueInit() { }
        public override void UIInit() { }

        public CModuleInputPort() { }

        // CMonitor.CheckInputPortPairs 所调；无人调用它
        public bool IsConnect() { return false; }
        public static bool AreEqual(CModuleInputPort a, CModuleInputPort b) { return true; }
        public void ConnectionFault(int channel) { }
        private void CModuleInputPort_Loaded(object sender, System.Windows.RoutedEventArgs e) { }

        public class CSubOutPin_InputPort 
            : CModuleBase.CSubOutPin
        { }
    }

    public class CMod_Input1 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Input1() { }
    }

    public class CMod_Input2 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Input2() { }
    }

    public class CMod_Input3 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Input3() { }
    }

    public class CMod_Input3s 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Input3s() { }
    }

    public class CMod_Input4 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Input4() { }
    }

    public class CMod_Input5 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Input5() { }
    }

    public class CMod_Input6 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Input6() { }
    }

    public class CMod_In1 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_In1() { }
    }

    public class CMod_In2 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_In2() { }
    }

    public class CMod_In3 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_In3() { }
    }

    public class CMod_M0 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_M0() { }
    }

    public class CMod_M1 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_M1() { }
    }

    public class CMod_M2 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_M2() { }
    }

    public class CMod_M3 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_M3() { }
    }

    public class CMod_Out_Reset1 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Out_Reset1() { }
    }

    public class CMod_Out_Reset2 
        : CModuleInputPort
    {
        public int m_NoChannel;
        public CMod_Out_Reset2() { }
    }

    public class CJsonModuleObject
    {
        public int m_ID;
        public string m_TypeName;
        public string m_DisplayName;
        public double m_width;
        public double m_height;
        public System.Collections.Generic.List<CJsonModuleObject.CSubInPort> m_ListSubInPort;
        public System.Collections.Generic.List<CJsonModuleObject.CSubOutPort> m_ListSubOutPort;
        public double m_Left;
        public double m_Top;
        public System.Collections.Generic.List<string> m_listParam;
        public System.Windows.Media.PointCollection Points;

        public CJsonModuleObject() { }

        public class CSubInPort
        {
            public int m_ID;
            public int m_indexTgtOutPin;
            public CSubInPort() { }
        }

        public class CSubOutPort
        {
            public System.Collections.Generic.List<CJsonModuleObject.CSubOutPort.CModWithIndex> m_ListId;

            public CSubOutPort() { }

            public class CModWithIndex
            {
                public int m_ID;
                public int m_indexTgtInPin;
                public CModWithIndex() { }
            }
        }
    }

    public class CJsonRecord
    {
        public int m_ModelCode;
        public int m_ConfigID;
        public int m_MbSlaveAddr;
        public int m_PulseDetectionGap;
        public System.Collections.Generic.List<CJsonModuleObject> m_ListJsonModule;
        public CJsonRecord() { }
    }

    public class CModuleJson
    {
        public string ReadStringFromFile(string strPath)
        {
            return null;
        }

        public void WriteStringFromFile(string strPath, string strContent) { }

        /// <summary>
        /// 读入工程内容：基本信息写入产品，模块重建到集合。
        /// 返回 0 成功；-1 内容不是工程记录；-2 不是此型号的工程；正数为没能重建的模块数
        /// </summary>
        public int RecordImportDataFromJson(string strJson, ref CModCollection cModuleCollection, ref SaftyRelay8901.Product.CProductBase cProcduct)
        {
            CJsonRecord cRecord;
            try
            {
                cRecord = Newtonsoft.Json.JsonConvert.DeserializeObject<CJsonRecord>(strJson);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return -1;
            }
            if (cRecord == null || cRecord.m_ListJsonModule == null)
                return -1;
            if (cRecord.m_ModelCode != cProcduct.m_ModelCode)
                return -2;
            cProcduct.m_ConfigID = (byte)cRecord.m_ConfigID;
            cProcduct.m_MbSlaveAddr = (byte)cRecord.m_MbSlaveAddr;
            cProcduct.m_PulseDetectionGap = (byte)cRecord.m_PulseDetectionGap;
            return cModuleCollection.TranslateFromJsonRecord(cRecord.m_ListJsonModule);
        }

        /// <summary>
        /// 工程内容写成 JSON：产品的型号与基本信息，全部模块（含连线）的记录
        /// </summary>
        public int RecordExportDataToJson(CModCollection cModuleCollection, SaftyRelay8901.Product.CProductBase cProduct, out string strJsonText)
        {
            CJsonRecord cRecord = new CJsonRecord
            {
                m_ModelCode = cProduct.m_ModelCode,
                m_ConfigID = cProduct.m_ConfigID,
                m_MbSlaveAddr = cProduct.m_MbSlaveAddr,
                m_PulseDetectionGap = cProduct.m_PulseDetectionGap,
            };
            cModuleCollection.TranslateToJsonRecord(ref cRecord.m_ListJsonModule);
            strJsonText = Newtonsoft.Json.JsonConvert.SerializeObject(cRecord, Newtonsoft.Json.Formatting.Indented);
            return 0;
        }

        public CModuleJson() { }
    }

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
            cLineIn.m_cPinConnected?.RemoveOutput(cLineIn);
            cLineIn.RemoveInput();
        }

        public void DeleteRelationship_Output()
        {
            CModuleBase.CSubOutPin cLineOut = m_ListOutput[0];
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
            CModuleBase.CSubOutPin cPinFrom = m_ListInput.Count > 0 ? m_ListInput[0].m_cPinConnected : null;
            CModuleBase.CSubInPin cPinTo = m_ListOutput.Count > 0 ? m_ListOutput[0].m_ListPinConnected.FirstOrDefault() : null;
            if (cPinFrom != null && cPinTo != null)
                Points = CreatePoints(PinCenter(cPinFrom), PinCenter(cPinTo));
            if (Points == null || Points.Count == 0 || ConnectLine == null)
                return;
            System.Windows.Media.PathFigure figure = new System.Windows.Media.PathFigure { StartPoint = Points[0] };
            figure.Segments.Add(new System.Windows.Media.PolyLineSegment(Points.Skip(1), true));
            System.Windows.Media.PathGeometry geometry = new System.Windows.Media.PathGeometry(new[] { figure });
            ConnectLine.Data = geometry;
            BorderLine.Data = geometry;
        }

        /// <summary>
        /// 从 ptFrom 到 ptTo 的折线：水平出，在中间竖直转折，水平进
        /// </summary>
        public static System.Windows.Media.PointCollection CreatePoints(System.Windows.Point ptFrom, System.Windows.Point ptTo)
        {
            double xMid = (ptFrom.X + ptTo.X) / 2;
            return new System.Windows.Media.PointCollection { ptFrom, new System.Windows.Point(xMid, ptFrom.Y), new System.Windows.Point(xMid, ptTo.Y), ptTo };
        }

        /// <summary>
        /// 管脚圆点的中心（画布坐标）
        /// </summary>
        public static System.Windows.Point PinCenter(CModuleBase.CSubPin cPin)
        {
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
            ConnectLine.SetBinding(System.Windows.Shapes.Shape.StrokeProperty, new System.Windows.Data.Binding(nameof(LineBackground)) { Source = this });
            BorderLine.Stroke = System.Windows.Media.Brushes.Transparent;
            BorderLine.StrokeThickness = 8;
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

    public class CModuleBase_OutputPort 
        : CModuleBase
    {
        public CModuleBase_OutputPort() { }
    }

    public partial class CModuleOutputPort 
        : CModuleBase_OutputPort
    {
        private System.Windows.Media.DrawingImage drawingImage;
        private System.Windows.Media.Effects.DropShadowEffect shadowEffect;

        public override System.Collections.Generic.List<CModuleBase> DeleteRelationship()
        {
            return base.DeleteRelationship();
        }

        public override System.Collections.Generic.List<CModuleBase> RecoverRelationship()
        {
            return base.RecoverRelationship();
        }

        public override void SelfCheck(ref System.Collections.Generic.List<CModuleBase.CCheckRes> listCheckRes) { }
        public override void Function(int time_ms) { }

        public override CModuleBase.CSubInPin NewSubInPin(int index)
        {
            return new CSubInPin_OutputPort { m_Parent = this, m_index = index };
        }

        public override void ValueInit() { }
        public override void UIInit() { }
        protected override void CheckIfConnected(ref bool bIfInputFloat, ref bool bIfOutputFloat) { }

        public CModuleOutputPort() { }
        public void PortInit() { }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) { }
        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) { }
        private void Grid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) { }
        private void Grid_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) { }

        public class CSubInPin_OutputPort 
            : CModuleBase.CSubInPin
        { }
    }

    public class CMod_OutputRelay 
        : CModuleOutputPort
    {
        public int m_NoChannel;
        public CMod_OutputRelay() { }
    }

    public class CMod_OutputSemiconductor1 
        : CModuleOutputPort
    {
        public int m_NoChannel;
        public CMod_OutputSemiconductor1() { }
    }

    public class CMod_OutputSemiconductor2 
        : CModuleOutputPort
    {
        public int m_NoChannel;
        public CMod_OutputSemiconductor2() { }
    }

    public class CMod_OutputSemiconductor3 
        : CModuleOutputPort
    {
        public int m_NoChannel;
        public CMod_OutputSemiconductor3() { }
    }

    public class CMod_OutputSemiconductor4 
        : CModuleOutputPort
    {
        public int m_NoChannel;
        public CMod_OutputSemiconductor4() { }
    }
}
