/*
 * Defines the base for the editor's diagram blocks. Each module holds input and output pins, a
 * parameter list and display state, and builds its own WPF visuals. Setup runs in order:
 * PinInitData and ParameterInitData fill the lists, then Init builds a three-column grid (input
 * pins, body, output pins) once, and SetNetPortPosition computes the canvas position of each pin
 * dot using the same PinTop spacing as the visuals. Links live on the pins: an input pin points at
 * one output pin, while an output pin lists every input it feeds, and DeleteRelationship keeps
 * both sides in step. Status methods switch between edit, monitor and simulate, and selection and
 * hover swap the brushes and borders the body binds to.
 */
using LocalTool.BaseINotify;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace SaftyRelay8901.Database
{
    public partial class CModuleBase : CBaseControl
    {
        public int m_ID;

        public byte m_IndexCalculate
        {
            get
            {
                return _indexCalculate;
            }
            set
            {
                _indexCalculate = value;
            }
        }

        private byte _indexCalculate;

        /// <summary>
        /// Backing delegate for OnContentDataChanged; Trigger_OnContenDataChanged invokes it with
        /// this module as sender.
        /// </summary>
        private EventHandler<EventArgs> onContentDataChanged;

        [Serializable]
        public class CParam : EventArgs, INotifyPropertyChanged
        {
            private PropertyChangedEventHandler propertyChanged;

            public event PropertyChangedEventHandler PropertyChanged
            {
                add
                {
                    propertyChanged += value;
                }
                remove
                {
                    propertyChanged -= value;
                }
            }

            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// MemberwiseClone makes a shallow copy. Value fields are duplicated, but reference
            /// fields are shared, including the propertyChanged delegate, so the clone notifies the
            /// same subscribers as the original.
            /// </summary>
            public CParam Clone()
            {
                return (CParam)MemberwiseClone();
            }
        }

        public event EventHandler<EventArgs> OnContentDataChanged
        {
            add
            {
                onContentDataChanged += value;
            }
            remove
            {
                onContentDataChanged -= value;
            }
        }

        /// <summary>
        /// Raises OnContentDataChanged with the given CParam; nothing happens when no handler is
        /// attached.
        /// </summary>
        public void Trigger_OnContenDataChanged(CParam e)
        {
            onContentDataChanged?.Invoke(this, e);
        }

        public CParam m_Param;

        /// <summary>
        /// The default writes no parameters and returns an empty list. Subclasses override it to
        /// turn their parameters into strings that ParamTransFromStringArray can read back.
        /// </summary>
        public virtual List<string> ParamTransToStringArray()
        {
            return new List<string>();
        }

        public virtual void ParamTransFromStringArray(List<string> listStrParam)
        {
        }

        /// <summary>
        /// Stores the reference without copying it and raises no event; Trigger_OnContenDataChanged
        /// has to be called separately to notify listeners.
        /// </summary>
        public virtual void SetContentParam(CParam cParam)
        {
            m_Param = cParam;
        }

        /// <summary>
        /// Factory used by PinInitData, so a subclass can override it to supply a derived pin type
        /// while keeping the parent and index wiring.
        /// </summary>
        public virtual CSubInPin NewSubInPin(int index)
        {
            return new CSubInPin(this, index);
        }

        public virtual CSubOutPin NewSubOutPin(int index)
        {
            return new CSubOutPin(this, index);
        }

        public byte m_OutputPortNo;
        public List<CSubOutPin> m_ListOutput;

        public List<CSubInPin> m_ListInput;

        public List<Parameter> m_ParameterLsit;

        private string typeName;

        /// <summary>
        /// A pin value held twice, as an object and as display text, with PropertyChanged raised
        /// for both. The type tag is set by the caller; the objValue setter does not infer it.
        /// </summary>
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
                add
                {
                    propertyChanged += value;
                }
                remove
                {
                    propertyChanged -= value;
                }
            }

            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            public object objValue
            {
                get
                {
                    return _objValue;
                }
                set
                {
                    _objValue = value;
                    // Booleans become "1" or "0", and other values use ToString; for example true
                    // gives "1", 42 gives "42", and null gives a null text. ValueText raises its
                    // own change before objValue's.
                    ValueText = value is bool ? ((bool)value ? "1" : "0") : value?.ToString();
                    OnPropertyChanged();
                }
            }

            /// <summary>
            /// Setting ValueText directly leaves objValue untouched, so the two can differ if only
            /// the text is written.
            /// </summary>
            public string ValueText
            {
                get
                {
                    return _valueText;
                }
                set
                {
                    _valueText = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Common base for input and output pins. It links a pin to its parent module and its index
        /// in that module's list, and it holds the pin's value, canvas geometry and the visuals
        /// Init creates for it.
        /// </summary>
        public class CSubPin : BaseModel
        {
            public CModuleBase m_Parent;
            public int m_index;
            private bool isNetConnected;
            public CValue m_Value;

            private string title;

            public bool IsNetConnected
            {
                get
                {
                    return isNetConnected;
                }
                set
                {
                    isNetConnected = value;
                    OnPropertyChanged();
                }
            }

            public string m_title
            {
                get
                {
                    return title;
                }
                set
                {
                    title = value;
                    OnPropertyChanged();
                }
            }

            /// <summary>
            /// Returns the stored CValue object itself, so changes made through it affect the pin's
            /// value.
            /// </summary>
            public virtual CValue GetValue()
            {
                return m_Value;
            }

            /// <summary>
            /// Replaces the value reference but does not refresh the display; Show has to be called
            /// for the pin's text to change.
            /// </summary>
            public void SetValue(CValue cValue)
            {
                m_Value = cValue;
            }

            /// <summary>
            /// 在管脚上显示当前值
            /// </summary>
            public void Show()
            {
                // tb_ValueText is created by CreatePinArea during Init, so before Init this does
                // nothing. The text is assigned, not bound, so later changes to ValueText appear
                // only after another call.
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

            /// <summary>
            /// Left, Top, Width and Height are the dot's canvas rectangle as set by
            /// SetNetPortPosition. They raise no change notification, so bindings to them do not
            /// update.
            /// </summary>
            public double Left
            {
                get
                {
                    return left;
                }
                set
                {
                    left = value;
                }
            }

            public double Top
            {
                get
                {
                    return top;
                }
                set
                {
                    top = value;
                }
            }

            public double Width
            {
                get
                {
                    return width;
                }
                set
                {
                    width = value;
                }
            }

            public double Height
            {
                get
                {
                    return height;
                }
                set
                {
                    height = value;
                }
            }

            public int NetTag
            {
                get
                {
                    return netTag;
                }
                set
                {
                    netTag = value;
                }
            }

            public bool PreConnected
            {
                get
                {
                    return preConnected;
                }
                set
                {
                    preConnected = value;
                }
            }

            public Visibility NetVisibility
            {
                get
                {
                    return netVisibility;
                }
                set
                {
                    netVisibility = value;
                    OnPropertyChanged();
                }
            }

            public ImageSource NetImageSource
            {
                get
                {
                    return _netImageSource;
                }
                set
                {
                    _netImageSource = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Input side of a link: it refers to at most one source output pin through
        /// m_cPinConnected.
        /// </summary>
        public class CSubInPin : CSubPin
        {
            public CSubOutPin m_cPinConnected;
            private DropShadowEffect inPortShadowEffect;

            private bool isNetSelected;

            /// <summary>
            /// Parameterless construction leaves m_Parent null and m_index at 0.
            /// </summary>
            public CSubInPin()
            {
            }

            public CSubInPin(CModuleBase parent, int index)
            {
                m_Parent = parent;
                m_index = index;
            }

            /// <summary>
            /// Overwrites any previous source without touching that output pin's list. The output
            /// side is updated separately with AddOutput, as DeleteRelationship pairs RemoveOutput
            /// with RemoveInput. Returns 0.
            /// </summary>
            public int AddInput(CSubOutPin cSubOutPin)
            {
                m_cPinConnected = cSubOutPin;
                return 0;
            }

            /// <summary>
            /// Clears only this side of the link and returns 0.
            /// </summary>
            public int RemoveInput()
            {
                m_cPinConnected = null;
                return 0;
            }

            public CModuleBase GetModuleConnected()
            {
                return null;
            }

            public DropShadowEffect inPortShadow
            {
                get
                {
                    return inPortShadowEffect;
                }
                private set
                {
                    inPortShadowEffect = value;
                }
            }

            /// <summary>
            /// Selecting adds an orange-red glow (depth 0, blur 8) that surrounds the dot;
            /// deselecting sets the effect to null. The effect is applied only if cSubPinBorder
            /// already exists, and CreatePinArea does not reapply a stored effect later.
            /// </summary>
            public bool IsNetSelected
            {
                get
                {
                    return isNetSelected;
                }
                set
                {
                    isNetSelected = value;
                    inPortShadow = value ? new DropShadowEffect { Color = Colors.OrangeRed, ShadowDepth = 0, BlurRadius = 8 } : null;
                    if (cSubPinBorder != null)
                        cSubPinBorder.Effect = inPortShadow;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Output side of a link: one output can feed any number of input pins.
        /// </summary>
        public class CSubOutPin : CSubPin
        {
            /// <summary>
            /// AddOutput does not check for duplicates, so adding the same pin twice lists it
            /// twice, and RemoveOutput, through List.Remove, drops only the first occurrence.
            /// </summary>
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

            public CSubOutPin(CModuleBase parent, int index)
            {
                m_Parent = parent;
                m_index = index;
            }

            public int AddOutput(CSubInPin cSubInPinTgt)
            {
                m_ListPinConnected.Add(cSubInPinTgt);
                return 0;
            }

            public int RemoveOutput(CSubInPin cSubInPinTgt)
            {
                m_ListPinConnected.Remove(cSubInPinTgt);
                return 0;
            }

            public DropShadowEffect outPortShadow
            {
                get
                {
                    return outPortShadowEffect;
                }
                private set
                {
                    outPortShadowEffect = value;
                }
            }

            public bool IsNetSelected
            {
                get
                {
                    return isNetSelected;
                }
                set
                {
                    isNetSelected = value;
                    outPortShadow = value ? new DropShadowEffect { Color = Colors.OrangeRed, ShadowDepth = 0, BlurRadius = 8 } : null;
                    if (cSubPinBorder != null)
                        cSubPinBorder.Effect = outPortShadow;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// One entry per pin for PinInitData; its position in the list becomes the pin's index.
        /// </summary>
        public class CPinInit
        {
            public CValue cValue;
            public string title;
        }

        public partial class Parameter
        {
            /// <summary>
            /// Validator signature: it returns whether strNewText is acceptable and writes the
            /// normalized text to strTrim.
            /// </summary>
            public delegate bool Func_CheckIfLegal(string strNewText, ref string strTrim);

            public string explain;
            public string unit;
            public string initValue;
            /// <summary>
            /// When this is null, ParameterInitData fills it from initValue.
            /// </summary>
            public string lastValue;

            public Parameter.Func_CheckIfLegal FuncCheckIfLegal;
        }

        /// <summary>
        /// Rebuilds both pin lists from the descriptions. Pins get indexes 0..n-1 in list order and
        /// share the given CValue objects by reference. Init builds pin visuals from these lists
        /// once and returns early afterwards, so pins created after Init get no dot or value text.
        /// </summary>
        public void PinInitData(List<CPinInit> listPinsInput, List<CPinInit> listPinsOutput)
        {
            m_ListInput.Clear();
            m_ListOutput.Clear();
            for (int i = 0; i < listPinsInput.Count; i++)
            {
                CSubInPin cPin = NewSubInPin(i);
                cPin.m_Value = listPinsInput[i].cValue;
                cPin.m_title = listPinsInput[i].title;
                m_ListInput.Add(cPin);
            }
            for (int i = 0; i < listPinsOutput.Count; i++)
            {
                CSubOutPin cPin = NewSubOutPin(i);
                cPin.m_Value = listPinsOutput[i].cValue;
                cPin.m_title = listPinsOutput[i].title;
                m_ListOutput.Add(cPin);
            }
        }

        /// <summary>
        /// Keeps the caller's list itself, not a copy. Only parameters whose lastValue is null are
        /// reset to initValue, so values already set are kept.
        /// </summary>
        public void ParameterInitData(List<Parameter> ParameterLsit)
        {
            m_ParameterLsit = ParameterLsit;
            foreach (Parameter cParameter in m_ParameterLsit)
                if (cParameter.lastValue == null)
                    cParameter.lastValue = cParameter.initValue;
        }

        /// <summary>
        /// 整数参数的范围检查（双手同步时间、复位逻辑的参数等）
        /// </summary>
        public static Parameter.Func_CheckIfLegal CheckRange(int min, int max)
        {
            // Bounds are inclusive, and the text is trimmed before parsing; null becomes "". For
            // example, CheckRange(0, 500) accepts " 250 " with strTrim "250", and rejects "501",
            // "abc" and null.
            return (string strNewText, ref string strTrim) =>
            {
                strTrim = strNewText == null ? "" : strNewText.Trim();
                return int.TryParse(strTrim, out int value) && value >= min && value <= max;
            };
        }

        public virtual void Function(int time_ms)
        {
        }

        /// <summary>
        /// The returned list can hold the same module more than once, once per link broken, and it
        /// includes this module itself when one of its outputs feeds one of its own inputs.
        /// </summary>
        public virtual List<CModuleBase> DeleteRelationship()
        {
            // 断开全部管脚，返回原先相连的模块
            List<CModuleBase> listDeletedModule = new List<CModuleBase>();
            foreach (CSubInPin cSubInPin in m_ListInput)
            {
                if (cSubInPin.m_cPinConnected != null)
                {
                    listDeletedModule.Add(cSubInPin.m_cPinConnected.m_Parent);
                    // Removes the link from the source's list before clearing this pin's
                    // reference, because m_cPinConnected is needed to reach that source.
                    cSubInPin.m_cPinConnected.RemoveOutput(cSubInPin);
                    cSubInPin.RemoveInput();
                }
            }
            foreach (CSubOutPin cSubOutPin in m_ListOutput)
            {
                // Iterates over a ToList copy because RemoveOutput changes m_ListPinConnected, and
                // changing a List during foreach would throw InvalidOperationException.
                foreach (CSubInPin cSubInPin in cSubOutPin.m_ListPinConnected.ToList())
                {
                    listDeletedModule.Add(cSubInPin.m_Parent);
                    cSubInPin.RemoveInput();
                    cSubOutPin.RemoveOutput(cSubInPin);
                }
            }
            return listDeletedModule;
        }

        public virtual List<CModuleBase> RecoverRelationship()
        {
            return null;
        }

        /// <summary>
        /// Snapshots the current Left and Top into m_ModuleLastPt.
        /// </summary>
        public void SaveModuleLastPt()
        {
            m_ModuleLastPt = new Point(Left, Top);
        }

        public virtual void GetPosition(ref double x, ref double y)
        {
        }

        /// <summary>
        /// Left and Top move the control on the canvas, then SetNetPortPosition recomputes the pin
        /// rectangles so wire endpoints follow the module.
        /// </summary>
        public virtual void SetPosition(double x, double y)
        {
            Left = x;
            Top = y;
            SetNetPortPosition();
        }

        public bool Drag(double x, double y)
        {
            return true;
        }

        /// <summary>
        /// Result of a check for one module: its severity, a console message and the module it
        /// refers to.
        /// </summary>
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

            /// <summary>
            /// Marks the result as an error and overwrites any earlier message with the text
            /// "category id: item info", where the category and item use their ToString form.
            /// Returns this so it can be chained.
            /// </summary>
            public CCheckRes AddError(int id, ECategory category, ECheckItem item, string strInfo)
            {
                res = EnumComplierRes.eError;
                strConsole = category + " " + id + ": " + item + " " + strInfo;
                return this;
            }
        }

        /// <summary>
        /// Falls back to the runtime class name until a name is assigned; assigning null restores
        /// the fallback.
        /// </summary>
        public string m_TypeName
        {
            get
            {
                return typeName ?? GetType().Name;
            }
            set
            {
                typeName = value;
            }
        }

        private string topTitlevalue;

        public string m_TopTitlevalue
        {
            get
            {
                return topTitlevalue;
            }
            set
            {
                topTitlevalue = value;
                OnPropertyChanged();
            }
        }

        private string bottomTitlevalue;

        public string m_BottomTitlevalue
        {
            get
            {
                return bottomTitlevalue;
            }
            set
            {
                bottomTitlevalue = value;
                OnPropertyChanged();
            }
        }

        private string displayName;

        public string m_DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
                OnPropertyChanged();
            }
        }

        private bool ifAllConnected;

        public bool m_bIfAllConnected
        {
            get
            {
                return ifAllConnected;
            }
            set
            {
                ifAllConnected = value;
                OnPropertyChanged();
            }
        }

        public byte m_TypeCode;

        public bool m_LinBackground
        {
            get
            {
                return linBackground;
            }
            set
            {
                linBackground = value;
                OnPropertyChanged();
            }
        }

        private bool linBackground;

        public enum EnumStatus
        {
            eSta_Edit,
            eSta_Monitor,
            eSta_Simulate
        }

        protected EnumStatus _eStatus;

        public virtual EnumStatus eStatus
        {
            get
            {
                return _eStatus;
            }
            set
            {
                _eStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Monitor and simulate both show the per-pin value text, and their exit methods both
        /// return to edit and collapse it. Double-click editing works only in edit status.
        /// </summary>
        public void StatusMonitorEnter()
        {
            eStatus = EnumStatus.eSta_Monitor;
            ValueTextVisibility = Visibility.Visible;
        }

        public void StatusMonitorExit()
        {
            eStatus = EnumStatus.eSta_Edit;
            ValueTextVisibility = Visibility.Collapsed;
        }

        public void StatusSimulateEnter()
        {
            eStatus = EnumStatus.eSta_Simulate;
            ValueTextVisibility = Visibility.Visible;
        }

        public void StatusSimulateExit()
        {
            eStatus = EnumStatus.eSta_Edit;
            ValueTextVisibility = Visibility.Collapsed;
        }

        private Color color_basicFB;
        private Color color_basicLine;

        private Color color_selectedFB;
        private Color color_selectedLine;

        private Color color_allConnectedFB;

        private LinearGradientBrush brush_basicFB;
        private LinearGradientBrush brush_selectedFB;

        protected virtual void CheckIfConnected(ref bool bIfInputFloat, ref bool bIfOutputFloat)
        {
        }

        protected virtual void CheckIfConnected()
        {
        }

        /// <summary>
        /// 管脚区的宽度（左侧输入、右侧输出）与管脚圆点的直径
        /// </summary>
        private const double PinAreaWidth = 12;
        /// <summary>
        /// With a pin area 12 wide and a dot 10 wide, the dot's offset (12 - 10) / 2 = 1 centers it
        /// in its column.
        /// </summary>
        private const double PinSize = 10;

        /// <summary>
        /// 建立模块的画面：本体居中，输入管脚在左，输出管脚在右；连线画自己的折线
        /// </summary>
        public void Init()
        {
            // A non-null mainGrid means the visuals are already built. This makes Init safe to
            // call again, and it also keeps the mouse handlers from being subscribed twice.
            if (mainGrid != null)
                return;
            // Line modules draw their own polyline in LineInit and skip the pin grid; mainGrid is
            // set only so later calls return early.
            if (this is CModuleLine cLine)
            {
                cLine.LineInit();
                mainGrid = Content as Grid;
                return;
            }
            // A size of 0 means unset, so preset sizes are kept. Defaults are 85x70 for function
            // blocks, 213x97 for sensors, width 150 for comments and 72 otherwise, with height 60
            // for everything that is not a function block or a sensor.
            if (width == 0)
                width = IsFb() ? 85 : IsSensor() ? 213 : this is CModuleBase_Comment ? 150 : 72;
            if (height == 0)
                height = IsFb() ? 70 : IsSensor() ? 97 : 60;

            // 本体：XAML 中已有的内容（传感器、注释、端口），没有时显示图标与文字；端口的 XAML 只有空图，也加上文字
            UIElement content = Content as UIElement;
            // A WPF element can have only one parent, so the existing content is detached here
            // before it is placed inside the body Border.
            Content = null;
            if (content is Panel portPanel && !IsSensor())
                portPanel.Children.Add(CreateTitlePanel());
            // The body's background, border brush and thickness are bound to this module's
            // properties, so IsSelected and the constructor restyle it through notifications.
            Border body = new Border { CornerRadius = new CornerRadius(3), Child = content ?? CreateTitlePanel() };
            body.SetBinding(Border.BackgroundProperty, new Binding(nameof(FBBackground)) { Source = this });
            body.SetBinding(Border.BorderBrushProperty, new Binding(nameof(FBBorder)) { Source = this });
            body.SetBinding(Border.BorderThicknessProperty, new Binding(nameof(m_BorderThickness)) { Source = this });
            // The dashed hover frame extends 3 units beyond the body. It ignores hit testing so
            // clicks still reach the body, and borderVisibility, driven by mouse enter and leave,
            // shows or hides it.
            Rectangle rectHover = new Rectangle { Stroke = Brushes.DeepSkyBlue, StrokeDashArray = new DoubleCollection { 2, 2 }, Margin = new Thickness(-3), IsHitTestVisible = false };
            rectHover.SetBinding(VisibilityProperty, new Binding(nameof(borderVisibility)) { Source = this });
            Grid.SetColumn(body, 1);
            Grid.SetColumn(rectHover, 1);

            // Three columns: input pins at 0, body at 1 and output pins at 2, matching the x
            // offsets SetNetPortPosition uses.
            mainGrid = new Grid();
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(PinAreaWidth) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(PinAreaWidth) });
            mainGrid.Children.Add(body);
            mainGrid.Children.Add(rectHover);
            // Both pin lists are cast to CSubPin so one routine can lay out either side.
            mainGrid.Children.Add(CreatePinArea(m_ListInput.Cast<CSubPin>().ToList(), 0));
            mainGrid.Children.Add(CreatePinArea(m_ListOutput.Cast<CSubPin>().ToList(), 2));
            Content = mainGrid;
            // The control's width adds both pin areas; for a function block it is 85 + 2 * 12 =
            // 109.
            Width = width + 2 * PinAreaWidth;
            Height = height;
            Panel.SetZIndex(this, 1);

            MouseDown += BaseMouseDown;
            MouseEnter += BaseMouseEnter;
            MouseLeave += BaseMouseLeave;
            MouseDoubleClick += BaseMouseDoubleClick;
            MouseUp += BaseMouseUp;

            // Pin rectangles are computed after the size is fixed, and UIInit runs last so
            // subclasses can adjust the finished visuals.
            SetNetPortPosition();
            UIInit();
        }

        /// <summary>
        /// 功能块与端口显示的图标与文字
        /// </summary>
        private StackPanel CreateTitlePanel()
        {
            StackPanel panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            // GetImage returns null for an unknown or null name, and the icon is then left out.
            DrawingImage image = GetImage(m_IcoName);
            if (image != null)
                panel.Children.Add(new Image { Source = image, Height = 16 });
            // Function blocks show Title, strValue_Input and sDoubleHandOption; other modules show
            // their display name and top and bottom titles. Each text line is trimmed with an
            // ellipsis when too long.
            string[] listName = IsFb() ? new[] { nameof(Title), nameof(strValue_Input), nameof(sDoubleHandOption) }
                                       : new[] { nameof(m_DisplayName), nameof(m_TopTitlevalue), nameof(m_BottomTitlevalue) };
            foreach (string name in listName)
            {
                TextBlock textBlock = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
                textBlock.SetBinding(TextBlock.TextProperty, new Binding(name) { Source = this });
                panel.Children.Add(textBlock);
            }
            return panel;
        }

        /// <summary>
        /// 一列管脚：圆点（DataContext 为管脚，连线时由它命中）与仿真、监视时显示的值
        /// </summary>
        private Canvas CreatePinArea(List<CSubPin> listPin, int column)
        {
            // A Canvas allows absolute placement, so each dot sits at exactly the PinTop offset
            // that SetNetPortPosition also uses for wire endpoints.
            Canvas area = new Canvas();
            Grid.SetColumn(area, column);
            for (int i = 0; i < listPin.Count; i++)
            {
                CSubPin cPin = listPin[i];
                double top = PinTop(i, listPin.Count);
                cPin.cSubPinBorder = new Border
                {
                    CornerRadius = new CornerRadius(PinSize / 2),
                    Child = new Ellipse { Width = PinSize, Height = PinSize, Fill = Brushes.White, Stroke = Brushes.DimGray, StrokeThickness = 1.5, DataContext = cPin, Cursor = Cursors.Cross, ToolTip = cPin.m_title },
                };
                Canvas.SetLeft(cPin.cSubPinBorder, (PinAreaWidth - PinSize) / 2);
                Canvas.SetTop(cPin.cSubPinBorder, top);
                // Value text sits 11 units above its dot. It starts with the module's current
                // ValueTextVisibility, and the ValueTextVisibility setter updates it afterwards.
                cPin.tb_ValueText = new TextBlock { FontSize = 9, Visibility = ValueTextVisibility };
                Canvas.SetTop(cPin.tb_ValueText, top - 11);
                area.Children.Add(cPin.cSubPinBorder);
                area.Children.Add(cPin.tb_ValueText);
            }
            return area;
        }

        /// <summary>
        /// 第 index 个管脚（共 count 个）的圆点相对模块顶部的位置：沿高度均分
        /// </summary>
        private double PinTop(int index, int count)
        {
            // Spreads the pins evenly over the height. With height 60 and 2 pins, index 0 gives 60
            // * 1 / 3 - 5 = 15 and index 1 gives 60 * 2 / 3 - 5 = 35, the centers falling at 20
            // and 40.
            return height * (index + 1) / (count + 1) - PinSize / 2;
        }

        public virtual void ValueInit()
        {
        }

        public virtual void UIInit()
        {
        }

        public virtual void SelfCheck(ref List<CCheckRes> listCheckRes)
        {
        }

        /// <summary>
        /// The pin lists are created first because the ValueTextVisibility setter below iterates
        /// them.
        /// </summary>
        public CModuleBase()
        {
            m_ListInput = new List<CSubInPin>();
            m_ListOutput = new List<CSubOutPin>();
            color_basicFB = Color.FromRgb(0xF5, 0xF7, 0xF9);
            color_basicLine = Color.FromRgb(65, 79, 76);
            color_selectedFB = Colors.OrangeRed;
            color_selectedLine = Colors.OrangeRed;
            FBBackground = new SolidColorBrush(color_basicFB);
            // Setting IsSelected here also initializes FBBorder, m_BorderThickness and
            // LineBackground to their unselected values.
            IsSelected = false;
            borderVisibility = Visibility.Hidden;
            ValueTextVisibility = Visibility.Collapsed;
        }

        private bool isSelected;

        /// <summary>
        /// Static, so one icon dictionary is shared by every module.
        /// </summary>
        private static Dictionary<string, DrawingImage> m_DicSvgImageByName = new Dictionary<string, DrawingImage>();

        /// <summary>
        /// Replaces the shared dictionary for all modules. CreateTitlePanel reads it during Init,
        /// so it has to be set before modules are built for icons to appear.
        /// </summary>
        public void SetImageDictionary(Dictionary<string, DrawingImage> dicSvgImageByName)
        {
            m_DicSvgImageByName = dicSvgImageByName;
        }

        public static DrawingImage GetImage(string name)
        {
            return name != null && m_DicSvgImageByName.TryGetValue(name, out DrawingImage image) ? image : null;
        }

        private string icoName;

        public string m_IcoName
        {
            get
            {
                return icoName;
            }
            set
            {
                icoName = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // Selected modules get an orange-red border 2 thick; unselected ones get the basic
                // line color 1 thick. Line modules read LineBackground for the same switch.
                FBBorder = new SolidColorBrush(value ? color_selectedFB : color_basicLine);
                m_BorderThickness = new Thickness(value ? 2 : 1);
                LineBackground = new SolidColorBrush(value ? color_selectedLine : color_basicLine);
                OnPropertyChanged();
            }
        }

        private Thickness borderThickness;

        public Thickness m_BorderThickness
        {
            get
            {
                return borderThickness;
            }
            private set
            {
                borderThickness = value;
                OnPropertyChanged();
            }
        }

        private SolidColorBrush fbBackground;

        public SolidColorBrush FBBackground
        {
            get
            {
                return fbBackground;
            }
            private set
            {
                fbBackground = value;
                OnPropertyChanged();
            }
        }

        private SolidColorBrush lineBackground;

        public SolidColorBrush LineBackground
        {
            get
            {
                return lineBackground;
            }
            private set
            {
                lineBackground = value;
                OnPropertyChanged();
            }
        }

        private LinearGradientBrush fbLinearBackground;

        public LinearGradientBrush FBLinearBackground
        {
            get
            {
                return fbLinearBackground;
            }
            private set
            {
                fbLinearBackground = value;
                OnPropertyChanged();
            }
        }

        private SolidColorBrush fbBorder;

        public SolidColorBrush FBBorder
        {
            get
            {
                return fbBorder;
            }
            private set
            {
                fbBorder = value;
                OnPropertyChanged();
            }
        }

        private SolidColorBrush fbIcoColor;

        public SolidColorBrush FBIcoColor
        {
            get
            {
                return fbIcoColor;
            }
            private set
            {
                fbIcoColor = value;
                OnPropertyChanged();
            }
        }

        private Visibility borderVisibilityValue;

        public Visibility borderVisibility
        {
            get
            {
                return borderVisibilityValue;
            }
            private set
            {
                borderVisibilityValue = value;
                OnPropertyChanged();
            }
        }

        private double left;

        /// <summary>
        /// The setter moves the control on its Canvas but does not move the pin rectangles;
        /// SetPosition does both.
        /// </summary>
        public double Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
                Canvas.SetLeft(this, value);
                OnPropertyChanged();
            }
        }

        private double top;

        public double Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
                Canvas.SetTop(this, value);
                OnPropertyChanged();
            }
        }

        public RectangleGeometry rectangleGeometry;

        /// <summary>
        /// Bounding rectangle used for hit and area tests.
        /// </summary>
        public Rect GetRect()
        {
            // 连线：折线各点的外框
            if (this is CModuleLine)
            {
                Rect rectLine = Rect.Empty;
                // Rect.Empty united with the first point becomes a zero-size rect there and grows
                // with each further point; with no points the result stays Rect.Empty.
                foreach (Point pt in Points ?? new PointCollection())
                    rectLine.Union(pt);
                return rectLine;
            }
            // An unset Width or Height is NaN, and the rendered size is used instead.
            return new Rect(Left, Top, double.IsNaN(Width) ? ActualWidth : Width, double.IsNaN(Height) ? ActualHeight : Height);
        }

        /// <summary>
        /// 按模块位置算出各管脚圆点在画布上的位置（连线的端点）
        /// </summary>
        public void SetNetPortPosition()
        {
            // Input dots sit at Left + 1. Output dots sit at Left + 12 + width + 1; for example,
            // Left 100 and width 72 give 185. Both use the module's height field, so Init or
            // preset sizes have to be in place first.
            for (int i = 0; i < m_ListInput.Count; i++)
                SetPinRect(m_ListInput[i], Left + (PinAreaWidth - PinSize) / 2, Top + PinTop(i, m_ListInput.Count));
            for (int i = 0; i < m_ListOutput.Count; i++)
                SetPinRect(m_ListOutput[i], Left + PinAreaWidth + width + (PinAreaWidth - PinSize) / 2, Top + PinTop(i, m_ListOutput.Count));
        }

        private static void SetPinRect(CSubPin cPin, double left, double top)
        {
            cPin.Left = left;
            cPin.Top = top;
            cPin.Width = PinSize;
            cPin.Height = PinSize;
        }

        public double height;
        public double width;
        public double margin;

        public Point m_ModuleLastPt;

        public void BaseMouseDown(object sender, MouseButtonEventArgs e)
        {
            // 工作面板得到焦点，Delete、Esc 才送到它
            m_workView?.Focus();
        }

        /// <summary>
        /// Hovering shows the dashed frame created in Init, and leaving hides it.
        /// </summary>
        public void BaseMouseEnter(object sender, MouseEventArgs e)
        {
            borderVisibility = Visibility.Visible;
        }

        public void BaseMouseLeave(object sender, MouseEventArgs e)
        {
            borderVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// 编辑状态下双击：编辑参数（功能块的时间与选项、传感器的值、注释的文字）
        /// </summary>
        public void BaseMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Editing is refused outside edit status, when there are no parameters, or when the
            // canvas engine reports it is disabled.
            if (eStatus != EnumStatus.eSta_Edit || m_ParameterLsit == null || m_ParameterLsit.Count == 0
                || (m_CCanvasEngine != null && !m_CCanvasEngine.bIsEnabled))
                return;
            // Marks the event handled before opening the modal dialog, so parent elements do not
            // also react to the double-click.
            e.Handled = true;
            new SaftyRelay8901.View.ParameterWindow(this).ShowDialog();
        }

        public void BaseMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releases any mouse capture this control holds when a button is released.
            ReleaseMouseCapture();
        }

        private Visibility _netImageVisibility;

        public Visibility NetImageVisibility
        {
            get
            {
                return _netImageVisibility;
            }
            set
            {
                _netImageVisibility = value;
                OnPropertyChanged();
            }
        }

        public Grid mainGrid;

        private Visibility _ValueTextVisibility;

        /// <summary>
        /// The pin value TextBlocks are assigned in code rather than bound, so the setter pushes
        /// the new visibility to each one that exists.
        /// </summary>
        public Visibility ValueTextVisibility
        {
            get
            {
                return _ValueTextVisibility;
            }
            set
            {
                _ValueTextVisibility = value;
                foreach (CSubPin cPin in m_ListInput.Concat<CSubPin>(m_ListOutput))
                    if (cPin.tb_ValueText != null)
                        cPin.tb_ValueText.Visibility = value;
                OnPropertyChanged();
            }
        }

        private string _valueText;

        public string ValueText
        {
            get
            {
                return _valueText;
            }
            set
            {
                _valueText = value;
                OnPropertyChanged();
            }
        }

        public CBezier Bezier;

        /// <summary>
        /// Polyline points of a line module; GetRect derives the bounds of a line from them.
        /// </summary>
        public PointCollection Points;
    }
}
