/*
 * Inverting block: each Function call reads input pin 0, settles a result level, writes the
 * opposite level to Y and the result level to X, then refreshes both pins. The constructor fills
 * the category and the localized names, and UIInit only copies the title.
 */
using System.Xml.Serialization;







using LocalTool;
using System.Windows;
using System.Windows.Controls;
using SafConfigExInterface;
using SaftyRelay8901.Language;

namespace SaftyRelay8901.Database
{
    /// <summary>     Mod Type Not     /// </summary>
    public class CMod_Not : CModuleFunctionBlockControl
    {
        #region  초기화
        /// <summary>     // 생성합니다.     /// </summary>
        public CMod_Not() : base()
        {
            #region 카테고리에 들어가는 값
            // EModuleTypeName is indexed by offset from eDelayOn, so the difference selects this
            // block's entry.
            fillKeyValue.sCategory = EFunctionBlockControlType.eNot.ToString();
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eNot - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eNot);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eNot);
            #endregion
        }
        #endregion 초기화

        #region 함수, 입력 값
        /// <summary>      입력 핀 값을 반전하여 출력 핀으로 내보냅니다.     /// </summary>
        public override void Function(int time_ms)
        {
            #region Initial values given; difference between X and real value
            // Output 0 is Y and output 1 is X; the two are always set to opposite levels.
            cSubOutPinY = m_ListOutput[0];
            cSubOutPinX = m_ListOutput[1];

            // inpin holds the pin as an int; only the value 1 maps to cValueHigh below.
            int inpin = ToInt(cSubInPin0.GetValue());
            int outpin = inpin;

            // When the pin value equals cValueLast, the stored cValueLast becomes the result
            // instead of a value derived from inpin.
            if (cValueLast == cSubInPin0.GetValue())
            {
                cValueResult = cValueLast;
            }
            else
            {
                outpin = inpin;
                // Example: ToInt giving 1 yields cValueHigh, which the branch below turns into Y
                // low and X high.
                cValueResult = outpin == 1 ? cValueHigh : cValueLow;
            }
            #endregion

            #region Specify the values output from the output pin
			// 값 반전후 출력 값 내보내기
            if (cValueResult == cValueHigh)
            {
                // The inversion happens here: a High result drives Y low and X high.
                cSubOutPinY.SetValue(cValueLow);
                cSubOutPinX.SetValue(cValueHigh);
            }
            else
            {
                cSubOutPinY.SetValue(cValueHigh);
                cSubOutPinX.SetValue(cValueLow);
            }
            #endregion

            // Show is called after both SetValue calls, so each pin displays its final level for
            // this cycle.
            cSubOutPinY.Show();
            cSubOutPinX.Show();
        }
        #endregion 함수, 입력 값
        #region UI

        /// <summary>    유아이 값 입력        /// </summary>
        public override void ValueInit()
        {
        }

        /// <summary>      유아이 값 입력    /// </summary>
        public override void UIInit()
        {
            Title = (uParam[(int)EUIParamIndex.eTitle].strCallValue);
        }
        #endregion UI 
    }
}
