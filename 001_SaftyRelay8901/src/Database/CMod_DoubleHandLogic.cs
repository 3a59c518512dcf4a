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

		
        private enum FSM_Doublehand
        {
            eIdle,
            eReady,
            e1Down,
            e2Down,
            eOperate
        }
        FSM_Doublehand fsm = new FSM_Doublehand();
        FSM_Button fsm1 = new FSM_Button();
        FSM_Button fsm2 = new FSM_Button();
        bool bLastXIn1 = false;
        bool bLastXIn2 = false;
        private int timeCountStart = 0;

        #region 초기화
        /// <summary>      생성합니다.      /// </summary>
        public CMod_DoubleHandLogic() : base()
        {
            #region 카테고리에 들어가는 값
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

        /// <summary>      fsm으로 상태 바꿔주며 출력 값 보내주기     /// </summary>
        public override void Function(int time_ms)
        {
            cSubOutPinY = new CSubOutPin_FBControl();	//출력 YES
            cSubOutPinX = new CSubOutPin_FBControl();	//출력 NO
			// 입력 핀 ( 버튼, 시간, 동시 or 비동시 )
            CValue Xin1 = cSubInPin0.GetValue(); // Button 1
            CValue Xin2 = cSubInPin1.GetValue(); // Button 2
            int timeCountEnd = 0;
            bool bEqual = false;
            bEqual = canEqual(Xin1, Xin2);
            bool bMatchFsmCheck = false; // 상태가 변했는지 체크하는 bool 값

			// Xin1이 마지막 이력 값과 다르면 출력 중단
            if (!bEqual)
            {
                cSubOutPinY.SetValue(cValueLow);
                cSubOutPinX.SetValue(cValueHigh);

                cSubOutPinY.Show();
                cSubOutPinX.Show();

                return;
            }

            if (cValueLast == Xin1 && cValueLastXIn2 == Xin2)
            {
                Xin1 = cValueLast;
                Xin2 = cValueLastXIn2;
            }
            else
            {
                cValueLast = Xin1;
                cValueLastXIn2 = Xin2;
            }

			// Xin1 , Xin2를 검사해서 버튼 상태 설정. (중복된 값 검사, 버튼 값 설정)
            bLastXIn1 = (Xin1 == cValueHigh);
            bLastXIn2 = (Xin2 == cValueHigh);

            bLastXIn1 = Xin1 == cValueHigh ? true : false;
            bLastXIn2 = Xin2 == cValueHigh ? true : false;
            switch (fsm1) // 이전 버튼 1이 눌렸으면 시간 눌린 시간 체크
            {
                case FSM_Button.eRisingEdge_ing:
                    timeCountEnd = time_ms - timeCountStart;
                    if (timeCountEnd >= 50)
                    {
                        timeCountStart = time_ms;
                        fsm1 = FSM_Button.eFallingEdge_ing;
						bMatchFsmCheck = true;
                    }
                    break;
                case FSM_Button.eFallingEdge_ing:
                    timeCountEnd = time_ms - timeCountStart;
                    if (timeCountEnd == 0)
                    {
                        timeCountStart = time_ms;
                    }
                    if (timeCountEnd >= 50)
                    {
                        timeCountStart = time_ms;
                        fsm1 = FSM_Button.eStandingBy;
						bMatchFsmCheck = true;
                    }
                    break;
            }
            // 버튼 2가 눌렸으면 시간 눌린 시간 체크
            switch (fsm2)
            {
                case FSM_Button.eRisingEdge_ing:
                    timeCountEnd = time_ms - timeCountStart;
                    if (timeCountEnd >= 50)
                    {
                        timeCountStart = time_ms;
                        fsm2 = FSM_Button.eFallingEdge_ing;
						bMatchFsmCheck = true;
                    }
                    break;
                case FSM_Button.eFallingEdge_ing:
                    timeCountEnd = time_ms - timeCountStart;
                    if (timeCountEnd == 0)
                    {
                        timeCountStart = time_ms;
                    }
                    if (timeCountEnd >= 50)
                    {
                        timeCountStart = time_ms;
                        fsm2 = FSM_Button.eStandingBy;
						bMatchFsmCheck = true;
                    }
                    break;
            }

			// 입력 버튼 3가지 버튼에 따라 FSM 상태 변화
			// eIdle, eReady, e1Down, e2Down, eOperate
            switch (fsm)
            {
                case FSM_Doublehand.eIdle: // 처음 상태
					// 버튼 2개중 하나라도 눌렸으면 -> Ready 상태로 바꿔줌
                    if (bLastXIn1 == true || bLastXIn2 == true)
                    {
                        fsm = FSM_Doublehand.eReady;
						bMatchFsmCheck = true;
                        timeCountStart = time_ms;
                        break;
                    }
					// 하나라도 true면 리턴 상태로
                    if (Xin1 == cValueTrue || Xin2 == cValueTrue)
                    {
                        cSubOutPinY.SetValue(cValueLow);
                        cSubOutPinX.SetValue(cValueHigh);
                        cSubOutPinY.Show();
                        cSubOutPinX.Show();
                        return;
                    }
                    break;
                case FSM_Doublehand.eReady:
					// 버튼 1,2가 눌런 상태로 바뀜.
                    if (fsm1 == FSM_Button.eFallingEdge_ing)
                    {
                        fsm = FSM_Doublehand.e1Down;
						bMatchFsmCheck = true;
                        timeCountStart = time_ms;
                        break;
                    }
                    else if (fsm2 == FSM_Button.eFallingEdge_ing)
                    {
                        fsm = FSM_Doublehand.e2Down;
						bMatchFsmCheck = true;
                        timeCountStart = time_ms;
                        break;
                    }
                    else
                    {
                        fsm = FSM_Doublehand.eIdle;
						bMatchFsmCheck = true;
                        timeCountStart = time_ms;
                        break;
                    }
                case FSM_Doublehand.e1Down:
                    if (fsm2 == FSM_Button.eRisingEdge_ing)
                    {
                        timeCountEnd = time_ms - timeCountStart;
                        if (timeCountEnd <= Convert.ToInt32(uParam[(int)EUIParamIndex.eDoublehandDelay].strCallValue))
                        {
                            fsm = FSM_Doublehand.eOperate;
							bMatchFsmCheck = true;
                            break;
                        }
                    }
					// 시간 측정
                    timeCountEnd = time_ms - timeCountStart;
                    if (timeCountEnd >= Convert.ToInt32(uParam[(int)EUIParamIndex.eDoublehandDelay].strCallValue))
                    {
                        fsm = FSM_Doublehand.eIdle;
						bMatchFsmCheck = true;
                        timeCountStart = time_ms;
                    }
                    break;
                case FSM_Doublehand.e2Down:
                    if (fsm1 == FSM_Button.eRisingEdge_ing)
                    {
                        timeCountEnd = time_ms - timeCountStart;
                        if (timeCountEnd <= Convert.ToInt32(uParam[(int)EUIParamIndex.eDoublehandDelay].strCallValue))
                        {
                            fsm = FSM_Doublehand.eOperate;
							bMatchFsmCheck = true;
                            break;
                        }
                    }
					// 시간 측정
                    timeCountEnd = time_ms - timeCountStart;
                    if (timeCountEnd >= Convert.ToInt32(uParam[(int)EUIParamIndex.eDoublehandDelay].strCallValue))
                    {
                        fsm = FSM_Doublehand.eIdle;
						bMatchFsmCheck = true;
                        timeCountStart = time_ms;
                    }
                    break;
                case FSM_Doublehand.eOperate:
                    if (bLastXIn1 == false && bLastXIn2 == false)
                    {
                        fsm = FSM_Doublehand.eIdle;
						bMatchFsmCheck = true;
                        timeCountStart = time_ms;
                        break;
                    }
                    break;
            }
			// 상태변경이 있으면 바꾼 상태에 맞게 출력
            if (bMatchFsmCheck)
            {
                if (fsm == FSM_Doublehand.eOperate)
                {
                    cSubOutPinY.SetValue(cValueHigh);
                    cSubOutPinX.SetValue(cValueLow);
                    cSubOutPinY.Show();
                    cSubOutPinX.Show();
                }
                else
                {
                    cSubOutPinY.SetValue(cValueLow);
                    cSubOutPinX.SetValue(cValueHigh);
                    cSubOutPinY.Show();
                    cSubOutPinX.Show();
                }
            }

        }

		// 입력, 출력을 검사할 폴트 체크
        public override void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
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
