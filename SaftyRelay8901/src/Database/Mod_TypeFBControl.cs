/*
 * Holds the function-block module types, with pins that fall back to a low value, unlinking of all
 * pin connections, and a list of three strings ordered as parameter 1, parameter 2, title. Loaded
 * strings enter through ParamTransFromStringArray, which fills that list and passes it to
 * SetContentParam. SetContentParam clones the list, writes the values back into uParam at the
 * indices in m_listParamIndex, builds editable Parameter items through NewParameter and refreshes
 * the UI. ParamTransToStringArray writes the same three strings out in the same order.
 * m_listParamIndex is computed on the first SetContentParam call and reused after that.
 */
using System;
using System.Collections.Generic;

using System.Windows.Controls;



using LocalTool;


using System.Xml.Schema;
using System.Collections.ObjectModel;
using System.Linq;


using SaftyRelay8901.Language;

using Newtonsoft.Json;

namespace SaftyRelay8901.Database
{
    public class CModuleBase_FBControl : CModuleBase
    {
        #region constructor
        /// <summary>
        /// Function blocks run in the main phase and have a fixed connection count, and
        /// CModuleFunctionBlockControl inherits these settings through this constructor.
        /// </summary>
        public CModuleBase_FBControl() : base()
        {
            moduleType = EModuleType.eFunctionBlock;
            phaseType = EPhaseType.eMain;

            bModifiableConnectCount = false;
        }
        #endregion constructor
    }
    public partial class CModuleFunctionBlockControl : CModuleBase_FBControl
    {
        #region private

        /// <summary> 그리드에 들어가는 텍스트 박스들의 리스트 </summary>
        List<TextBox> listParamTextbox = new List<TextBox>();

        /// <summary>
        /// Returns the field itself, so callers that add or remove boxes change this module's own
        /// list.
        /// </summary>
        public List<TextBox> GetParamTextBox()
        {
            return listParamTextbox;
        }

        /// <summary> 그림을 그릴 높이값 설정 </summary>
        List<int> wholeheightList;
        #endregion
        #region Class
        public class CSubOutPin_FBControl : CModuleBase.CSubOutPin
        {
            public override CValue GetValue()
            {
                // An output pin with no value of its own reports cValueLow rather than null.
                return m_Value ?? cValueLow;
            }
        }
        public class CSubInPin_FBControl : CModuleBase.CSubInPin
        {
            public override CValue GetValue()
            {
                // The pin's own value wins over the connected pin, which is only asked when
                // m_Value is null; an unconnected pin with no value reads cValueLow.
                if ((null != m_cPinConnected) && (m_Value == null))
                {
                    return m_cPinConnected.GetValue();
                }
                else if (m_Value != null)
                {
                    return m_Value;
                }
                else
                {
                    return cValueLow;
                }
            }
        }

        #region Parameters
        /// <summary>
        /// m_ParameterValueLsit holds three strings in the order parameter 1, parameter 2, title,
        /// and it stays null until ParamTransFromStringArray or SetContentParam fills it.
        /// </summary>
        [Serializable]
        public class CParam_FB : CModuleBase.CParam
        {
            /// <summary>  파라미터 값에 리스트를 저장합니다.  </summary>
            public ObservableCollection<string> m_ParameterValueLsit = null;
            /// <summary> 파라미터를 초기화 합니다.  </summary>
            public CParam_FB() : base()
            {
            }

            public CParam_FB(List<string> parameterValueLsit) : base()
            {
            }
        }
        #endregion parameters
        #endregion Class

        #region abstract
        /// <summary>     클릭한 입력요소 및 하위 요소를 연결 끊기       /// </summary>
        public override List<CModuleBase> DeleteRelationship()
        {
            // Gathers the module on the far side of every removed link, so a module linked by
            // several pins appears once per link.
            List<CModuleBase> listDeletedModule = new List<CModuleBase>();

            // 하위 요소에 있는 출력 입력 기호와 연결 끊기.
            foreach (CSubInPin_FBControl cSubInPin in m_ListInput)
            {
                // The foreach casts each pin to the control pin types, which pins made through
                // NewSubInPin and NewSubOutPin satisfy.
                if (null != cSubInPin.m_cPinConnected)
                {
                    listDeletedModule.Add(cSubInPin.m_cPinConnected.m_Parent);
                    // Both sides are unlinked: the source output drops this input, then the input
                    // clears its own link.
                    cSubInPin.m_cPinConnected.RemoveOutput(cSubInPin);
                    cSubInPin.RemoveInput();
                }
            }

            // 하위 요소에 있는 출력 출력 기호와 연결 끊기.
            foreach (CSubOutPin_FBControl cSubOutPin in m_ListOutput)
            {
                // Walks backward so that removing entries from m_ListPinConnected during the loop
                // does not shift entries not yet visited.
                for (int i = cSubOutPin.m_ListPinConnected.Count - 1; i >= 0; i--)
                {
                    listDeletedModule.Add(cSubOutPin.m_ListPinConnected[i].m_Parent);
                    cSubOutPin.m_ListPinConnected[i].RemoveInput();
                    cSubOutPin.RemoveOutput(cSubOutPin.m_ListPinConnected[i]);
                }
            }

            return listDeletedModule;
        }

