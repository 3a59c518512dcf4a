/*
 * Base class for configuration row controls. It holds display texts, icon settings, error texts
 * and unit visibility as properties that raise PropertyChanged for bindings, plus a parameter
 * object whose replacement or change is announced through m_ParamChanged. A bool dependency
 * property, default true, shows or collapses the control.
 */
using System.Windows;
using LocalTool.BaseINotify;
using LocalTool.Tools;
using System;

namespace SyraLor.EntryDataBase
{
    public class CCtrlConfigBase : CBaseControl
    {
        //装置里相同产品中不相同的ID
        public int m_ID;

        #region UI接口


        private string icoName;
        public string m_IcoName
        {
            get => icoName;
            set
            {
                icoName = value;
                OnPropertyChanged("m_IcoName");
            }
        }

        private string iconPath;
        public string m_IconPath
        {
            get => iconPath;
            set
            {
                iconPath = value;
                OnPropertyChanged("m_IconPath");
            }
        }

        private double iconSize;
        public double m_IconSize
        {
            get => iconSize;
            set
            {
                iconSize = value;
                OnPropertyChanged("m_IconSize");
            }
        }


        private string _txtBlockTitle;
        public string txtBlockTitle
        {
            get => _txtBlockTitle;
            set { _txtBlockTitle = value; OnPropertyChanged("txtBlockTitle"); }
        }

        private string _txtBlockComment;
        public string txtBlockComment { get => _txtBlockComment;
            set { _txtBlockComment = value; OnPropertyChanged("txtBlockComment"); }
        }

        private string imageError;
        public string m_imageError {
            get => imageError;
            set { imageError = value; OnPropertyChanged("m_imageError"); }
        }

        private string txtBlockError;
        public string m_txtBlockError { get => txtBlockError;
            set { txtBlockError = value; OnPropertyChanged("m_txtBlockError"); }
        }

        //一些有用的接口
        [Serializable]
        public class CParam : BaseModel { }
        //容器私有参数
        private CParam param;
        /// <summary>
        /// Assigning m_Param directly raises no notification of any kind.
        /// </summary>
        public CParam m_Param
        {
            get => param;
            set {
                param = value;
            } 
        }

        //主动深拷贝赋值,产生深拷贝事件
        public virtual void SetContentParamDeepCopy(CParam cParam)
        {
            // A deep copy means later edits to the caller's object do not reach this control;
            // m_ParamChanged is raised only after the copy is stored.
            m_Param = CopyTool.DeepCopy<CParam>(cParam);

            if (m_ParamChanged != null)
            {
                m_ParamChanged();
            }
        }
        //通知参数改变
        public virtual void SetContentParam(CParam cParam)
        {
            // Leaves m_Param unchanged and only raises m_ParamChanged.
            if (m_ParamChanged != null)
            {
                m_ParamChanged();
            }
        }


        /// <summary>
        /// 供继承容器通知外部参数改变
        /// </summary>
        public virtual void NotifyParamChanged()
        {
            m_ParamChanged?.Invoke();
        }
#region 状态管理
        public delegate void Event_Handler();
        public event Event_Handler m_ParamChanged;
        #endregion
        #endregion

        #region 单位
        public Visibility m_UnitState { get; private set; }
        private bool unitVisibility;
        public bool m_unitVisibility
        {
            get => unitVisibility;
            set
            {
                unitVisibility = value;
                // Only m_UnitState is announced, so bindings should target it; for example,
                // setting false makes m_UnitState Collapsed.
                if (value) m_UnitState = Visibility.Visible;
                else m_UnitState = Visibility.Collapsed;
                OnPropertyChanged("m_UnitState");
            }
        }
        #endregion

        /// <summary>
        /// Registered under the name MyVisibilityProperty with default true; the callback maps true
        /// to Visible and false to Collapsed.
        /// </summary>
        public static readonly DependencyProperty customVisibleProperty =
        DependencyProperty.Register("MyVisibilityProperty", typeof(bool),
        typeof(CCtrlConfigBase), new
        PropertyMetadata(true, new PropertyChangedCallback(MyVisibilityPropertyChanged)));

        private static void MyVisibilityPropertyChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {
            CCtrlConfigBase control = (CCtrlConfigBase)d;
            if ((bool)e.NewValue)
            {
                control.Visibility = Visibility.Visible;
            }
            else
            {
                control.Visibility = Visibility.Collapsed;
            }
        }
    }
}
