/*
 * Reset block that fires on the falling edge of the reset input: each Function call compares input
 * pin 1 with its level from the previous call and passes the high-to-low transition as the trigger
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
    /// <summary>     Mod Type ResetLogic_Falling      /// </summary>
    public class CMod_ResetLogic_Falling : CModuleFunctionBlockControl
    {
        /// <summary>
        /// Level of input pin 1 seen on the previous call; starting false means a pin that is low
        /// from the start never fires.
        /// </summary>
        bool bLastXStart = false;
        #region 초기화
        /// <summary>     생성합니다.     /// </summary>
        public CMod_ResetLogic_Falling() : base()
        {
            #region 카테고리에 들어가는 값
            // EModuleTypeName is indexed by offset from eDelayOn, so the difference selects this
            // block's entry.
            fillKeyValue.sCategory = EFunctionBlockControlType.eResetLogicFalling.ToString();
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eResetLogic_Falling - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eResetLogicFalling);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eResetLogicFalling);
            #endregion
        }
        #endregion 초기화

        #region 함수, 입력 값
        /// <summary>      유아이 값 설정        /// </summary>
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
        /// <summary>      Mod Type ResetLogic_Falling：复位键（RST）的下降沿复位      /// </summary>
        public override void Function(int time_ms)
        {
            // Input pin 1 is the reset key.
            bool bRst = IsHigh(cSubInPin1.GetValue());
            // The trigger is true only on the call where the pin goes from high to low. Example:
            // high at call n and low at n+1 gives true once; still low at n+2 gives false.
            ResetLogic(time_ms, !bRst && bLastXStart);
            // Updated after ResetLogic so the test above compares against the previous cycle's
            // level.
            bLastXStart = bRst;
        }
        #endregion Me DO NOT

        #region 모듈 연결끊에 대한 체크
        // 이 기능은 check error를 통해 사전에 제거하도록 함.
        /// <summary>      입력 출력 핀 체크        /// </summary>
        public override void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
            // Adds one error tagged eFaultTime only if the YES output has no connections.
            CModuleBase.CCheckRes cCheckRes = new CCheckRes(this);
            CSubOutPin cSubOutPin = null;
            cCheckRes.nCheckFunc = (int)ECheckFunc.eFaultTime;

            cSubOutPin = GetSubOutPin(GetSubOutPinIndex((int)EModuleType.eResetLogic_Falling_YES));
            if (0 == cSubOutPin.m_ListPinConnected.Count)
                listCheckRes.Add(cCheckRes.AddError(m_ID, ECategory.eFB, ECheckItem.eUnconnectedSubOutPin, EModuleType.eResetLogic_Falling_YES.ToString()));
        }
        #endregion
        #endregion
    }
}
