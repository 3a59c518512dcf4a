/*
 * Simulates an on-delay block. Y goes high only after the input has been high for eTimeDelayON
 * milliseconds, and drops as soon as the input goes low; X is driven opposite. Function keeps edge
 * and timer state in fields across calls and reads time from the caller's time_ms. When the
 * boundary flag is set, Function only clamps the delay parameter and leaves the outputs alone.
 * CheckDalayValue validates typed delay text with fixed reset values.
 */
using System;







using LocalTool;
using System.Windows;
using System.Windows.Controls;
using SaftyRelay8901.Language;

namespace SaftyRelay8901.Database
{
    // Mod_Type_DalayON
    /// <summary>     Mod Type delayOn     /// </summary>
    public class CMod_DelayON : CModuleFunctionBlockControl
    {
        /// <summary>
        /// True only on the call where the input changes to High.
        /// </summary>
        bool                    bRisingEdge             = false;
        /// <summary>
        /// Holds the previous call's bRisingEdge; the timer starts on a rising edge unless the
        /// previous call also saw one.
        /// </summary>
        bool                    bLastInput0             = false;
        /// <summary>
        /// The time_ms at which the input last rose; zeroed while the input is low.
        /// </summary>
        int                     timeCountStart          = 0;
        #region 초기화
        /// <summary>      생성합니다.    /// </summary>
        public CMod_DelayON() : base()
        {
            #region 카테고리에 들어가는 값
            fillKeyValue.sCategory = EFunctionBlockControlType.eDelayOn.ToString();
            // eDelayOn is the base of the type-name table, so this block is entry 0.
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eDelayOn - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eDelayOn);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eDelayOn);
            #endregion
        }
        #endregion 초기화

        #region 업데이트
        /// <summary>    시간 delay 곱하는 값을 설정합니다.      /// </summary>
        public bool CheckDalayValue(string strNewText, ref string strTrim)
        {
            int delay;
            bool bParsed = int.TryParse(strNewText, out delay);
            // strTrim returns the typed text when it parses, and "0" otherwise, independent of the
            // range check.
            strTrim = bParsed ? strNewText : "0";

            // Too small or unparsable input resets the first text box and the parameter to "002",
            // and too large input resets them to "999"; each of these returns false, and only an
            // in-range integer returns true.
            if (bParsed)
            {
                if (delay < (int)EBoundaryInfo.eDelayRangeMin)
                {
                    GetParamTextBox()[0].Text = "002";                    
                    uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue = "002";
                    return false;
                }
                if (delay > (int)EBoundaryInfo.eDelayRangeMax)
                {
                    GetParamTextBox()[0].Text = "999";
                    uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue = "999";
                    return false;
                }                
            }
            else
            {
                GetParamTextBox()[0].Text = "002";
                uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue = "002";
                return false;
            }
            return true;
        }
        #endregion 업데이트

        #region 함수, 입력 값
        /// <summary>      Check입력 핀으로 들어오는 값에 따라 Delay 시간 후 내보낼 출력 핀 값.      /// </summary>
        public override void Function(int time_ms)
        {
            #region Initial value given; Differ between X and real value
            cSubOutPinY = m_ListOutput[0];
            cSubOutPinX = m_ListOutput[1];

            int timeCountEnd = 0;
            
            //중복된 값 Check
            if (cValueLast == cSubInPin0.GetValue())
            {
                bRisingEdge = false;
            }
            else
            {
                // A change counts as rising only when the new value is High; a change to Low only
                // updates cValueLast.
                bRisingEdge = (cSubInPin0.GetValue() == cValueHigh);
                cValueLast = cSubInPin0.GetValue();
            }
            if (!bLastInput0 && bRisingEdge)
                timeCountStart = time_ms;

            // Copying the edge flag means bLastInput0 is true only on the call right after a rise.
            bLastInput0 = bRisingEdge;
            timeCountEnd = time_ms;

            //Range 설정
            if (uParam[(int)EUIParamIndex.eBoundary1].bCheckValue)			// Range Boundary
            {

                // In this branch, a delay outside the limits is replaced by the nearer limit
                // formatted as "000" and the flag is cleared, while an in-range delay keeps the
                // flag set. The outputs are not touched, and Convert.ToInt32 throws
                // FormatException on non-numeric text.
                if (Convert.ToInt32(uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue) < (int)EBoundaryInfo.eDelayRangeMin)
                {
                    uParam[(int)EUIParamIndex.eBoundary1].bCheckValue = false;
                    uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue = ((int)EBoundaryInfo.eDelayRangeMin).ToString("000");
                }
                else if (Convert.ToInt32(uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue) > (int)(EBoundaryInfo.eDelayRangeMax))
                {
                    uParam[(int)EUIParamIndex.eBoundary1].bCheckValue = false;
                    uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue = ((int)EBoundaryInfo.eDelayRangeMax).ToString("000");
                }
                else
                    uParam[(int)EUIParamIndex.eBoundary1].bCheckValue = true;
            }
            //Delay값 설정
            #endregion

            #region Action for output value after delay time comparison
            else
            {

                if (cSubInPin0.GetValue() == cValueHigh)
                {
                    // For example, if the input rises at 1000 ms with a delay of 150, a call at
                    // 1100 keeps Y low, and from 1150 Y is high while the input stays high.
                    if ((timeCountEnd - timeCountStart) >= (Convert.ToInt32(uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue)))
                    {
                        cSubOutPinY.SetValue(cValueHigh);
                        cSubOutPinX.SetValue(cValueLow);
                    }
                    else
                    {
                        cSubOutPinY.SetValue(cValueLow);
                        cSubOutPinX.SetValue(cValueHigh);
                    }
                }
                else
                {
                    // A low input drops Y immediately and zeroes the start time, so the next rise
                    // is timed from scratch.
                    cSubOutPinY.SetValue(cValueLow);
                    cSubOutPinX.SetValue(cValueHigh);
                    timeCountStart = 0;
                    timeCountEnd = 0;
                }
            }
            cSubOutPinY.Show();
            cSubOutPinX.Show();
            #endregion Action for output value after delay time comparison
        }
        /// <summary>      유아이 입력 값     /// </summary>
        public override void ValueInit()
        {
            // New blocks start with an on-delay of 999 ms.
            InitUIValue((int)EUIParamIndex.eTimeDelayON, "999");
        }

        #endregion 함수, 입력 값

        #region UI
        /// <summary>      유아이 값 입력     /// </summary>
        public override void UIInit()
        {
            Title = (uParam[(int)EUIParamIndex.eTitle].strCallValue);
            strValue_Input = (uParam[(int)EUIParamIndex.eTimeDelayON].strCallValue);
        }
        #endregion UI 
    }
}
