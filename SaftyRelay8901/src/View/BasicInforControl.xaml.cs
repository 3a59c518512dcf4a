/*
 * Shows a product's basic settings in text boxes, checks each edit, and writes valid values back
 * into the product. Each box follows the same cycle. GotFocus saves the current text, KeyDown with
 * Enter held validates it and moves focus away, and LostFocus runs CommitValue, which stores a
 * valid value or restores the product's value. A successful change then tints the box and shows
 * the previous value in its tooltip. Subscribers to EventHandler_AfterOpt are notified through UI
 * events on the boxes and a few click targets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace SaftyRelay8901.View
{
    /// <summary>
    /// BasicConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class BasicInforControl : UserControl
    {
        /// <summary>
        /// Target of focus after a valid Enter; when it is null, TestEnterKey moves focus to
        /// DummyBox instead.
        /// </summary>
        private TextBox m_Number;
        /// <summary>
        /// Text saved on GotFocus. CommitValue treats a box whose text still equals its saved text
        /// as unchanged, and the LostFocus handlers show this saved text in the tooltip after a
        /// change.
        /// </summary>
        private string lastStr_ConfigID;
        private string lastStr_CommPassword;
        private string lastStr_ModbusNewsletter;
        private string lastStr_PulseDetectionGap;
        private Product.CProductBase m_cProduct;

        public BasicInforControl(Product.CProductBase cProduct)
        {
            InitializeComponent();
            m_cProduct = cProduct;

            // 显示产品的基本信息；产品的值变了（如打开工程）就跟着变，输入在失去焦点时检查后写回
            ConfigID.SetBinding(TextBox.TextProperty, new Binding(nameof(cProduct.m_ConfigID)) { Source = cProduct, Mode = BindingMode.OneWay });
            // OneWay bindings only carry product values into the boxes. Edits never flow back
            // through them, so CommitValue writes to the product itself and UpdateTarget restores
            // a box from it.
            m_CommPassword.SetBinding(TextBox.TextProperty, new Binding(nameof(cProduct.m_CommPassword)) { Source = cProduct, Mode = BindingMode.OneWay });
            m_MbSlaveAddr.SetBinding(TextBox.TextProperty, new Binding(nameof(cProduct.m_MbSlaveAddr)) { Source = cProduct, Mode = BindingMode.OneWay });
            m_PulseDetectionGap.SetBinding(TextBox.TextProperty, new Binding(nameof(cProduct.m_PulseDetectionGap)) { Source = cProduct, Mode = BindingMode.OneWay });
            // Shows or hides the slave address controls once, from the product's setting at
            // construction; a later change needs its own call to
            // ControlModbusNewsletterVisibility.
            ControlModbusNewsletterVisibility(cProduct.m_MbSlaveAddrType);

            m_ProductType.Text = cProduct.m_strModelName;
            // A null or empty firmware string is shown as Ver.0.0 rather than a bare prefix.
            if ((cProduct.m_StrFirmwareVer == null) || (cProduct.m_StrFirmwareVer == ""))
            {
                m_FMVer.Text = "Ver." + "0.0";
            }
            else
            {
                m_FMVer.Text = "Ver." + cProduct.m_StrFirmwareVer;
            }

        }



        /// <summary>
        /// 字段改变处理后通知外界
        /// </summary>
        public delegate void EventAfterModify();
        /// <summary>
        /// 字段改变处理后通知外界
        /// </summary>
        private EventAfterModify m_AfterModify;
        /// <summary>
        /// 字段改变处理后通知外界
        /// </summary>
        public event EventAfterModify EventHandler_AfterOpt
        {
            add
            {
                // The controls are hooked only for the first subscriber, so each UI event reaches
                // AfterModify once however many handlers are added. The remove accessor unhooks
                // them when the delegate list becomes empty.
                if (m_AfterModify == null)
                {
                    MyMaterialCode.MouseLeftButtonDown += AfterModify;
                    ConfigInfo.MouseLeftButtonDown += AfterModify;
                    m_MbSlaveAddr.MouseLeftButtonDown += AfterModify;
                    SetModbusNewsletter.MouseLeftButtonDown += AfterModify;
                    ConfigID.LostFocus += AfterModify;
                    m_CommPassword.LostFocus += AfterModify;
                    // Unlike the other boxes, the slave address box notifies on every text change,
                    // not only when it loses focus.
                    m_MbSlaveAddr.TextChanged += AfterModify;
                    m_PulseDetectionGap.LostFocus += AfterModify;
                }
                m_AfterModify += value;
            }
            remove
            {
                m_AfterModify -= value;
                if (m_AfterModify == null)
                {
                    MyMaterialCode.MouseLeftButtonDown -= AfterModify;
                    ConfigInfo.MouseLeftButtonDown -= AfterModify;
                    m_MbSlaveAddr.MouseLeftButtonDown -= AfterModify;
                    SetModbusNewsletter.MouseLeftButtonDown -= AfterModify;
                    ConfigID.LostFocus -= AfterModify;
                    m_CommPassword.LostFocus -= AfterModify;
                    m_MbSlaveAddr.TextChanged -= AfterModify;
                    m_PulseDetectionGap.LostFocus -= AfterModify;
                }
            }
        }
        /// <summary>
        /// Adapts the mouse, focus and text-changed events to the parameterless EventAfterModify
        /// delegate.
        /// </summary>
        private void AfterModify(object sender, EventArgs e)
        {
            m_AfterModify?.Invoke();
        }

        /// <summary>
        /// Collapsed rather than Hidden, so the slave address controls take no layout space when
        /// the product has no slave address.
        /// </summary>
        public void ControlModbusNewsletterVisibility(Product.CProductBase.ENUM_YesorNo_MbSlaveAddr YesorNo)
        {
            if (YesorNo == Product.CProductBase.ENUM_YesorNo_MbSlaveAddr.Yes)
            {
                SetModbusNewsletter.Visibility = Visibility.Visible;
                m_MbSlaveAddr.Visibility = Visibility.Visible;
            }
            else
            {
                SetModbusNewsletter.Visibility = Visibility.Collapsed;
                m_MbSlaveAddr.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 锁定模式
        /// </summary>
        public void EnterLockMode()
        {
            // Only the four edit boxes are disabled; the click targets hooked in the event
            // accessor are not touched here.
            ConfigID.IsEnabled = false;
            m_CommPassword.IsEnabled = false;
            m_MbSlaveAddr.IsEnabled = false;
            m_PulseDetectionGap.IsEnabled = false;
        }
        /// <summary>
        /// 退出锁定模式
        /// </summary>
        public void ExitLockMode()
        {
            ConfigID.IsEnabled = true;
            m_CommPassword.IsEnabled = true;

            m_PulseDetectionGap.IsEnabled = true;

            m_MbSlaveAddr.IsEnabled = true;
        }
        private void ConfigID_LostFocus(object sender, RoutedEventArgs e)
        {
            // CommitValue returns false for a rejected entry, which it has already restored from
            // the product, so the highlight below is skipped.
            if (!CommitValue(ConfigID, lastStr_ConfigID, ValueCheck_ConfigId, value => m_cProduct.m_ConfigID = (byte)value))
                return;
            // Only a real change is marked. For example, focus on 5, type 12 and leave: the byte
            // 12 is stored, the box becomes 00000012, and the tooltip shows 5.
            if (lastStr_ConfigID != ConfigID.Text)
            {
                ConfigID.Background = new BrushConverter().ConvertFromString("#FFC9C9FF") as Brush;
                // SetCurrentValue keeps the OneWay binding in place; setting Text directly would
                // replace the binding. The padded text still parses, so 00000012 reads as 12.
                ConfigID.SetCurrentValue(TextBox.TextProperty, ConfigID.Text.PadLeft(8, '0'));
                ConfigID.ToolTip = "Last Config ID: " + lastStr_ConfigID;
            }


        }
        private void ConfigID_KeyDown(object sender, KeyEventArgs e)
        {
            // Runs for every key; TestEnterKey ignores the call unless Enter is currently held
            // down.
            this.TestEnterKey(ConfigID, m_Number, this.ValueCheck_ConfigId);
        }
        /// <summary>
        /// ConfigID进行数据检查
        /// </summary>
        /// <returns>"Yes" or "not 0~255"</returns>
        private string ValueCheck_ConfigId()
        {
            // Returns the sentinel Yes or the message shown to the user. Empty or non-numeric text
            // fails TryParse and gets the range message too.
            string Msg = "Yes";
            int ConfigID_value = -1;
            if (int.TryParse(ConfigID.Text, out ConfigID_value) && (ConfigID_value >= 0) && (ConfigID_value <= 255)) { }
            else { Msg = "not 0~255"; }
            return Msg;
        }

        private void ConfigID_GotFocus(object sender, RoutedEventArgs e)
        {
            lastStr_ConfigID = ConfigID.Text;
        }

        private void CommPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            lastStr_CommPassword = m_CommPassword.Text;
        }

        private void CommPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            // The ushort cast cannot wrap, because ValueCheck_CommPassword accepts only 0 to
            // 65535.
            if (!CommitValue(m_CommPassword, lastStr_CommPassword, ValueCheck_CommPassword, value => m_cProduct.m_CommPassword = (ushort)value))
                return;
            if (lastStr_CommPassword != m_CommPassword.Text)
            {
                m_CommPassword.Background = new BrushConverter().ConvertFromString("#FFC9C9FF") as Brush;
                m_CommPassword.ToolTip = "Last Comm Password: " + lastStr_CommPassword;
            }
        }
        private void CommPassword_KeyDown(object sender, KeyEventArgs e)
        {
            this.TestEnterKey(m_CommPassword, m_Number, this.ValueCheck_CommPassword);
        }
        /// <summary>
        /// CommPassword进行数据检查
        /// </summary>
        /// <returns>"Yes" or "not 0~65535"</returns>
        private string ValueCheck_CommPassword()
        {
            string Msg = "Yes";
            int CommPassword_value = -1;
            if (int.TryParse(m_CommPassword.Text, out CommPassword_value) && (CommPassword_value >= 0) && (CommPassword_value <= 65535)) { }
            else { Msg = "not 0~65535"; }
            return Msg;
        }


        private void ModbusNewsletter_GotFocus(object sender, RoutedEventArgs e)
        {
            lastStr_ModbusNewsletter = m_MbSlaveAddr.Text;
        }

        private void ModbusNewsletter_LostFocus(object sender, RoutedEventArgs e)
        {
            // The byte cast stays in range because the check limits the address to 0 to 127.
            if (!CommitValue(m_MbSlaveAddr, lastStr_ModbusNewsletter, ValueCheck_ModbusNewsletter, value => m_cProduct.m_MbSlaveAddr = (byte)value))
                return;
            if (lastStr_ModbusNewsletter != m_MbSlaveAddr.Text)
            {
                m_MbSlaveAddr.Background = new BrushConverter().ConvertFromString("#FFC9C9FF") as Brush;
                m_MbSlaveAddr.ToolTip = "Last Modbus Newsletter Number Data: " + lastStr_ModbusNewsletter;
            }
        }
        private void ModbusNewsletter_KeyDown(object sender, KeyEventArgs e)
        {
            this.TestEnterKey(m_MbSlaveAddr, m_Number, this.ValueCheck_ModbusNewsletter);
        }
        /// <summary>
        /// ModbusNewsletter进行数据检查
        /// </summary>
        /// <returns>"Yes" or "not 0~127"</returns>
        private string ValueCheck_ModbusNewsletter()
        {
            string Msg = "Yes";
            int ModbusNewsletter_value = -1;
            if (int.TryParse(m_MbSlaveAddr.Text, out ModbusNewsletter_value) && (ModbusNewsletter_value >= 0) && (ModbusNewsletter_value <= 127)) { }
            else { Msg = "not 0~127"; }
            return Msg;
        }


        private void PulseDetectionGap_GotFocus(object sender, RoutedEventArgs e)
        {
            lastStr_PulseDetectionGap = m_PulseDetectionGap.Text;
        }
        private void PulseDetectionGap_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!CommitValue(m_PulseDetectionGap, lastStr_PulseDetectionGap, ValueCheck_PulseDetectionGap, value => m_cProduct.m_PulseDetectionGap = (byte)value))
                return;
            if (lastStr_PulseDetectionGap != m_PulseDetectionGap.Text)
            {
                m_PulseDetectionGap.Background = new BrushConverter().ConvertFromString("#FFC9C9FF") as Brush;
                m_PulseDetectionGap.ToolTip = "Last Pulse detection gap Data: " + lastStr_PulseDetectionGap;
            }
        }
        private void PulseDetectionGap_KeyDown(object sender, KeyEventArgs e)
        {
            this.TestEnterKey(m_PulseDetectionGap, m_Number, this.ValueCheck_PulseDetectionGap);
        }
        /// <summary>
        /// PulseDetectionGap进行数据检查
        /// </summary>
        /// <returns>"Yes" or "not 0~255"</returns>
        private string ValueCheck_PulseDetectionGap()
        {
            string Msg = "Yes";


            // This exact placeholder text passes without parsing. CommitValue's own TryParse then
            // fails and the product value is restored without a dialog, so the placeholder never
            // reaches the product.
            if (m_PulseDetectionGap.Text == "                                             _____MS")
            {
                return Msg;
            }

            int PulseDetectionGap_value = -1;

            if (int.TryParse(m_PulseDetectionGap.Text, out PulseDetectionGap_value) && (PulseDetectionGap_value >= 0) && (PulseDetectionGap_value <= 255)) { }
            else { Msg = "not 0~255"; }
            return Msg;
        }

        /// <summary>
        /// 回车时检查输入：合法则移走焦点（提交），否则在输入框上标出原因
        /// </summary>
        private bool TestEnterKey(TextBox textBox, TextBox nextBox, Func<string> valueCheck)
        {
            // Keyboard.IsKeyDown reads the live key state, not the event's key, so any KeyDown
            // counts while Enter is held.
            if (!Keyboard.IsKeyDown(Key.Enter))
                return false;
            string strMsg = valueCheck();
            if (strMsg != "Yes")
            {
                // On failure focus stays in the box, so LostFocus and its commit do not run; the
                // box is only marked.
                textBox.ToolTip = strMsg;
                textBox.Background = Brushes.MistyRose;
                return false;
            }
            (nextBox ?? DummyBox).Focus();
            return true;
        }

        /// <summary>
        /// 失去焦点时：没改就不动；合法则写入产品；否则提示原因并恢复产品中的值
        /// </summary>
        private bool CommitValue(TextBox textBox, string strLast, Func<string> valueCheck, Action<int> setValue)
        {
            // Unchanged text counts as success, with no write and no dialog.
            if (textBox.Text == strLast)
                return true;
            string strMsg = valueCheck();
            // The second TryParse yields the int to store. It fails only when the check accepted
            // non-numeric text, as with the pulse gap placeholder.
            if (strMsg != "Yes" || !int.TryParse(textBox.Text, out int value))
            {
                if (strMsg != "Yes")
                {
                    textBox.ToolTip = strMsg;
                    new MessageWindow("notice", strMsg, "OK").ShowDialog();
                }
                // Pulls the product's current value back into the box, discarding the bad entry;
                // the null check covers a box with no binding.
                textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
                return false;
            }
            setValue(value);
            return true;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on empty grid space moves focus to DummyBox, which commits the box being
            // edited; Handled stops the click from bubbling further.
            DummyBox.Focus();
            e.Handled = true;
        }

    }
}
