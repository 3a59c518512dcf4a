






/*
 * OR block over every input in m_ListInput: Function starts from input pin 0 and, when that
 * differs from cValueLast, ORs in each further input. It maps the result to a high or low level,
 * writes it to Y and its complement to X, and refreshes both pins. The constructor registers the
 * category and names, and UIInit copies the title.
 */
using LocalTool;
using System.Windows;
using System.Windows.Controls;
using SafConfigExInterface;
using SaftyRelay8901.Language;

namespace SaftyRelay8901.Database
{
    /// <summary>   Mod Type Or3        /// </summary>
    public class CMod_Or3 : CModuleFunctionBlockControl
    {
        #region 초기화
        /// <summary>     생성합니다.     /// </summary>
        public CMod_Or3() : base()
        {
            #region 카테고리에 들어가는 값
            // EModuleTypeName is indexed by offset from eDelayOn, so the difference selects this
            // block's entry.
            fillKeyValue.sCategory = EFunctionBlockControlType.eOr3.ToString();
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eOr3 - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eOr3);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eOr3);
            #endregion
        }
        #endregion 초기화

        #region 함수, 입력 값
        /// <summary>      입력 핀 값들의 OR 결과를 출력 핀으로 내보냅니다.      /// </summary>
        public override void Function(int time_ms)
        {
            #region Initial value given
            // Output 0 is Y, which follows the result, and output 1 is X, which carries its
            // complement.
            cSubOutPinY = m_ListOutput[0];
            cSubOutPinX = m_ListOutput[1];

            int inpin = ToInt(cSubInPin0.GetValue());
            int outpin = inpin;

            // If pin 0 equals cValueLast, the other inputs are skipped and cValueLast is taken as
            // the result.
            if (cValueLast == cSubInPin0.GetValue())
            {
                cValueResult = cValueLast;
            }
            else
            {
                // Index 0 is already in inpin, so the loop starts at 1 and covers all remaining
                // inputs.
                for (int i = 1; i < m_ListInput.Count; i++)
                {
                    inpin = inpin | ToInt(m_ListInput[i].GetValue());
                }

                outpin = inpin;
                // Example with three inputs: 0 | 0 | 1 = 1 gives cValueHigh, and 0 | 0 | 0 gives
                // cValueLow; any value other than exactly 1 maps to low.
                cValueResult = outpin == 1 ? cValueHigh : cValueLow;
            }
            #endregion

            #region Specify values to write to the pin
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

        #region UI
        /// <summary>     유아이 값 입력      /// </summary>
        public override void ValueInit()
        {
        }

        /// <summary>      유아이 값 초기화      /// </summary>
        public override void UIInit()
        {
            Title = (uParam[(int)EUIParamIndex.eTitle].strCallValue);
        }
        #endregion UI 
    }
}
