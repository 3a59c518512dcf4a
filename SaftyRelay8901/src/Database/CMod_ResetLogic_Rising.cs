/*
 * Reset block that fires on the rising edge of the reset input: each Function call compares input
 * pin 1 with its level from the previous call and passes the low-to-high transition as the trigger
 * to the inherited ResetLogic. ValueInit seeds eEdmTime and eEdmCheckFail, and SelfCheck reports a
 * YES output with no connections.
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
    /// <summary>     Mod Type ResetLogic_Rising      /// </summary>
    public class CMod_ResetLogic_Rising : CModuleFunctionBlockControl
    {
        /// <summary>
        /// Level of input pin 1 seen on the previous call; because it starts false, a pin already
        /// high on the first call counts as a rising edge.
        /// </summary>
        bool bLastXStart = false;
        #region 초기화
        public CMod_ResetLogic_Rising() : base()
        {
            #region 카테고리에 들어가는 값
            // EModuleTypeName is indexed by offset from eDelayOn, so the difference selects this
            // block's entry.
            fillKeyValue.sCategory = EFunctionBlockControlType.eResetLogicRising.ToString();
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eResetLogic_Rising - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eResetLogicRising);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eResetLogicRising);
            #endregion
        }
        #endregion 초기화

        #region 함수, 입력 값
         /// <summary>     유아이 값 입력       /// </summary>
        public override void ValueInit()
        {
            // Defaults are stored as strings: eEdmTime "1500" and eEdmCheckFail "0".
            InitUIValue((int)EUIParamIndex.eEdmTime, "1500");
            InitUIValue((int)EUIParamIndex.eEdmCheckFail, "0");
        }

        /// <summary>      유아이 값 초기화     /// </summary>
        public override void UIInit()
        {
            Title = (uParam[(int)EUIParamIndex.eTitle].strCallValue);
        }

        #region Me DO NOT
        /// <summary>      Mod Type ResetLogic_Rising：复位键（RST）的上升沿复位       /// </summary>
        public override void Function(int time_ms)
        {
            // Input pin 1 is the reset key.
            bool bRst = IsHigh(cSubInPin1.GetValue());
            // Example: low at call n and high at n+1 gives true once; still high at n+2 gives
            // false, so holding the key fires only one trigger.
            ResetLogic(time_ms, bRst && !bLastXStart);
            // Must follow ResetLogic so the edge test uses the previous cycle's level.
            bLastXStart = bRst;
        }
        
        #endregion Me DO NOT
		
		// 입력핀, 출력핀 체크
        public override void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
            // Adds one error tagged eFaultTime only if the YES output has no connections.
            CModuleBase.CCheckRes cCheckRes = new CCheckRes(this);
            CSubOutPin cSubOutPin = null;
            cCheckRes.nCheckFunc = (int)ECheckFunc.eFaultTime;

            cSubOutPin = GetSubOutPin(GetSubOutPinIndex((int)EModuleType.eResetLogic_Rising_YES));
            if (0 == cSubOutPin.m_ListPinConnected.Count)
                listCheckRes.Add(cCheckRes.AddError(m_ID, ECategory.eFB, ECheckItem.eUnconnectedSubOutPin, EModuleType.eResetLogic_Rising_YES.ToString()));
        }
        #endregion 입력 값
    }
}