        /// <summary>  제거한 입력요소 및 하위 요소를 다시 복구 시키기     /// </summary>
        public override List<CModuleBase> RecoverRelationship()
        {
            return null;

        }
       

        /// <summary>     기본 값이 입력되어 있는지 확인하기 (입력이 없는 핀 유무 확인)       /// </summary>
        public override void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
            ; // Nothing is checked here.
        }


        #endregion abstract

        #region 입력 핀, 출력 핀 관련
        /// <summary>     입력 핀을 생성합니다.        /// </summary>
        // 상속되기 때문에 virtual 함수여야 합니다.
        public override CSubInPin NewSubInPin(int index)
        {
            // Each input pin is created as the control variant with this module as parent, which
            // the casts in DeleteRelationship rely on.
            return new CSubInPin_FBControl() { m_Parent = this, m_index = index };
        }


        /// <summary>    출력 핀을 생성합니다.      /// </summary>
        // 상속되기 때문에 virtual 함수여야 합니다.
        public override CSubOutPin NewSubOutPin(int index)
        {
            return new CSubOutPin_FBControl() { m_Parent = this, m_index = index };
        }





        #endregion 입력 핀, 출력 핀 관련

        #region serialize deserialize
        /// <summary>     파라미터 값을 버튼 뷰 뗄때 저장하기     /// </summary>
        public override List<string> ParamTransToStringArray()
        {
            // Expects m_Param to be a CParam_FB whose list has at least three entries; the order
            // written here must match the order ParamTransFromStringArray reads.
            CParam_FB param = m_Param as CParam_FB;
            List<string> listStrParam = new List<string>();

            listStrParam.Add(param.m_ParameterValueLsit[0]);
            listStrParam.Add(param.m_ParameterValueLsit[1]);
            listStrParam.Add(param.m_ParameterValueLsit[2]);

            return listStrParam;

        }

        /// <summary>     파라미터 값을 받아서 뷰에 띄워주기     /// </summary>
        public override void ParamTransFromStringArray( List<string> listStrParam)
        {
            CParam_FB param = m_Param as CParam_FB;
            int nCnt = 0;
            // A missing list is replaced by three empty strings so that the indexed writes below
            // have slots.
            if (param != null && param.m_ParameterValueLsit == null)
                param.m_ParameterValueLsit = new ObservableCollection<string>() { "", "", "" };
            // When listStrParam is short, slots before the missing entry are filled and the rest
            // stay as they were, with the error only logged; two strings fill slots 0 and 1 and
            // leave the title unchanged.
            try
            {
                param.m_ParameterValueLsit[0] = listStrParam[nCnt++];
                param.m_ParameterValueLsit[1] = listStrParam[nCnt++];
                param.m_ParameterValueLsit[2] = listStrParam[nCnt++];
            }
            catch (Exception e)
            {
                WriteLog.instance.WriteError(DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ": " + m_ID + " parsing error: " + GetType().Name + ": " + e.Message);
            }

            SafConfigExInterface.CUIParam cUIParam = new SafConfigExInterface.CUIParam();

            if (UIInit_BasicPhase != null)
                UIInit_BasicPhase(fillKeyValue, cUIParam);

            // SetContentParam clones param, so m_Param ends up as a new object built from these
            // values.
            SetContentParam(param);
        }

