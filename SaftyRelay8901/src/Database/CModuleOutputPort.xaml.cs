/*
 * Defines the output-port modules: an intermediate base over CModuleBase, a port module whose only
 * pin factory creates input pins of its own nested type, and five thin subclasses that each add a
 * channel number. Function is overridden with an empty body, so an output port computes nothing on
 * each step. Deleting and recovering links pass straight through to CModuleBase.
 */
namespace SaftyRelay8901.Database
{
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

        /// <summary>
        /// Only the input-pin factory is overridden here, while the input port overrides only the
        /// output one. m_Parent and m_index tie each new pin to this module and to its slot.
        /// </summary>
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

        /// <summary>
        /// This is the nested type for this module's input pins; it adds no members.
        /// </summary>
        public class CSubInPin_OutputPort 
            : CModuleBase.CSubInPin
        { }
    }

    /// <summary>
    /// Like the input ports, each CMod_Output* class adds only m_NoChannel and a constructor.
    /// </summary>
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
