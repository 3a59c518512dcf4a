using LocalTool.BaseINotify;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace SaftyRelay8901.Database
{
    public partial class CModuleBase : CBaseControl
    {
        public int m_ID;

        public byte m_IndexCalculate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private byte _indexCalculate;

        private EventHandler<EventArgs> onContentDataChanged;

        [Serializable]
        public class CParam : EventArgs, INotifyPropertyChanged
        {
            private PropertyChangedEventHandler propertyChanged;

            public event PropertyChangedEventHandler PropertyChanged
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                add
                {
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                remove
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
            }

            public CParam Clone()
            {
                return (CParam)MemberwiseClone();
            }
        }

        public event EventHandler<EventArgs> OnContentDataChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Trigger_OnContenDataChanged(CParam e)
        {
        }

        public CParam m_Param;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<string> ParamTransToStringArray()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ParamTransFromStringArray(List<string> listStrParam)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetContentParam(CParam cParam)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual CSubInPin NewSubInPin(int index)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual CSubOutPin NewSubOutPin(int index)
        {
            return null;
        }

        public byte m_OutputPortNo;
        public List<CSubOutPin> m_ListOutput;

        public List<CSubInPin> m_ListInput;

        public List<Parameter> m_ParameterLsit;

        private string typeName;

        public class CValue : INotifyPropertyChanged
        {
            private PropertyChangedEventHandler propertyChanged;

            public enum eValueType
            {
                eUniversal,
                eFloat32_t,
                eBoolean,
                eInt32_t
            }

            public eValueType type;

            private object _objValue;

            private string _valueText;

            public event PropertyChangedEventHandler PropertyChanged
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                add
                {
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                remove
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
            }

            public object objValue
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public string ValueText
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }

        public class CSubPin : BaseModel
        {
            public CModuleBase m_Parent;
            public int m_index;
            private bool isNetConnected;
            public CValue m_Value;

            private string title;

            public bool IsNetConnected
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return true;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public string m_title
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public virtual CValue GetValue()
            {
                return null;
            }

            public void SetValue(CValue cValue)
            {
                m_Value = cValue;
            }

            /// <summary>
            /// 在管脚上显示当前值
            /// </summary>
            public void Show()
            {
                if (tb_ValueText != null)
                    tb_ValueText.Text = m_Value?.ValueText;
            }

            public TextBlock tb_ValueText;

            private double left;

            private double top;
            private double width;
            private double height;
            private int netTag;

            private bool preConnected;

            private Visibility netVisibility;
            private ImageSource _netImageSource;

            public Border cSubPinBorder;

            public double Left
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return 0;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public double Top
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return 0;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public double Width
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return 0;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public double Height
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return 0;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public int NetTag
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return 0;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public bool PreConnected
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return true;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public Visibility NetVisibility
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return default(Visibility);
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }

            public ImageSource NetImageSource
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }

        public class CSubInPin : CSubPin
        {
            public CSubOutPin m_cPinConnected;
            private DropShadowEffect inPortShadowEffect;

            private bool isNetSelected;

            public CSubInPin()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CSubInPin(CModuleBase parent, int index)
            {
                m_Parent = parent;
                m_index = index;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int AddInput(CSubOutPin cSubOutPin)
            {
                m_cPinConnected = cSubOutPin;
                return 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int RemoveInput()
            {
                m_cPinConnected = null;
                return 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CModuleBase GetModuleConnected()
            {
                return null;
            }

            public DropShadowEffect inPortShadow
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                }
            }

            public bool IsNetSelected
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return true;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }

        public class CSubOutPin : CSubPin
        {
            public List<CSubInPin> m_ListPinConnected = new List<CSubInPin>();
            /// <summary>
            /// 删除关系时保存的连接，用于恢复
            /// </summary>
            public List<CSubInPin> m_ListPinSaved = new List<CSubInPin>();
            private DropShadowEffect outPortShadowEffect;

            private bool isNetSelected;

            public CSubOutPin()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public CSubOutPin(CModuleBase parent, int index)
            {
                m_Parent = parent;
                m_index = index;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int AddOutput(CSubInPin cSubInPinTgt)
            {
                m_ListPinConnected.Add(cSubInPinTgt);
                return 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int RemoveOutput(CSubInPin cSubInPinTgt)
            {
                m_ListPinConnected.Remove(cSubInPinTgt);
                return 0;
            }

            public DropShadowEffect outPortShadow
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return null;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {
                }
            }

            public bool IsNetSelected
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return true;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                }
            }
        }

        public class CPinInit
        {
            public CValue cValue;
            public string title;
        }

        public partial class Parameter
        {
            public delegate bool Func_CheckIfLegal(string strNewText, ref string strTrim);

            public string explain;
            public string unit;
            public string initValue;
            public string lastValue;

            public Parameter.Func_CheckIfLegal FuncCheckIfLegal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PinInitData(List<CPinInit> listPinsInput, List<CPinInit> listPinsOutput)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ParameterInitData(List<Parameter> ParameterLsit)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Function(int time_ms)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<CModuleBase> DeleteRelationship()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<CModuleBase> RecoverRelationship()
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveModuleLastPt()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void GetPosition(ref double x, ref double y)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetPosition(double x, double y)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Drag(double x, double y)
        {
            return true;
        }

        public class CCheckRes
        {
            public enum EnumComplierRes
            {
                eNormal,
                eWarning,
                eError,
                eIgnore
            }

            public EnumComplierRes res;

            public string strConsole;

            public CModuleBase m_cMod;
            public int nCheckFunc;

            public CCheckRes(CModuleBase cMod)
            {
                m_cMod = cMod;
            }

            public CCheckRes AddError(int id, ECategory category, ECheckItem item, string strInfo)
            {
                res = EnumComplierRes.eError;
                strConsole = category + " " + id + ": " + item + " " + strInfo;
                return this;
            }
        }

        public string m_TypeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private string topTitlevalue;

        public string m_TopTitlevalue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private string bottomTitlevalue;

        public string m_BottomTitlevalue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private string displayName;

        public string m_DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private bool ifAllConnected;

        public bool m_bIfAllConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public byte m_TypeCode;

        public bool m_LinBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private bool _bValue;

        public enum EnumStatus
        {
            eSta_Edit,
            eSta_Monitor,
            eSta_Simulate
        }

        protected EnumStatus _eStatus;

        public virtual EnumStatus eStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(EnumStatus);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StatusMonitorEnter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StatusMonitorExit()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StatusSimulateEnter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StatusSimulateExit()
        {
        }

        private Color color_basicFB;
        private Color color_basicLine;

        private Color color_selectedFB;
        private Color color_selectedLine;

        private Color color_allConnectedFB;

        private LinearGradientBrush brush_basicFB;
        private LinearGradientBrush brush_selectedFB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CheckIfConnected(ref bool bIfInputFloat, ref bool bIfOutputFloat)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CheckIfConnected()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ValueInit()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UIInit()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CModuleBase()
        {
            m_ListInput = new List<CSubInPin>();
            m_ListOutput = new List<CSubOutPin>();
        }

        private bool isSelected;

        private static Dictionary<string, DrawingImage> m_DicSvgImageByName = new Dictionary<string, DrawingImage>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetImageDictionary(Dictionary<string, DrawingImage> dicSvgImageByName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DrawingImage GetImage(string name)
        {
            return null;
        }

        private string icoName;

        public string m_IcoName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private Thickness borderThickness;

        public Thickness m_BorderThickness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Thickness);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        private SolidColorBrush fbBackground;

        public SolidColorBrush FBBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        private SolidColorBrush lineBackground;

        public SolidColorBrush LineBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        private LinearGradientBrush fbLinearBackground;

        public LinearGradientBrush FBLinearBackground
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        private SolidColorBrush fbBorder;

        public SolidColorBrush FBBorder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        private SolidColorBrush fbIcoColor;

        public SolidColorBrush FBIcoColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        private Visibility borderVisibilityValue;

        public Visibility borderVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Visibility);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        private double left;

        public double Left
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private double top;

        public double Top
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public RectangleGeometry rectangleGeometry;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Rect GetRect()
        {
            return default(Rect);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNetPortPosition()
        {
        }

        public double height;
        public double width;
        public double margin;

        public Point m_ModuleLastPt;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BaseMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BaseMouseEnter(object sender, MouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BaseMouseLeave(object sender, MouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BaseMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BaseMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private Visibility _netImageVisibility;

        public Visibility NetImageVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Visibility);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public Grid mainGrid;

        private Visibility _ValueTextVisibility;

        public Visibility ValueTextVisibility
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(Visibility);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        private string _valueText;

        public string ValueText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public CBezier Bezier;

        public PointCollection Points;
    }
}
