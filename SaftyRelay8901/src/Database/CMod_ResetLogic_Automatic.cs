/*
 * Automatic reset block: its Function hands every cycle to the inherited ResetLogic with the
 * trigger argument fixed to true, where the rising and falling variants pass an edge of input pin
 * 1. ValueInit seeds the eEdmTime and eEdmCheckFail parameters, and SelfCheck reports a YES output
 * with no connections.
 */
using System.Collections.Generic;
using System.Xml.Serialization;







using LocalTool;
using System.Windows;
using System.Windows.Controls;
using SafConfigExInterface;
using SaftyRelay8901.Language;
namespace SaftyRelay8901.Database
{
    /// <summary>      Mod Type ResetLogic_Automatic       /// </summary>
    public class CMod_ResetLogic_Automatic : CModuleFunctionBlockControl
    {
        #region 초기화
        /// <summary>      생성합니다.       /// </summary>
        public CMod_ResetLogic_Automatic() : base()
        {
            #region 카테고리에 들어가는 값
            // EModuleTypeName is indexed by offset from eDelayOn, so the difference selects this
            // block's entry.
            fillKeyValue.sCategory = EFunctionBlockControlType.eAutomaticLogic.ToString();
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eResetLogic_Automatic - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eResetLogicAutomatic);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eResetLogicAutomatic);
            #endregion
        }
        #endregion 초기화

        #region 함수, 입력 값
        /// <summary>     유아이 입력 값      /// </summary>
        public override void ValueInit()
        {
            // Defaults are stored as strings: eEdmTime "1500" and eEdmCheckFail "0"; this class
            // does not read them itself.
            InitUIValue((int)EUIParamIndex.eEdmTime, "1500");
            InitUIValue((int)EUIParamIndex.eEdmCheckFail, "0");
        }

        /// <summary>       유아이 값 입력     /// </summary>
        public override void UIInit()
        {
            Title = (uParam[(int)EUIParamIndex.eTitle].strCallValue);
        }

        #region M C Use
        /// <summary>      Mod Type ResetLogic_Automatic：IN 为高即复位      /// </summary>
        public override void Function(int time_ms)
        {
            // The second argument is the trigger; passing true on every call means this block
            // reads no reset pin at all.
            ResetLogic(time_ms, true);
        }
        #endregion M C Use

        // 입력, 출력 체크
        public override void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
            // Builds one check result tagged eFaultTime and adds it only if the YES output has no
            // connections.
            CModuleBase.CCheckRes cCheckRes = new CCheckRes(this);
            CSubOutPin cSubOutPin = null;
            cCheckRes.nCheckFunc = (int)ECheckFunc.eFaultTime;

            // The pin is found by its module-type id through GetSubOutPinIndex, not by list
            // position.
            cSubOutPin = GetSubOutPin(GetSubOutPinIndex((int)EModuleType.eResetLogic_Automatic_YES));
            if (0 == cSubOutPin.m_ListPinConnected.Count)
                listCheckRes.Add(cCheckRes.AddError(m_ID, ECategory.eFB, ECheckItem.eUnconnectedSubOutPin, EModuleType.eResetLogic_Automatic_YES.ToString()));
        }
        #endregion 함수, 입력 값
    }
}
