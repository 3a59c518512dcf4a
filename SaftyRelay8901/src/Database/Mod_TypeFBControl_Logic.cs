/*
 * Shared evaluation helpers for function blocks. Pin values are read as booleans, and ResetLogic
 * runs the reset state machine. Its state (bResetOn, bEdmFault, timeResetOn) lasts across calls,
 * so ResetLogic must be called on every step, with time_ms taken from one continuous clock.
 */
using System;

namespace SaftyRelay8901.Database
{
    /// <summary>
    /// 功能块运算共用的部分：管脚值的真假，复位逻辑
    /// </summary>
    public partial class CModuleFunctionBlockControl
    {
        /// <summary> 管脚值为高（1）时为真 </summary>
        protected static bool IsHigh(CValue cValue)
        {
            // Anything other than a boxed true, including null or a non-boolean value, counts as
            // low.
            return cValue != null && cValue.objValue is bool bValue && bValue;
        }

        /// <summary> 管脚值 → 1 / 0 </summary>
        protected static int ToInt(CValue cValue)
        {
            return IsHigh(cValue) ? 1 : 0;
        }

        /// <summary> 复位逻辑：输出是否接通、EDM 是否超时、接通的时刻 </summary>
        bool bResetOn;
        bool bEdmFault;
        int timeResetOn;

        /// <summary>
        /// 复位逻辑（输入 IN … EDM，EDM 为最后一个输入）：IN 为高且 bStart（自动复位恒为真，手动复位为复位键的沿）时接通 Y；
        /// IN 为低即断开。EDM 检查（eEdmCheckFail 为 1）时，EDM（接触器常闭反馈）为高才能接通，
        /// 接通后 eEdmTime 毫秒内 EDM 须变低，否则断开并锁住，直到 IN 变低
        /// </summary>
        protected void ResetLogic(int time_ms, bool bStart)
        {
            cSubOutPinY = m_ListOutput[0];
            cSubOutPinX = m_ListOutput[1];
            bool bIn = IsHigh(cSubInPin0.GetValue());
            bool bEdmCheck = uParam[(int)EUIParamIndex.eEdmCheckFail].strCallValue == "1";
            // EDM is read from the last input, so this works whatever number of inputs the block
            // has.
            bool bEdm = IsHigh(m_ListInput[m_ListInput.Count - 1].GetValue());

            if (!bIn)
            {
                // A low IN is the only branch that clears the EDM fault latch, so once a fault is
                // set it blocks switching on again until IN drops.
                bResetOn = false;
                bEdmFault = false;
            }
            else if (!bResetOn && !bEdmFault && bStart && (!bEdmCheck || bEdm))
            {
                bResetOn = true;
                timeResetOn = time_ms;
            }
            else if (bResetOn && bEdmCheck && bEdm && time_ms - timeResetOn >= Convert.ToInt32(uParam[(int)EUIParamIndex.eEdmTime].strCallValue))
            {
                // Example: with eEdmTime "500", switched on at 1000 ms and EDM still high at 1500
                // ms, Y goes low and the fault latches. Convert.ToInt32 is only reached in this
                // situation, and it throws if the text is not a number.
                bResetOn = false;
                bEdmFault = true;
            }

            cSubOutPinY.SetValue(bResetOn ? cValueHigh : cValueLow);
            // X is always the inverse of Y.
            cSubOutPinX.SetValue(bResetOn ? cValueLow : cValueHigh);
            cSubOutPinY.Show();
            cSubOutPinX.Show();
        }
    }
}