        /// <summary>     파라미터 값을 받아서 뷰에 띄워주기     /// </summary>
        public override void SetContentParam(CParam param)
        {
            CParam_FB cParam = new CParam_FB();
            
            #region 파라미터 설정
            // Without a param, the new CParam_FB starts with a null list and gets its defaults
            // below; a param of another CParam type fails the cast.
            if (null != param)
            {   // predefined function: copy member-to member, virtual

                CParam_FB newParam = (CParam_FB)param;

                cParam = (CParam_FB)newParam.Clone();

            }

            // 값 목록: [파라미터1, 파라미터2, 제목]; 없으면 ValueInit 이 준 기본값
            if (m_listParamIndex == null)
                m_listParamIndex = Enumerable.Range((int)EUIParamIndex.eTimeDelayON, uParam.Length - (int)EUIParamIndex.eTimeDelayON)
                    .Where(i => i != (int)EUIParamIndex.eBoundary1 && !string.IsNullOrEmpty(uParam[i].strCallValue)).ToList();
            // The index list is built only once and holds every uParam index from eTimeDelayON to
            // the end, except eBoundary1, whose call value is non-empty. An existing list is
            // copied into a new collection. A missing list takes its first two values from those
            // indices and its title from eTitle, or from fillKeyValue.sFBEngName when eTitle is
            // empty. With one such index holding "500", the list becomes ["500", "", title].
            cParam.m_ParameterValueLsit = cParam.m_ParameterValueLsit != null ? new ObservableCollection<string>(cParam.m_ParameterValueLsit)
                : new ObservableCollection<string>
                {
                    m_listParamIndex.Count > 0 ? uParam[m_listParamIndex[0]].strCallValue : "",
                    m_listParamIndex.Count > 1 ? uParam[m_listParamIndex[1]].strCallValue : "",
                    string.IsNullOrEmpty(uParam[(int)EUIParamIndex.eTitle].strCallValue) ? fillKeyValue.sFBEngName : uParam[(int)EUIParamIndex.eTitle].strCallValue,
                };
            m_Param = cParam;
            // Position i of the list pairs with m_listParamIndex[i], while position 2 is the value
            // written to eTitle as the title.
            for (int i = 0; i < m_listParamIndex.Count; i++)
                uParam[m_listParamIndex[i]].strCallValue = cParam.m_ParameterValueLsit[i];
            uParam[(int)EUIParamIndex.eTitle].strCallValue = cParam.m_ParameterValueLsit[2];
            // Creates one editable Parameter per index, seeded with the matching list value.
            ParameterInitData(m_listParamIndex.Select((index, i) => NewParameter(index, cParam.m_ParameterValueLsit[i])).ToList());

            SafConfigExInterface.CUIParam cUIParam = new SafConfigExInterface.CUIParam();
            if (UIInit_BasicPhase != null)
                UIInit_BasicPhase(fillKeyValue, cUIParam);
            #endregion
            UIInit();
        }

        /// <summary> 이 블록의 파라미터 (ValueInit 이 기본값을 준 uParam 의 번호) </summary>
        List<int> m_listParamIndex;

        /// <summary> 파라미터 편집 항목: 설명(범위), 단위, 값과 범위 검사 </summary>
        private Parameter NewParameter(int index, string strValue)
        {
            // Indices not handled below keep the 0~1 range, no unit and CheckRange.
            int min = 0, max = 1;
            string strUnit = "";
            Parameter.Func_CheckIfLegal funcCheck = null;
            switch ((EUIParamIndex)index)
            {
                case EUIParamIndex.eTimeDelayON:
                case EUIParamIndex.eTimeDelayOFF:
                case EUIParamIndex.eDoublehandDelay:
                    min = (int)EBoundaryInfo.eDelayRangeMin;
                    max = (int)EBoundaryInfo.eDelayRangeMax;
                    strUnit = "ms";
                    // Delay-on and delay-off blocks check values with their own CheckDalayValue
                    // instead of CheckRange.
                    if (this is CMod_DelayON cDelayOn)
                        funcCheck = cDelayOn.CheckDalayValue;
                    else if (this is CMod_DelayOFF cDelayOff)
                        funcCheck = cDelayOff.CheckDalayValue;
                    break;
                case EUIParamIndex.eEdmTime:
                    // EDM time allows 0 to 65535 ms.
                    max = ushort.MaxValue;
                    strUnit = "ms";
                    break;
            }
            // explain drops the first character of the enum name and appends the range, so
            // eEdmTime gives "EdmTime (0~65535)".
            return new Parameter
            {
                explain = ((EUIParamIndex)index).ToString().Substring(1) + " (" + min + "~" + max + ")",
                unit = strUnit,
                initValue = strValue,
                lastValue = strValue,
                FuncCheckIfLegal = funcCheck ?? CheckRange(min, max),
            };
        }


        #endregion serialize deserialize
    }
}
