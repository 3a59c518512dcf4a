






/*
 * XNOR block: Function XORs input pin 0 with each further input when pin 0 differs from
 * cValueLast, then inverts the mapping so an even count of ones gives High. It drives Y with that
 * level and X with its complement, then refreshes both pins. The constructor registers the
 * category and names, and UIInit copies the title.
 */
using LocalTool;
using System.Windows;
using System.Windows.Controls;
using SafConfigExInterface;
using SaftyRelay8901.Language;

namespace SaftyRelay8901.Database
{
    /// <summary>    Mod Type Xnor2    /// </summary>
    public class CMod_Xnor2 : CModuleFunctionBlockControl
    {
        #region 초기화
        /// <summary>     생성합니다.      /// </summary>
        public CMod_Xnor2() : base()
        {
            #region 카테고리에 들어가는 값
            // EModuleTypeName is indexed by offset from eDelayOn, so the difference selects this
            // block's entry.
            fillKeyValue.sCategory = EFunctionBlockControlType.eXnor2.ToString();
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eXnor2 - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eXnor2);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eXnor2);
            #endregion
        }
        #endregion 초기화
        #region 함수, 입력 값
        /// <summary>     유아이 입력 값       /// </summary>
        public override void ValueInit()
        {
        }

        /// <summary>      유아이 값 입력     /// </summary>
        public override void UIInit()
        {
            Title = (uParam[(int)EUIParamIndex.eTitle].strCallValue);
        }

        /// <summary>      입력 핀 값들의 XNOR 결과를 출력 핀으로 내보냅니다.       /// </summary>
        public override void Function(int time_ms)
        {
            #region Initial values, X, real value
            // Output 0 is Y, which follows the result, and output 1 is X, which carries its
            // complement.
            cSubOutPinY = m_ListOutput[0];
            cSubOutPinX = m_ListOutput[1];

            //입력핀 값 가져옴 ( 1 or 0)            
            int inpin = ToInt(cSubInPin0.GetValue());
            // outpin is only overwritten inside the else branch; when that branch is skipped, it
            // plays no part.
            int outpin = inpin;

            // If pin 0 equals cValueLast, the other inputs are skipped and cValueLast becomes the
            // result.
            if (cValueLast == cSubInPin0.GetValue())
            {
                cValueResult = cValueLast;
            }
            else
            {
                // Index 0 is already in inpin, so the loop starts at 1 and XORs in every remaining
                // entry of m_ListInput.
                for (int i = 1; i < m_ListInput.Count; i++)
                {
                    inpin = inpin ^ ToInt(m_ListInput[i].GetValue());
                }

                outpin = inpin;

                // The reversed mapping is what makes this XNOR. Example: 1 ^ 1 = 0 gives
                // cValueHigh, and 1 ^ 0 = 1 gives cValueLow.
                cValueResult = outpin == 1 ? cValueLow : cValueHigh;
            }
            #endregion

            #region Write values to the output pin
            //1이면 cValue[1] (High) 반환 , 0이면 cValue[0] (LOW) 반환
            if (cValueResult == cValueHigh)
            {
                // Y takes the result level and X the opposite one.
                cSubOutPinY.SetValue(cValueHigh);
                cSubOutPinX.SetValue(cValueLow);
            }
            else
            {
                cSubOutPinY.SetValue(cValueLow);
                cSubOutPinX.SetValue(cValueHigh);
            }
            #endregion

            // Both pins are shown only after both values are written.
            cSubOutPinY.Show();
            cSubOutPinX.Show();
        }
        #endregion 함수, 입력 값

    }
}
