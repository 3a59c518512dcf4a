/*
 * Placeholder block type: it derives from CModuleFunctionBlockControl, but every override is
 * empty, so it sets no category, drives no outputs and reports nothing from SelfCheck.
 */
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
}
