/*
 * Connects named elements of a monitor screen to the monitor status and online-operation objects
 * through WPF data bindings. Each binding sets its source explicitly instead of taking it from
 * DataContext. The public Bind first wires the LEDs, the two MCUs' fault text, and the
 * temperatures and voltages to the status object. It then wires every input and output channel to
 * its entry in cInValues or cOutValues. The private helpers look each name up with FindName and
 * skip names the screen lacks, so one routine serves screens of different layouts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using SaftyRelay8901.Complier;

namespace SaftyRelay8901.CommUart.Monitor
{
    /// <summary>
    /// 监视画面（MonitorCtl_*）各控件与监控数据的绑定：控件按名称找到，画面里没有的略过
    /// </summary>
    public static class CMonitorCtlBinding
    {
        public static void Bind(FrameworkElement monitorCtl, CCommData_MonitorOperate_8901 cData_Operate, CCommData_MonitorStatus_8901 cData_Status)
        {
            // 指示灯、两个 MCU 的故障、温度与电压
            Bind(monitorCtl, "led_Power", Shape.FillProperty, cData_Status, "m_PWRBackground");
            Bind(monitorCtl, "led_Err1", Shape.FillProperty, cData_Status, "m_ERR1Background");
            Bind(monitorCtl, "led_Err2", Shape.FillProperty, cData_Status, "m_ERR2Background");
            Bind(monitorCtl, "led_Err1_On", UIElement.VisibilityProperty, cData_Status, "m_ERR1ONVisibility");
            Bind(monitorCtl, "led_Err2_On", UIElement.VisibilityProperty, cData_Status, "m_ERR2ONVisibility");
            Bind(monitorCtl, "strFaultMCU1", TextBlock.TextProperty, cData_Status, "m_strFaultMCU1");
            Bind(monitorCtl, "strFaultMCU2", TextBlock.TextProperty, cData_Status, "m_strFaultMCU2");
            // The format string turns the bound number into display text. For example, a T1 of
            // 36.27 shows as "CPU1: 36.3 ℃", and a V_PWR_Coil of 23.8 as "Coil: 23.80 V".
            Bind(monitorCtl, "s_CPU1temper", TextBlock.TextProperty, cData_Status, "T1", "CPU1: {0:F1} ℃");
            Bind(monitorCtl, "s_CPU2temper", TextBlock.TextProperty, cData_Status, "T2", "CPU2: {0:F1} ℃");
            Bind(monitorCtl, "s_Coilvoltage", TextBlock.TextProperty, cData_Status, "V_PWR_Coil", "Coil: {0:F2} V");
            Bind(monitorCtl, "s_Sourcevoltage", TextBlock.TextProperty, cData_Status, "V_PWR_In", "Source: {0:F2} V");
            // Fixed labels are written only where the XAML left the text empty.
            SetText(monitorCtl, "str_LED_PWR", "PWR");
            SetText(monitorCtl, "str_LED_ERR1", "ERR1");
            SetText(monitorCtl, "str_LED_ERR2", "ERR2");

            // 各输入：值、指示灯及其状态
            for (int i = 0; i < CCommData_MonitorOperate_8901.InCount; i++)
            {
                // Control names count from 1 while the array index starts at 0, so i = 0 binds
                // strValue_InCH1 to cInValues[0]. cInValues must hold at least InCount entries.
                Bind(monitorCtl, "strValue_InCH" + (i + 1), TextBlock.TextProperty, cData_Operate.cInValues[i], "m_strValue");
                Bind(monitorCtl, "staFault_InCH" + (i + 1), TextBlock.TextProperty, cData_Operate.cInValues[i], "m_strStatus");
                Bind(monitorCtl, "pic_InCH" + (i + 1), Shape.FillProperty, cData_Operate.cInValues[i], "m_LEDBackground");
            }
            // 各输出：值、指示灯及其状态
            for (int i = 0; i < CCommData_MonitorOperate_8901.OutCount; i++)
            {
                Bind(monitorCtl, "strValue_Out" + (i + 1), TextBlock.TextProperty, cData_Operate.cOutValues[i], "m_strValue");
                Bind(monitorCtl, "staFault_Out" + (i + 1), TextBlock.TextProperty, cData_Operate.cOutValues[i], "m_strStatus");
                Bind(monitorCtl, "pic_Out" + (i + 1), Shape.FillProperty, cData_Operate.cOutValues[i], "m_LEDBackground");
                // The pic_ and led_ elements of an output both show the same m_LEDBackground, so a
                // screen can use either name or both.
                Bind(monitorCtl, "led_Out" + (i + 1), Shape.FillProperty, cData_Operate.cOutValues[i], "m_LEDBackground");
                SetText(monitorCtl, "str_LED_OUT" + (i + 1), "OUT" + (i + 1));
            }
        }

        private static void Bind(FrameworkElement monitorCtl, string name, DependencyProperty property, object source, string path, string format = null)
        {
            // A name that is missing, or that names something other than a FrameworkElement, is
            // skipped silently. A null format shows the value without formatting.
            if (monitorCtl.FindName(name) is FrameworkElement element)
                element.SetBinding(property, new Binding(path) { Source = source, StringFormat = format });
        }

        private static void SetText(FrameworkElement monitorCtl, string name, string text)
        {
            // Text already set in the XAML is kept; only a null or empty TextBlock gets the
            // default.
            if (monitorCtl.FindName(name) is TextBlock textBlock && string.IsNullOrEmpty(textBlock.Text))
                textBlock.Text = text;
        }
    }
}
