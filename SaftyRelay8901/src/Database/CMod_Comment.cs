

/*
 * Comment module on the diagram: it adds nothing to CModuleComment except an empty UIInit
 * override.
 */
using LocalTool;
using System.Windows;
using System.Windows.Controls;
using SafConfigExInterface;
using SaftyRelay8901.Language;
namespace SaftyRelay8901.Database
{
    public class CMod_Comment : CModuleComment
    {
        #region 초기화
        /// <summary>  생성합니다.     /// </summary>
        public CMod_Comment() : base()
        {
        }

        /// <summary>     유아이 값 입력    /// </summary>
        public override void UIInit()
        {
        }
        #endregion 초기화

    }
}
