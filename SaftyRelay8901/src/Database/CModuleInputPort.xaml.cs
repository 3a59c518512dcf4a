/*
 * Defines the input-port modules: an intermediate base over CModuleBase, a port module that
 * creates its own output-pin type, and a family of thin subclasses. The port module passes the
 * deletion and recovery of links straight to CModuleBase. Each subclass only adds a channel number
 * field. Because every CMod_* class inherits all behaviour from CModuleInputPort, a change to pin
 * creation or link handling there applies to every port kind below.
 */
namespace SaftyRelay8901.Database
{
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

        /// <summary>
        /// Builds an output pin of the port's own nested type, linked back to this module through
        /// m_Parent and carrying its slot number in m_index. Both must be set here, because other
        /// code reaches a pin's owner through m_Parent; CModuleLine.DeleteRelationship, for
        /// example, collects the m_Parent of each connected pin.
        /// </summary>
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

        /// <summary>
        /// This is the nested type that NewSubOutPin returns. It adds nothing to CSubOutPin, but it
        /// gives input-port pins a type of their own.
        /// </summary>
        public class CSubOutPin_InputPort 
            : CModuleBase.CSubOutPin
        { }
    }

    /// <summary>
    /// Every CMod_* class from here to the end of the file has the same shape: a public constructor
    /// and one m_NoChannel field, with nothing overridden.
    /// </summary>
    public class CMod_Input1 
        : CModuleInputPort
    {
        /// <summary>
        /// This is the only member the subclass adds. Nothing shown here assigns it, so it keeps
        /// the int default of 0 until something sets it.
        /// </summary>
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
}
