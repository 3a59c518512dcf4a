/*
 * Comment block for the diagram: CModuleBase_Comment gives it the eComment type with both pin
 * lists emptied, and CModuleComment keeps its text in a CParam_Comment, shows it in
 * TxtBlockComment and serializes it as a one-element string list. Loading runs
 * ParamTransFromStringArray and then SetContentParam, which stores a cloned parameter in m_Param
 * and registers the text as the single "Comment" parameter. The relationship and self-check
 * overrides do nothing, so comments take no part in connection handling or error checks.
 */
using System;
using System.Collections.Generic;


using System.Xml.Serialization;


using LocalTool;


using System.Xml.Schema;


using SafConfigExInterface;
using SaftyRelay8901.Language;

using Newtonsoft.Json;

namespace SaftyRelay8901.Database
{
    // 주석, 화살표
    public class CModuleBase_Comment : CModuleBase
    {
        public CModuleBase_Comment() : base()
        {            
            // Sub-phase type, set before the pin lists are cleared below.
            moduleType      = EModuleType.eComment;
            phaseType       = EPhaseType.eSub;

            bModifiableConnectCount = false;

            // Both pin lists are emptied, so a comment starts with no input or output pins.
            m_ListInput.Clear();
            m_ListOutput.Clear();
        }
    }
    public partial class CModuleComment : CModuleBase_Comment
    {
        #region Parameters
        [Serializable]
        public class CParam_Comment : CModuleBase.CParam
        {
            /// <summary>
            /// Backing field starts as an empty string, so a new parameter serializes "" rather
            /// than null.
            /// </summary>
            string strComment_ = "";
            public string strComment
            {
                get
                {
                    return strComment_;
                }
                set
                {
                    strComment_ = value;
                }
            }

            public CParam_Comment() : base()
            {
            }

        }
        #endregion parameters Params

        #region abstract
        /// <summary>
        /// Returns null instead of a list, so callers get no related modules back.
        /// </summary>
        public override List<CModuleBase> DeleteRelationship()
        {
            // 에러 체크에 의해서만 지울수 있도록 변경, checkError();
            return null;
        }

        /// <summary>
        /// Likewise returns null; there is nothing to restore.
        /// </summary>
        public override List<CModuleBase> RecoverRelationship()
        {
            return null;
        }
        
        public override void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
            // Nothing is checked here.
        }
        #endregion abstract   

        #region  details
        /// <summary>
        /// Text set through m_strContent; when it is non-null, it overrides the loaded comment in
        /// ParamTransFromStringArray.
        /// </summary>
        private string strContent;

        public CModuleComment() : base()
        {
            InitializeComponent();
        }

         // 텍스트 받아서 st로 옮기기 
        public string m_strContent
        {
            get
            {
                return strContent;
            }
            set
            {
                strContent = value;
            }
        }

        #endregion details

        #region serialize deserialize
        public override List<string> ParamTransToStringArray()
        {
            // Expects m_Param to be a CParam_Comment; the result always holds exactly one entry,
            // the comment text.
            CParam_Comment param = m_Param as CParam_Comment;
            List<string> listStrParam = new List<string>();

            listStrParam.Add(param.strComment);

            return listStrParam;

        }

        public override void ParamTransFromStringArray(List<string> listStrParam)
        {
            CParam_Comment param = m_Param as CParam_Comment;
            // Position in the list; only entry 0 is read.
            int nCnt = 0;
            try
            {
                // An empty list throws ArgumentOutOfRangeException, which is caught below and
                // logged with a timestamp, the module id and the type name; loading then
                // continues.
                param.strComment = listStrParam[nCnt++];

            }
            catch (Exception e)
            {
                WriteLog.instance.WriteError(DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ": " + m_ID + " parsing error: " + GetType().Name + ": " + e.Message);
            }
            // A non-null strContent wins over the text just read from the list.
            if(strContent != null)
            param.strComment = strContent;
            m_Param = param;
            // Pushes the text to TxtBlockComment and replaces m_Param with a clone.
            SetContentParam(param);
        }
        
        public override void SetContentParam(CParam param)
        {
            // Used unchanged when param is null: m_Param then gets an empty comment, and
            // TxtBlockComment keeps its old text.
            CParam_Comment cParam = new CParam_Comment();
            
            #region load하는 파라미터가 있는 경우로 설정 (Basic set)
            if (null != param && null != cParam)
            {   // predefined function: copy member-to member, virtual


                // A parameter of another CParam type makes this cast throw InvalidCastException.
                CParam_Comment newParam = (CParam_Comment)param;

                // m_Param receives the result of Clone rather than the caller's object.
                cParam = (CParam_Comment)newParam.Clone();
                TxtBlockComment.Text = cParam.strComment;
                #endregion

            }
            // 双击时编辑的文字
            m_Param = cParam;
            // Registers a single parameter named "Comment", with an empty initValue and the
            // current text as lastValue.
            ParameterInitData(new List<Parameter> { new Parameter { explain = "Comment", initValue = "", lastValue = cParam.strComment } });
        }
        #endregion serialize deserialize
    }
}
