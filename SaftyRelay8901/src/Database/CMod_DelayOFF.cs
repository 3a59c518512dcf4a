/*
 * Simulates an off-delay block. Y follows the input high and stays high for eTimeDelayOFF
 * milliseconds after the input falls, and X is driven opposite. Function keeps edge and timer
 * state in fields across calls and measures time with the caller's time_ms. When the boundary flag
 * is set, Function only clamps the delay parameter and leaves the outputs unchanged.
 * CheckDalayValue validates delay text typed by the user and resets the box and the parameter to
 * fixed strings when the text is rejected.
 */
using System;







using LocalTool;
using System.Windows;
using System.Windows.Controls;
using SaftyRelay8901.Language;

namespace SaftyRelay8901.Database
{
    /// <summary>     Mod Type delayOff      /// </summary>
    public class CMod_DelayOFF : CModuleFunctionBlockControl
    {
        /// <summary>
        /// True only on the call where the input changes away from a High cValueLast; it restarts
        /// the timer.
        /// </summary>
        bool                    bFallingEdge            = false;
        /// <summary>
        /// Set the first time the input is seen high and never cleared here. Until then, a low
        /// input keeps Y low instead of running the delay.
        /// </summary>
        bool                    bLastInput0             = false;
        /// <summary>
        /// The time_ms of the latest falling edge; it is zeroed while the input is high.
        /// </summary>
        int                     timeCountStart          = 0;

        #region 초기화
        /// <summary>        생성합니다.    /// </summary>
        public CMod_DelayOFF() : base()
        {
            #region 카테고리에 들어가는 값
            fillKeyValue.sCategory = EFunctionBlockControlType.eDelayOff.ToString();
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eDelayOff - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eDelayOff);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eDelayOff);
            #endregion
        }
        #endregion 초기화

        #region 업데이트
        /// <summary>    시간 delay 곱하는 값을 설정합니다.      /// </summary>
        public bool CheckDalayValue(string strNewText, ref string strTrim)
        {
            int delay;
            bool bParsed = int.TryParse(strNewText, out delay);
            // strTrim echoes the text when it parses and is "0" otherwise, whatever the range
            // result.
            strTrim = bParsed ? strNewText : "0";

            // An integer below the minimum, or unparsable text, resets the first parameter box and
            // the stored value to "002"; an integer above the maximum resets them to "999". Each
            // reset returns false, and only an in-range integer returns true.
            if (bParsed)
            {
                if (delay < (int)EBoundaryInfo.eDelayRangeMin)
                {
                    GetParamTextBox()[0].Text = "002";
                    uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue = "002";
                    return false;
                }
                if (delay > (int)EBoundaryInfo.eDelayRangeMax)
                {
                    GetParamTextBox()[0].Text = "999";
                    uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue = "999";
                    return false;
                }
            }
            else
            {
                GetParamTextBox()[0].Text = "002";
                uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue = "002";
                return false;
            }
            return true;
        }
        #endregion 업데이트

        #region 함수, 입력 값
        /// <summary>      Check입력 핀으로 들어오는 값에 따라 Delay 시간 후 내보낼 출력 핀 값.      /// </summary>
        public override void Function(int time_ms)
        {
            cSubOutPinY = m_ListOutput[0];
            cSubOutPinX = m_ListOutput[1];

            #region Initial value given
            int timeCountEnd = 0;

            // cValueLast changes only when the input changes, so an edge is seen on a single call.
            if (cValueLast == cSubInPin0.GetValue())
            {
                bFallingEdge = false;
            }
            else
            {
                bFallingEdge = (cValueLast == cValueHigh);   // 由高变低
                cValueLast = cSubInPin0.GetValue();
            }
            // Restarting the timer at each fall measures the delay from the latest high-to-low
            // change. For example, a fall at 2000 ms with a delay of 150 keeps Y high through 2149
            // and drops it at 2150.
            if (bFallingEdge)
                timeCountStart = time_ms;

            timeCountEnd = time_ms;
            #endregion

            #region Range 설정
            // With the flag set, this call only checks the delay: an out-of-range value is
            // replaced by the nearer limit, padded to three digits, and the flag is cleared, while
            // an in-range value keeps the flag set. Convert.ToInt32 throws FormatException for
            // text that is not numeric.
            if (uParam[(int)EUIParamIndex.eBoundary1].bCheckValue)			// Range Boundary
            {

                if (Convert.ToInt32(uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue) < (int)EBoundaryInfo.eDelayRangeMin)
                {
                    uParam[(int)EUIParamIndex.eBoundary1].bCheckValue = false;
                    uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue = ((int)EBoundaryInfo.eDelayRangeMin).ToString("000");
                }
                else if (Convert.ToInt32(uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue) > (int)(EBoundaryInfo.eDelayRangeMax))
                {
                    uParam[(int)EUIParamIndex.eBoundary1].bCheckValue = false;
                    uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue = ((int)EBoundaryInfo.eDelayRangeMax).ToString("000");
                }
                else
                    uParam[(int)EUIParamIndex.eBoundary1].bCheckValue = true;
            }
            #endregion
            #region Output value Action
            else
            {
                #region Output according to time delay check

                if (cSubInPin0.GetValue() == cValueLow)
                {
                    // 输入变低后再保持 eTimeDelayOFF 毫秒；输入从未为高时不接通
                    if (!bLastInput0 || (timeCountEnd - timeCountStart) >= (Convert.ToInt32(uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue)))
                    {
                        // The delay counts as expired once the elapsed time equals the parameter,
                        // because the comparison above uses >=.
                        cSubOutPinY.SetValue(cValueLow);
                        cSubOutPinX.SetValue(cValueHigh);
                    }
                    else
                    {
                        cSubOutPinY.SetValue(cValueHigh);
                        cSubOutPinX.SetValue(cValueLow);
                    }
                }
                else
                {
                    // A high input arms bLastInput0, drives Y high at once and clears the timer.
                    bLastInput0 = true;
                    cSubOutPinY.SetValue(cValueHigh);
                    cSubOutPinX.SetValue(cValueLow);
                    timeCountStart = 0;
                    timeCountEnd = 0;
                }
                #endregion Output according to time delay check
            }
            // Both pins are redrawn on every call, including calls that only ran the boundary
            // check.
            cSubOutPinY.Show();
            cSubOutPinX.Show();
            #endregion
        }

        /// <summary>      초기값 설정     /// </summary>
        public override void ValueInit()
        {
            // New blocks start with an off-delay of 150 ms.
            InitUIValue((int)EUIParamIndex.eTimeDelayOFF, "150");
        }

        #endregion 함수, 입력 값

        #region UI
        /// <summary>      유아이 값 입력     /// </summary>
        public override void UIInit()
        {
            Title = (uParam[(int)EUIParamIndex.eTitle].strCallValue);
            strValue_Input = (uParam[(int)EUIParamIndex.eTimeDelayOFF].strCallValue);
        }
        #endregion UI
    }
}
