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
            return null;
        }

        public override System.Collections.Generic.List<CModuleBase> RecoverRelationship()
        {
            return null;
        }

        public override void SelfCheck(ref System.Collections.Generic.List<CModuleBase.CCheckRes> listCheckRes) { }
        protected override void CheckIfConnected(ref bool bIfInputFloat, ref bool bIfOutputFloat) { }

        public override CModuleBase.CSubOutPin NewSubOutPin(int index)
        {
            return null;
        }

        public override void ValueInit() { }
        public override void UIInit() { }

        public CModuleInputPort() { }

        /// <summary> 输出管脚是否已接出 </summary>
        public bool IsConnect() { return m_ListOutput.Exists(p => p.m_ListPinConnected.Count > 0); }
        /// <summary> 成对的两个输入端口是否接到相同的模块 </summary>
        public static bool AreEqual(CModuleInputPort a, CModuleInputPort b)
        {
            return a.m_ListOutput.SelectMany(p => p.m_ListPinConnected).Select(p => p.m_Parent)
                .SequenceEqual(b.m_ListOutput.SelectMany(p => p.m_ListPinConnected).Select(p => p.m_Parent));
        }
        /// <summary> 标出接线故障（0：通道 A，1：通道 B） </summary>
        public void ConnectionFault(int channel) { m_BottomTitlevalue = "Fault " + (channel == 0 ? "A" : "B"); }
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

        public int RecordImportDataFromJson(string strJson, ref CModCollection cModuleCollection, ref SaftyRelay8901.Product.CProductBase cProcduct)
        {
            return 0;
        }

        public int RecordExportDataToJson(CModCollection cModuleCollection, SaftyRelay8901.Product.CProductBase cProduct, out string strJsonText)
        {
            strJsonText = null;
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
            return null;
        }

        /// <summary> 原始连线（非旁路） </summary>
        public bool IsOriginalLine() { return !m_bBypass; }
        /// <summary> 监视时以旁路线显示 </summary>
        public void BypassLine() { m_bBypass = true; }
        private bool m_bBypass;

        public void DeleteRelationship_Input() { }
        public void DeleteRelationship_Output() { }

        public override System.Collections.Generic.List<CModuleBase> RecoverRelationship()
        {
            return null;
        }

        public void RecoverRelationshop_Input() { }
        public void RecoverRelationshop_Output() { }
        public override void Function(int time_ms) { }

        public override CModuleBase.CSubInPin NewSubInPin(int index)
        {
            return null;
        }

        public override CModuleBase.CSubOutPin NewSubOutPin(int index)
        {
            return null;
        }

        public override void SelfCheck(ref System.Collections.Generic.List<CModuleBase.CCheckRes> listCheckRes) { }
        public override void UIInit() { }
        public void LineManage() { }

        public CModuleLine() { }
        public void LineInit() { }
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
            return null;
        }

        public override System.Collections.Generic.List<CModuleBase> RecoverRelationship()
        {
            return null;
        }

        public override void SelfCheck(ref System.Collections.Generic.List<CModuleBase.CCheckRes> listCheckRes) { }
        public override void Function(int time_ms) { }

        public override CModuleBase.CSubInPin NewSubInPin(int index)
        {
            return null;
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
