/*
 * Implements a two-hand control block: each Function call first debounces both button inputs into
 * stable levels, then advances a five-state machine on those stable levels, and drives the YES
 * output high and the NO output low only while that machine sits in eOperate. Debounce progress,
 * stable levels and timer starts live in fields, so they carry over between calls, and ValueInit
 * must run before the first cycle to put every machine in its resting state. In synchronization
 * mode the second button must become stable within eDoublehandDelay ms of the first. SelfCheck
 * reports a YES output with no connections.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;







using LocalTool;
using System.Windows.Controls;
using SafConfigExInterface;
using SaftyRelay8901.Language;
namespace SaftyRelay8901.Database
{
    /// <summary>      Mod Type DoubleHandLogic       /// </summary>
    public class CMod_DoubleHandLogic : CModuleFunctionBlockControl
    {
		/// <summary>    버튼 쓰는 상태 (눌렸을 때, 뗐을 때, 대기중일 때)       /// </summary>
        private enum FSM_Button
        {
            eRisingEdge_ing,
            eFallingEdge_ing,
            eStandingBy
        }

		
        /// <summary>
        /// States of the two-hand sequence; e1Down and e2Down record which button became stable
        /// first, but Function handles both in one shared case.
        /// </summary>
        private enum FSM_Doublehand
        {
            eIdle,
            eReady,
            e1Down,
            e2Down,
            eOperate
        }
        /// <summary>
        /// Starts as eIdle, the first member; ValueInit sets it to eIdle again.
        /// </summary>
        FSM_Doublehand fsm = new FSM_Doublehand();
        /// <summary>
        /// new FSM_Button() yields eRisingEdge_ing, the first member, not eStandingBy, which is why
        /// ValueInit resets fsm1 and fsm2.
        /// </summary>
        FSM_Button fsm1 = new FSM_Button();
        FSM_Button fsm2 = new FSM_Button();
        /// <summary>
        /// Debounced stable levels of buttons 1 and 2; the state machine in Function reads only
        /// these, never the raw pin values.
        /// </summary>
        bool bLastXIn1 = false;
        bool bLastXIn2 = false;
        /// <summary>
        /// time_ms at which the first button became stable, compared with eDoublehandDelay while in
        /// e1Down or e2Down.
        /// </summary>
        private int timeCountStart = 0;   // 동기 시간의 시작
        private int timeCountStart1 = 0;  // 버튼 1, 2 디바운스의 시작
        private int timeCountStart2 = 0;

        #region 초기화
        /// <summary>      생성합니다.      /// </summary>
        public CMod_DoubleHandLogic() : base()
        {
            #region 카테고리에 들어가는 값
            // EModuleTypeName is indexed by offset from eDelayOn, so the difference selects this
            // block's entry.
            fillKeyValue.sCategory = EFunctionBlockControlType.eDoubleHandLogic.ToString();
            fillKeyValue.sModule = EModuleTypeName[(int)EModuleType.eDoubleHand - (int)EModuleType.eDelayOn];
            fillKeyValue.sFBKorName = ConvertSaftyLanguage.Instance().GetModuleLanguage(ESaftyModule.eDoubleHand);
            fillKeyValue.sFBEngName = ConvertSaftyLanguage.Instance().GetModuleEngLanguage(ESaftyModule.eDoubleHand);
            #endregion
        }
        #endregion 초기화

        #region 함수, 입력 값
        /// <summary>      값 입력       /// </summary>
        public override void ValueInit()
       {            
            // Defaults: a 100 ms window and option "0", which Function reads as synchronization
            // mode.
            InitUIValue((int)EUIParamIndex.eDoublehandDelay, "100");
            InitUIValue((int)EUIParamIndex.eDoublehandOption, "0");
			
            fsm = FSM_Doublehand.eIdle;
            fsm1 = FSM_Button.eStandingBy;
            fsm2 = FSM_Button.eStandingBy;
        }

        /// <summary>     파라미터 초기화      /// </summary>
        public override void UIInit()
        {
            Title = (uParam[(int)EUIParamIndex.eTitle].strCallValue);
            strValue_Input = uParam[(int)EUIParamIndex.eDoublehandDelay].strCallValue;
            // Convert.ToInt32 throws on a non-numeric string; values other than 0 and 1 are only
            // logged and leave sDoubleHandOption unchanged.
            int nIndexCombo = Convert.ToInt32(uParam[(int)EUIParamIndex.eDoublehandOption].strCallValue);
            if (0 == nIndexCombo)
            {
                sDoubleHandOption = "Synchronization";
            }
            else if (1 == nIndexCombo)
            {
                sDoubleHandOption = "Non-synchronization";
            }
            else
            {
                WriteLog.instance.WriteError("Double hand combo box value is invalid");
            }
        }

        /// <summary>      fsm으로 상태 바꿔주며 출력 값 보내주기: 두 버튼을 모두 뗀 뒤 (동기 옵션이면 eDoublehandDelay ms 안에) 둘 다 누르면 YES, 하나라도 떼면 끝     /// </summary>
        public override void Function(int time_ms)
        {
            // Output index 0 is YES and index 1 is NO; they are always written as complements
            // below.
            cSubOutPinY = m_ListOutput[0];	//출력 YES
            cSubOutPinX = m_ListOutput[1];	//출력 NO
            // 버튼 1, 2 (50 ms 디바운스)
            Debounce(IsHigh(cSubInPin0.GetValue()), ref fsm1, ref bLastXIn1, ref timeCountStart1, time_ms);
            Debounce(IsHigh(cSubInPin1.GetValue()), ref fsm2, ref bLastXIn2, ref timeCountStart2, time_ms);
            // Both settings are re-read from uParam on every call, so edits apply on the next
            // cycle; only the exact string "0" selects synchronization.
            bool bSync = uParam[(int)EUIParamIndex.eDoublehandOption].strCallValue == "0";
            int timeSync = Convert.ToInt32(uParam[(int)EUIParamIndex.eDoublehandDelay].strCallValue);

            switch (fsm)
            {
                case FSM_Doublehand.eIdle: // 두 버튼을 모두 떼야 다시 준비됨
                    // Requiring both buttons released before eReady means a button still held from
                    // the last operation cannot start a new one.
                    if (!bLastXIn1 && !bLastXIn2)
                        fsm = FSM_Doublehand.eReady;
                    break;
                case FSM_Doublehand.eReady:
                    // Both buttons becoming stable in the same cycle go straight to eOperate with
                    // no timing check.
                    if (bLastXIn1 && bLastXIn2)
                        fsm = FSM_Doublehand.eOperate;
                    else if (bLastXIn1 || bLastXIn2)
                    {
                        fsm = bLastXIn1 ? FSM_Doublehand.e1Down : FSM_Doublehand.e2Down;
                        // Opens the sync window at the moment the first button became stable.
                        timeCountStart = time_ms;
                    }
                    break;
                case FSM_Doublehand.e1Down:
                case FSM_Doublehand.e2Down:
                    // Example with delay 100: button 1 stable at 1000 ms and button 2 at 1080
                    // gives 80 <= 100 and eOperate; button 2 at 1120 gives 120 > 100 and eIdle, so
                    // both must be released before retrying. Releasing the single held button
                    // returns to eReady without that penalty.
                    if (bLastXIn1 && bLastXIn2)
                        fsm = (!bSync || time_ms - timeCountStart <= timeSync) ? FSM_Doublehand.eOperate : FSM_Doublehand.eIdle;
                    else if (!bLastXIn1 && !bLastXIn2)
                        fsm = FSM_Doublehand.eReady;
                    else if (bSync && time_ms - timeCountStart > timeSync) // 동기 시간 초과
                        fsm = FSM_Doublehand.eIdle;
                    break;
                case FSM_Doublehand.eOperate:
                    // Releasing either button ends the operation through eIdle, which again
                    // demands that both be released.
                    if (!bLastXIn1 || !bLastXIn2)
                        fsm = FSM_Doublehand.eIdle;
                    break;
            }

            // YES is high only in eOperate; NO always carries the opposite level.
            cSubOutPinY.SetValue(fsm == FSM_Doublehand.eOperate ? cValueHigh : cValueLow);
            cSubOutPinX.SetValue(fsm == FSM_Doublehand.eOperate ? cValueLow : cValueHigh);
            cSubOutPinY.Show();
            cSubOutPinX.Show();
        }

        /// <summary>    버튼 상태 bStable 은 입력이 50 ms 동안 변함없이 유지되어야 바뀜       /// </summary>
        private static void Debounce(bool bIn, ref FSM_Button fsmButton, ref bool bStable, ref int timeStart, int time_ms)
        {
            // Example: with bStable false, input high at 1000 ms moves to eRisingEdge_ing with
            // timeStart 1000; still high at 1050 sets bStable true. If the input falls back before
            // then, it equals bStable again, the pending edge is dropped, and the 50 ms count
            // restarts.
            if (bIn == bStable)
                fsmButton = FSM_Button.eStandingBy;
            else if (fsmButton == FSM_Button.eStandingBy)
            {
                // The timer starts on the first call that sees the new level.
                fsmButton = bIn ? FSM_Button.eRisingEdge_ing : FSM_Button.eFallingEdge_ing;
                timeStart = time_ms;
            }
            else if (time_ms - timeStart >= 50)
            {
                // Commits the new level only after the full 50 ms, then waits for the next change.
                bStable = bIn;
                fsmButton = FSM_Button.eStandingBy;
            }
        }

		// 입력, 출력을 검사할 폴트 체크
        public override void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
            // Adds a single error only when the YES output has no connections; the NO output and
            // the inputs are not examined here.
            CModuleBase.CCheckRes cCheckRes = new CCheckRes(this);
            CSubOutPin cSubOutPin = null;
            cCheckRes.nCheckFunc = (int)ECheckFunc.eFaultTime;

            cSubOutPin = GetSubOutPin(GetSubOutPinIndex((int)EModuleType.eDoubleHand_YES));
            if (0 == cSubOutPin.m_ListPinConnected.Count)
                listCheckRes.Add(cCheckRes.AddError(m_ID, ECategory.eFB, ECheckItem.eUnconnectedSubOutPin, EModuleType.eDoubleHand_YES.ToString()));
        }
        #endregion 함수, 입력 값
    }
}
