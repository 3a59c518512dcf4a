/*
 * Tracks which mode a project is in and the state the window shows for it: three enable flags for
 * build, simulate and monitor, plus a status text and colour. The properties only store values and
 * call nothing on BaseModel.
 */
using LocalTool.BaseINotify;
using System.Windows.Media;

namespace SaftyRelay8901.Projects
{
    /// <summary>
    /// 工程所处的情形
    /// </summary>
    public enum EnProject
    {
        /// <summary>
        /// Edit is the first member and thus value 0, so a new CProjectStatus starts in Edit until
        /// m_ProjectSituation is assigned.
        /// </summary>
        Edit,
        Simulate,
        Monitor,
    }

    public class CProjectStatus : BaseModel
    {
        /// <summary>
        /// 当前情形：编辑、仿真或在线
        /// </summary>
        public EnProject m_ProjectSituation;

        /// <summary>
        /// All three flags start true, so build, simulate and monitor are enabled until a caller
        /// turns one off.
        /// </summary>
        private bool _isEnabled_BuildProject = true;
        public bool bIsEnabled_BuildProject
        {
            get
            {
                return _isEnabled_BuildProject;
            }
            set
            {
                _isEnabled_BuildProject = value;
            }
        }

        private bool _isEnabled_Simulate = true;
        public bool bIsEnabled_Simulate
        {
            get
            {
                return _isEnabled_Simulate;
            }
            set
            {
                _isEnabled_Simulate = value;
            }
        }
        private bool _isEnabled_Monitor = true;
        public bool bIsEnabled_Monitor
        {
            get
            {
                return _isEnabled_Monitor;
            }
            set
            {
                _isEnabled_Monitor = value;
            }
        }

        private string _StatusText;
        /// <summary>
        /// 存储当前窗口状态
        /// </summary>
        public string m_StatusText
        {
            get
            {
                return _StatusText;
            }
            set
            {
                _StatusText = value;
            }
        }


        /// <summary>
        /// Left unset, the colour is default(Color), with alpha and all channels zero, which is
        /// fully transparent.
        /// </summary>
        private Color _StatusColor;
        /// <summary>
        /// 设置颜色！
        /// </summary>
        public Color m_StatusColor
        {
            get
            {
                return _StatusColor;
            }
            set
            {
                _StatusColor = value;
            }
        }
    }
}
