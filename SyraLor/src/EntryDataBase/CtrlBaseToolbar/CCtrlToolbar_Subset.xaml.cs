/*
 * Numeric input box for a toolbar with range, precision and error-message rules, plus a popup that
 * a timer closes. PreviewTextInput screens typed characters and clears isPaste, so the following
 * TextChanged only range-checks the parsed number and reverts to lastLegalText when it falls
 * outside MinValue..MaxValue. Any other text change, such as a paste or a programmatic set,
 * arrives with isPaste true and is rebuilt character by character in HandlePaste. ErrString
 * carries the current message and drives IsErr. The unit combo's arrow is restyled on mouse move
 * and leave.
 */
using System;
using System.Timers;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SyraLor.EntryDataBase.CtrlBaseToolbar
{
    /// <summary>
    /// CCtrlToolbar_Subset.xaml 的交互逻辑
    /// </summary>
    public partial class CCtrlToolbar_Subset : UserControl
    {
        /// <summary>
        /// Defaults span the full double range, so until MinValue or MaxValue is set there is
        /// effectively no range limit.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double),
            typeof(CCtrlToolbar_Subset), new PropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double),
            typeof(CCtrlToolbar_Subset), new PropertyMetadata(double.MinValue));

        /// <summary>
        /// Maximum number of fractional digits; 0 forbids the decimal point entirely.
        /// </summary>
        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register("Precision",
            typeof(ushort), typeof(CCtrlToolbar_Subset), new PropertyMetadata((ushort)2));

        public static readonly DependencyProperty ErrStringProperty = DependencyProperty.Register("ErrString",
            typeof(string), typeof(CCtrlToolbar_Subset), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsErrProperty = DependencyProperty.Register("IsErr",
            typeof(bool), typeof(CCtrlToolbar_Subset), new PropertyMetadata(false));

        public event EventHandler<TextChangedEventArgs> PreviewTextChanged;
        /// <summary>
        /// Last text that passed the range check. It is restored when a new value is out of range,
        /// and TextChanged compares against it so the nested event raised by that restore exits
        /// early.
        /// </summary>
        private string lastLegalText;
        /// <summary>
        /// True means the next text change did not come from typed input and must go through
        /// HandlePaste. It is set after Loaded and after each accepted TextChanged or LostFocus. It
        /// is cleared by PreviewTextInput and at the start of HandlePaste.
        /// </summary>
        private bool isPaste;

        /// <summary>
        /// This is a System.Timers.Timer: Elapsed fires on a pool thread, and with the default
        /// AutoReset it keeps firing every interval once started.
        /// </summary>
        public Timer readDataTimer;

        protected virtual void OnPreviewTextChanged(TextChangedEventArgs e)
        {
            if (PreviewTextChanged != null)
                PreviewTextChanged(this, e);
        }

        public double MaxValue
        {
            get { return (double) GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public double MinValue
        {
            get { return (double) GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public ushort Precision
        {
            get { return (ushort) GetValue(PrecisionProperty); }
            set { SetValue(PrecisionProperty, value); }
        }

        /// <summary>
        /// IsErr only follows ErrString when ErrString is set through this CLR setter; a binding or
        /// SetValue on ErrStringProperty bypasses it.
        /// </summary>
        public string ErrString
        {
            get { return (string) GetValue(ErrStringProperty); }
            set
            {
                SetValue(ErrStringProperty, value);
                if (!string.IsNullOrEmpty(value))
                    IsErr = true;
                else
                    IsErr = false;
            }
        }

        public bool IsErr
        {
            get { return (bool) GetValue(IsErrProperty); }
            set { SetValue(IsErrProperty, value); }
        }

        public CCtrlToolbar_Subset()
        {
            InitializeComponent();
            m_txtBoxContent.PreviewTextInput += new TextCompositionEventHandler(NumbericTextBoxPreviewTextInput);
            m_txtBoxContent.PreviewKeyDown += NumbericTextBox_PreviewKeyDown;
            m_txtBoxContent.LostFocus += NumbericTextBoxLostFocus;
            // With the input method off, text arrives as plain key characters that
            // PreviewTextInput can screen.
            InputMethod.SetIsInputMethodEnabled(this, false);
            readDataTimer = new Timer();
            readDataTimer.Elapsed += Close_Popup;
            readDataTimer.Interval = 5000;

            //邦定数据源作为内部数据传递
            DataContext = this;
        }

        /// <summary>
        /// Called off the UI thread, so the popup is closed through its Dispatcher.
        /// </summary>
        private void Close_Popup(object sender, ElapsedEventArgs e)
        {
            m_Popup.Dispatcher.Invoke(() =>
            {
                m_Popup.IsOpen = false;
            });
    
        }

        /// <summary>
        /// The timer is started on every open and never stopped, so after the first open a close is
        /// issued every 5 seconds.
        /// </summary>
        private void Popup_Opened(object sender, EventArgs e)
        {
            readDataTimer.Start();
        }

        /// <summary>
        /// Rebuilds the number one character at a time, ignoring anything other than digits, '.'
        /// and a leading '-', and keeps the last in-range prefix. Example with MinValue 0, MaxValue
        /// 100 and text "1234": 1 and 12 are stored in last_value, 123 exceeds 100, so the text
        /// becomes "12".
        /// </summary>
        protected virtual void HandlePaste()
        {
            isPaste = false;
            bool bIsFirstChar = false;
            bool isFloat = false;
            bool isNegative = false;

            // sign is a multiplier, not a sign. It is 1 for the first integer digit, then 10, so
            // "47" gives 0*1+4 = 4, then 4*10+7 = 47.
            double sign = 1;
            double value = 0;
            double last_value = 0;
            int floatCount = 0;
            double placeValue = 1;
            foreach (var chr in m_txtBoxContent.Text)
            {
                // '-' counts only before any digit or point.
                if (!bIsFirstChar)
                {
                    if (chr == '-')
                    {
                        isNegative = true;
                        bIsFirstChar = true;
                    }
                }
                if (chr >= '0' && chr <= '9')
                {
                    var digit = chr - '0';
                    if (!isFloat)
                    {
                        value = value * sign + digit;
                        sign = 10;
                    }
                    else
                    {
                        // Fractional digits beyond Precision stop parsing: with Precision 2,
                        // "3.14159" yields 3.14.
                        if (++floatCount > Precision)
                            break;
                        placeValue = placeValue / 10;
                        value += digit * placeValue;
                    }
                    bIsFirstChar = true;
                }
                if (chr == '.')
                {
                    // With Precision 0, parsing stops at the point, so "7.5" yields 7.
                    if (floatCount + 1 > Precision)
                        break;
                    isFloat = true;
                    bIsFirstChar = true;
                    placeValue = 1;
                }

                // Example of the untruncated case with MinValue 50, MaxValue 100 and text "75": 7
                // is below 50 but positive, so parsing continues and 75 is then stored.
                var signedValue = isNegative ? -value : value;
                //判断值范围，越过数字增长方向上的边界时截断为上一合法值；未到另一边界的部分值不截断，后续数字可使其合法
                if (isNegative ? signedValue < MinValue : signedValue > MaxValue)
                {
                    // last_value is the latest in-range prefix, or 0 if none was in range yet.
                    m_txtBoxContent.Text = last_value.ToString(CultureInfo.InvariantCulture);    
                    m_txtBoxContent.SelectionStart = m_txtBoxContent.Text.Length;
                    return;
                }
                else if (signedValue >= MinValue && signedValue <= MaxValue)
                    last_value = signedValue;
            }

            // Invariant culture keeps the separator as '.' whatever the current locale.
            m_txtBoxContent.Text = last_value.ToString(CultureInfo.InvariantCulture);
            m_txtBoxContent.SelectionStart = m_txtBoxContent.Text.Length;
        }

        /// <summary>
        /// Inverted bounds collapse MinValue to MaxValue. Empty text is seeded with the midpoint
        /// rounded to Precision: bounds 0 and 10 give "5", and the default bounds sum to 0, giving
        /// "0".
        /// </summary>
        private void NumbericTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            if (MinValue > MaxValue)
                MinValue = MaxValue;
            if (string.IsNullOrEmpty(m_txtBoxContent.Text))
            {
                double val = (MaxValue + MinValue) / 2;
                val = Math.Round(val, Precision);
                m_txtBoxContent.Text = val.ToString(CultureInfo.InvariantCulture);
            }
            // Text set after loading is treated as pasted and fully reparsed.
            isPaste = true;
        }

        private void NumbericTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks the coming TextChanged as typed input, so it takes the TryParse path instead
            // of HandlePaste.
            isPaste = false;
            ErrString = "";

            short number;
            // A digit parses here; '-', '.' and letters fall through to the checks below.
            if (!Int16.TryParse(e.Text, out number))
            {
                // '-' is allowed only when negatives are in range, no '-' exists yet and the caret
                // is at the start.
                if (MinValue < 0 && e.Text == "-" &&
                    m_txtBoxContent.Text.IndexOf('-') == -1 &&
                    m_txtBoxContent.SelectionStart == 0)
                    return;
                if (Precision > 0 && e.Text == ".")
                {
                    if (m_txtBoxContent.SelectionStart > m_txtBoxContent.Text.Length)
                    {
                        e.Handled = true;
                        return;
                    }
                    // A point is accepted when none exists yet, or when a selection starting at or
                    // after the existing point will be replaced.
                    var currPos = m_txtBoxContent.Text.IndexOf('.');
                    if (currPos == -1)
                        return;
                    if (m_txtBoxContent.SelectionStart >= currPos &&
                        m_txtBoxContent.SelectionLength > 0)
                        return;
                }
                ErrString = string.Format("'{0}'非法数据，不可用！", e.Text);
                e.Handled = true;
            }
            else
            {
                var currPos = m_txtBoxContent.Text.IndexOf('.');
                var start = m_txtBoxContent.SelectionStart;
                // Rejects a digit typed after the point once Precision fractional digits exist.
                // With Precision 2, "1.23" gives 4 - 1 = 3 > 2 and is rejected, while "1.2" gives
                // 2 and still takes one more digit. Typing over a selection is let through.
                if (currPos != -1 && currPos < start && 
                    m_txtBoxContent.Text.Length - currPos > Precision &&
                    m_txtBoxContent.SelectionLength == 0)
                {
                    ErrString = string.Format("数值不可超出小数点后取{0}位的精度限制！", Precision);
                    e.Handled = true;
                }
            }
        }

        private void NumbericTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            ErrString = "";
            if (lastLegalText == m_txtBoxContent.Text)
                return;
            // PreviewTextChanged is raised before the range check, so subscribers may see text
            // that is then reverted.
            OnPreviewTextChanged(e);

            // Empty text is left as it is, and lastLegalText is not updated.
            if (string.IsNullOrEmpty(m_txtBoxContent.Text))
                return;

            if (isPaste)
            {
                HandlePaste();
                lastLegalText = m_txtBoxContent.Text;
                return;
            }

            // Text that does not parse, such as a lone '-' or '.', is kept but not recorded as
            // legal.
            double number;
            //校验值域范围
            if (double.TryParse(m_txtBoxContent.Text, out number))
            {
                var start = m_txtBoxContent.SelectionStart;
                
                if (number > MaxValue || number < MinValue)
                {
                    // Reverting raises a nested TextChanged, which returns at the lastLegalText
                    // comparison; the caret is then put back where it was.
                    m_txtBoxContent.Text = lastLegalText;
                    m_txtBoxContent.SelectionStart = start;
                    if (number > MaxValue)
                        ErrString = string.Format("数值{0}大于最大值{1}的范围限制！", number, MaxValue);
                    else
                        ErrString = string.Format("数值{0}小于最小值{1}的范围限制！", number, MinValue);
                    return;
                }
                lastLegalText = m_txtBoxContent.Text;
            }
            // Only non-reverted changes reach this line; the revert path returns earlier and
            // leaves isPaste unchanged.
            isPaste = true;
        }

        /// <summary>
        /// Space is swallowed so it can never enter the number.
        /// </summary>
        private void NumbericTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }

        //失去焦点校验
        private void NumbericTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // Applies the same checks as NumbericTextBoxTextChanged when focus leaves the box, but
            // does not raise PreviewTextChanged.
            ErrString = "";
            if (lastLegalText == m_txtBoxContent.Text)
                return;
            if (string.IsNullOrEmpty(m_txtBoxContent.Text))
                return;

            if (isPaste)
            {
                HandlePaste();
                lastLegalText = m_txtBoxContent.Text;
                return;
            }

            double number;
            //校验值域范围
            if (double.TryParse(m_txtBoxContent.Text, out number))
            {
                var start = m_txtBoxContent.SelectionStart;

                if (number > MaxValue || number < MinValue)
                {
                    m_txtBoxContent.Text = lastLegalText;
                    m_txtBoxContent.SelectionStart = start;
                    if (number > MaxValue)
                        ErrString = string.Format("数值{0}大于最大值{1}的范围限制！", number, MaxValue);
                    else
                        ErrString = string.Format("数值{0}小于最小值{1}的范围限制！", number, MinValue);
                    return;
                }

                lastLegalText = m_txtBoxContent.Text;
            }
            isPaste = true;

            if (string.IsNullOrEmpty(m_txtBoxContent.Text))
                m_txtBoxContent.Text = lastLegalText;
        }

        /// <summary>
        /// Requires cbx_Unit's template to be applied and to contain a ToggleButton named
        /// toggleButton whose template holds a Path named arrow; otherwise tb or arrow is null.
        /// </summary>
        private void Back_MouseMove(object sender, MouseEventArgs e)
        {
            ToggleButton tb = this.cbx_Unit.Template.FindName("toggleButton", this.cbx_Unit) as ToggleButton;
            Path arrow = tb.Template.FindName("arrow", tb) as Path;
            arrow.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#45C4ED")); 

            System.ComponentModel.TypeConverter geometryConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Geometry));
            // Path markup for a triangle with its apex at the top, shown while the mouse is over
            // the area.
            arrow.Data = (Geometry)geometryConverter.ConvertFrom("M 15,0 L 0,15 30,15 z");

        }

        private void Back_MouseLeave(object sender, MouseEventArgs e)
        {
            ToggleButton tb = this.cbx_Unit.Template.FindName("toggleButton", this.cbx_Unit) as ToggleButton;
            Path arrow = tb.Template.FindName("arrow", tb) as Path; 
            arrow.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#898989"));
            System.ComponentModel.TypeConverter geometryConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Geometry));
            // Restores a triangle with its apex at the bottom when the mouse leaves.
            arrow.Data = (Geometry)geometryConverter.ConvertFrom("M 50,50 L 0,0 100,0 z");

        }

    }
}
