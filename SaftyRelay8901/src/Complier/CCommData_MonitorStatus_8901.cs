/*
 * Decodes the 16-byte status block at 0xEA for each of two MCUs into raw fields, then computes
 * displayable values. These values are fault text, chip temperatures, supply voltages, a 10-sample
 * history and LED brushes/visibility. SetValue_MCU1 and SetValue_MCU2 each check the frame, fill
 * their MCU's fields and call ConvertValue. ConvertValue recomputes everything from the latest
 * fields of both MCUs and raises PropertyChanged for the bound properties. The arrayDevFault
 * scratch list is shared by both SetValue methods and is overwritten on every call.
 */
using System.Collections.Generic;

using LocalTool;

namespace SaftyRelay8901.Complier
{
    // 运行状态，暂时没用到
    public partial class CCommData_MonitorStatus_8901 : LocalTool.BaseINotify.BaseModel, CommUart.ICommData_MonitorStatus
    {
        // 准备废弃，已经用新的结构定义
        // 监控状态
        // 「0xEA」起始地址，长度为16byte，Safety芯片的监控寄存器
        public const ushort ADDRESS_Monitor = 0x00EA;
        /// <summary>
        /// The incoming frame must be one byte longer than this, since index 0 is a leading 0x00
        /// byte and the 16 data bytes start at index 1.
        /// </summary>
        public const byte LENGTH_Monitor = 16;

        /// <summary>
        /// One entry per fault bit. The constructor fixes its size at 8, and that size bounds the
        /// bits examined in dev_fault.
        /// </summary>
        private List<string> arrayDevFault = new List<string>();
        // 支持双MCU,8种故障类型显示状态
        private byte mcu_addr_MCU1;
        private byte mcu_addr_MCU2;
        private byte dev_fault_MCU1;
        private byte dev_fault_MCU2;
        private ushort status_LED_MCU1;
        private ushort status_LED_MCU2;
        private ushort run_Temper_MCU1;
        private ushort run_Temper_MCU2;

        private ushort powerIn_MCU1;
        private ushort powerIn_MCU2;
        private ushort powerCoil_MCU1;
        private ushort powerCoil_MCU2;
        private ushort adc_vref_MCU1;
        private ushort adc_vref_MCU2;
        private ushort temper_vrefint_cal_MCU1;
        private ushort temper_vrefint_cal_MCU2;
        private ushort temper_ts_cal1_MCU1;
        private ushort temper_ts_cal1_MCU2;
        // 内电压PowerIn
        private double _v_PWR_In;
        // 前馈电压PowerFb//同时显示两个值,以便比较使用。涉及安全只读取PowerIn
        private double _v_PWR_Coil;
        // 内电压PowerIn
        private List<double> _list_V_PWR_In = new List<double>();
        // 前馈电压PowerFb//同时显示两个值,以便比较使用。涉及安全只读取PowerIn
        private List<double> _list_V_PWR_Coil = new List<double>();
        // 送前馈电压芯片内部温度
        private List<double> _listT1 = new List<double>();
        // 接前馈电压芯片内部温度
        private List<double> _listT2 = new List<double>();
        /// <summary>
        /// Set to true by every ConvertValue call, meaning at least one valid status frame has been
        /// decoded.
        /// </summary>
        private bool _isConnected = false;//用于表示界面是否已经连通

        // 送前馈电压芯片内部温度
        private double _t1;
        // 接前馈电压芯片内部温度
        private double _t2;

        private string strFaultMCU1;
        private string strFaultMCU2;
        private int _Err1LedStatus = 0;
        private int _Err2LedStatus = 0;

        private System.Windows.Visibility _err1OnVisibility = System.Windows.Visibility.Hidden;
        private System.Windows.Visibility _err2OnVisibility = System.Windows.Visibility.Hidden;
        private System.Windows.Media.SolidColorBrush _pwrBackground = System.Windows.Media.Brushes.Gray;
        private System.Windows.Media.SolidColorBrush _err1Background = System.Windows.Media.Brushes.Gray;
        private System.Windows.Media.SolidColorBrush _err2Background = System.Windows.Media.Brushes.Gray;

        public ushort GetDataAddress()
        {
            return ADDRESS_Monitor;
        }

        public byte GetDataLength()
        {
            return LENGTH_Monitor;
        }

        public void SetValue_MCU1(byte[] bytes)
        {
            // Rejects null frames, frames shorter than 17 bytes, and frames whose first byte is
            // not 0x00, leaving all MCU1 values unchanged.
            if (bytes == null || bytes.Length < LENGTH_Monitor + 1)
            {
                return;
            }
            else if (bytes[0] != 0x00)
            {
                return;
            }

            mcu_addr_MCU1 = bytes[1];
            dev_fault_MCU1 = bytes[2];
            // The LED word is split: its high byte is bytes[3] and its low byte is bytes[8].
            status_LED_MCU1 = (ushort)(bytes[3] << 8 | bytes[8]);
            // Each set bit i of the fault byte becomes "ERR : i". For example, dev_fault 0x05
            // yields "ERR : 0" and "ERR : 2".
            for (int i = 0; i < arrayDevFault.Count; i++)
            {
                arrayDevFault[i] = (((dev_fault_MCU1 >> i) & 0x1) == 0x1) ? (CCommData_MonitorOperate_8901.ERROR + " : " + i.ToString()) : CCommData_MonitorOperate_8901.OFF;
            }
            strFaultMCU1 = "";
            // Joins the active faults with CRLF. If no bit is set, the text stays empty.
            for (int i = 0; i < arrayDevFault.Count; i++)
            {
                if (arrayDevFault[i] == CCommData_MonitorOperate_8901.OFF)
                {
                    continue;
                }
                else
                {
                    if (strFaultMCU1 == "")
                    {
                        strFaultMCU1 += arrayDevFault[i];
                    }
                    else
                    {
                        strFaultMCU1 += "\r\n" + arrayDevFault[i];
                    }
                }
            }

            // 新增ADC_Vref数据结构的读取
            run_Temper_MCU1 = (ushort)(bytes[4] << 8 | bytes[5]);
            // Remaining layout, all big-endian: 4–5 temperature sensor reading, 6–7 supply input,
            // 9–10 coil supply, 11–12 internal reference reading, 13–14 reference calibration,
            // 15–16 temperature calibration.
            powerIn_MCU1 = (ushort)(bytes[6] << 8 | bytes[7]);
            powerCoil_MCU1 = (ushort)(bytes[9] << 8 | bytes[10]);
            adc_vref_MCU1 = (ushort)(bytes[11] << 8 | bytes[12]);
            temper_vrefint_cal_MCU1 = (ushort)(bytes[13] << 8 | bytes[14]);
            temper_ts_cal1_MCU1 = (ushort)(bytes[15] << 8 | bytes[16]);

            // Recomputes all outputs, so each accepted frame adds one history point.
            ConvertValue();
        }

        /// <summary>
        /// Same frame rules and layout as SetValue_MCU1, filling the MCU2 fields and strFaultMCU2.
        /// </summary>
        public void SetValue_MCU2(byte[] bytes)
        {
            if (bytes == null || bytes.Length < LENGTH_Monitor + 1)
            {
                return;
            }
            else if (bytes[0] != 0x00)
            {
                return;
            }

            mcu_addr_MCU2 = bytes[1];
            dev_fault_MCU2 = bytes[2];
            status_LED_MCU2 = (ushort)(bytes[3] << 8 | bytes[8]);
            for (int i = 0; i < arrayDevFault.Count; i++)
            {
                arrayDevFault[i] = (((dev_fault_MCU2 >> i) & 0x1) == 0x1) ? (CCommData_MonitorOperate_8901.ERROR + " : " + i.ToString()) : CCommData_MonitorOperate_8901.OFF;
            }
            strFaultMCU2 = "";
            for (int i = 0; i < arrayDevFault.Count; i++)
            {
                if (arrayDevFault[i] == CCommData_MonitorOperate_8901.OFF)
                {
                    continue;
                }
                else
                {
                    if (strFaultMCU2 == "")
                    {
                        strFaultMCU2 += arrayDevFault[i];
                    }
                    else
                    {
                        strFaultMCU2 += "\r\n" + arrayDevFault[i];
                    }
                }
            }

            // 新增ADC_Vref数据结构的读取
            run_Temper_MCU2 = (ushort)(bytes[4] << 8 | bytes[5]);
            powerIn_MCU2 = (ushort)(bytes[6] << 8 | bytes[7]);
            powerCoil_MCU2 = (ushort)(bytes[9] << 8 | bytes[10]);
            adc_vref_MCU2 = (ushort)(bytes[11] << 8 | bytes[12]);
            temper_vrefint_cal_MCU2 = (ushort)(bytes[13] << 8 | bytes[14]);
            temper_ts_cal1_MCU2 = (ushort)(bytes[15] << 8 | bytes[16]);

            ConvertValue();
        }

        /// <summary>
        /// Uses the latest fields of both MCUs each time, whichever SetValue triggered it.
        /// </summary>
        public void ConvertValue()
        {
            double temper_Vsense;
            double temper_v30;
            // Volts per degree in the linear temperature formula below.
            double temper_slope = 0.0043;

            double temper_Vref_MCU1;
            double temper_Vref_MCU2;

            // 环境温度和两个火线的电池电压计算
            _isConnected = true;

            //12位模数转换，即参考电压(3.3V)/(2的12次方)，最大值从0转到4095
            if (adc_vref_MCU1 == 0 || adc_vref_MCU1 >= 4096 - 0xFF)
            {
                temper_Vref_MCU1 = 0;
            }
            else
            {
                // The real reference voltage is calibration × 3.3 / measured reading. A reading of
                // 0, or of 3841 (4096 − 255) and above, is rejected as 0 to avoid division by zero
                // and out-of-range values.
                temper_Vref_MCU1 = (double)temper_vrefint_cal_MCU1 * 3.3 / adc_vref_MCU1;
            }
            if (adc_vref_MCU2 == 0 || adc_vref_MCU2 >= 4096 - 0xFF)
            {
                temper_Vref_MCU2 = 0;
            }
            else
            {
                temper_Vref_MCU2 = (double)temper_vrefint_cal_MCU2 * 3.3 / adc_vref_MCU2;
            }

            // Temperature is computed only with a valid reference. Otherwise _t1 keeps its
            // previous value.
            if (temper_Vref_MCU1 > 0)
            {
                temper_Vsense = (double)run_Temper_MCU1 * temper_Vref_MCU1 / 4095;
                temper_v30 = (double)temper_ts_cal1_MCU1 * 3.3 / 4095;
                // T = 30 + (V30 − Vsense) / 0.0043. For example, V30 = 0.760 V and Vsense = 0.717
                // V give 30 + 0.043/0.0043 = 40 °C.
                _t1 = 30 + (temper_v30 - temper_Vsense) / temper_slope;
            }
            if (temper_Vref_MCU2 > 0)
            {
                temper_Vsense = (double)run_Temper_MCU2 * temper_Vref_MCU2 / 4095;
                temper_v30 = (double)temper_ts_cal1_MCU2 * 3.3 / 4095;
                _t2 = 30 + (temper_v30 - temper_Vsense) / temper_slope;
            }

            // 只读取 V_PWR_In，V_PWR_Coil暂时用不上
            _v_PWR_In = (double)powerIn_MCU1 * 3.3 / 4095;
            // Both voltages come only from MCU1's readings and are scaled by 3.3/4095 without the
            // calibrated reference.
            _v_PWR_Coil = (double)powerCoil_MCU1 * 3.3 / 4095;

            // 只保存10个点
            if (_list_V_PWR_In.Count >= 10)
            {
                // 移除最早的点
                _list_V_PWR_In.RemoveAt(0);
                // All four histories are trimmed and appended together, so they always have equal
                // length and at most 10 samples.
                _list_V_PWR_Coil.RemoveAt(0);
                _listT1.RemoveAt(0);
                _listT2.RemoveAt(0);
            }

            // The properties are read after the fields were set directly above, so the history
            // stores the new values.
            _list_V_PWR_In.Add(V_PWR_In);
            _list_V_PWR_Coil.Add(V_PWR_Coil);
            _listT1.Add(T1);
            _listT2.Add(T2);

            // 更新界面信息
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("V_PWR_In"));
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("V_PWR_Coil"));
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("T2"));
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("T1"));

            // 界面中错误信息的描述
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_strFaultMCU1"));
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_strFaultMCU2"));

            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_isConnected"));

            // 显示相关状态的背景框（目前不重要，可以不显示）
            m_Err1LedStatus = 0;
            m_Err2LedStatus = 0;
            // Every status other than LED_STATUS_DEVICEOK, including LED_STATUS_ERROR, ends with
            // the error lamp visible and status 1.
            if (status_LED_MCU1 != CommUart.CCommConfigApp_8901.LED_STATUS_ERROR)
            {
                if (status_LED_MCU1 == CommUart.CCommConfigApp_8901.LED_STATUS_DEVICEOK)
                {
                    m_ERR1ONVisibility = System.Windows.Visibility.Hidden;
                    m_Err1LedStatus = 0;
                }
                else
                {
                    m_ERR1ONVisibility = System.Windows.Visibility.Visible;
                    m_Err1LedStatus = 1;
                }
            }
            else
            {
                m_ERR1ONVisibility = System.Windows.Visibility.Visible;
                m_Err1LedStatus = 1;
            }

            if (status_LED_MCU2 != CommUart.CCommConfigApp_8901.LED_STATUS_ERROR)
            {
                if (status_LED_MCU2 == CommUart.CCommConfigApp_8901.LED_STATUS_DEVICEOK)
                {
                    m_ERR2ONVisibility = System.Windows.Visibility.Hidden;
                    m_Err2LedStatus = 0;
                }
                else
                {
                    m_ERR2ONVisibility = System.Windows.Visibility.Visible;
                    m_Err2LedStatus = 1;
                }
            }
            else
            {
                m_ERR2ONVisibility = System.Windows.Visibility.Visible;
                m_Err2LedStatus = 1;
            }

            // 电压是否在范围内,小于1伏，则视为不正常
            m_PWRBackground = (_v_PWR_In >= 1) ? System.Windows.Media.Brushes.Green : System.Windows.Media.Brushes.Gray;
            // The power lamp above turns green from 1 V: raw 1241 gives 1.0001 V (green) and raw
            // 1240 gives 0.9993 V (gray). The error lamps turn red exactly when the status
            // computed above is 1.
            m_ERR1Background = (m_Err1LedStatus == 1) ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Gray;
            m_ERR2Background = (m_Err2LedStatus == 1) ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Gray;

            // 刷新Err1和Err2相关界面
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_PWRBackground"));
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_ERR1Background"));
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_ERR2Background"));
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_ERR1ONVisibility"));
            RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_ERR2ONVisibility"));

        }

        /// <summary>
        /// Fills the eight fault slots. SetValue_MCU1/2 overwrite these initial texts before they
        /// are ever joined.
        /// </summary>
        public CCommData_MonitorStatus_8901()
        {
            for (int i = 0; i < 8; i++)
            {
                arrayDevFault.Add(((i & 0x1) == 0x1) ? CCommData_MonitorOperate_8901.ERROR : CCommData_MonitorOperate_8901.OFF);
            }
        }

        // 内阻测试功能的界面操作交互
        public double V_PWR_In
        {
            // ConvertValue writes the backing fields directly and raises notifications itself.
            // These setters are for external writes.
            get { return _v_PWR_In; }
            set
            {
                _v_PWR_In = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("V_PWR_In"));
            }
        }
        public double V_PWR_Coil
        {
            get { return _v_PWR_Coil; }
            set
            {
                _v_PWR_Coil = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("V_PWR_Coil"));
            }
        }
        public double T2
        {
            set
            {
                _t2 = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("T2"));
            }
            get { return _t2; }
        }
        public double T1
        {
            set
            {
                _t1 = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("T1"));
            }
            get { return _t1; }
        }

        // 人机交互状态
        public string m_strFaultMCU1
        {
            set
            {
                strFaultMCU1 = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_strFaultMCU1"));
            }
            get { return strFaultMCU1; }
        }
        public string m_strFaultMCU2
        {
            set
            {
                strFaultMCU2 = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_strFaultMCU2"));
            }
            get { return strFaultMCU2; }
        }

        // 用于判断下位机是否已经连接
        public bool m_isConnected
        {
            // The setter is the only shown way to set this back to false.
            get { return _isConnected; }
            set
            {
                _isConnected = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_isConnected"));
            }
        }

        // 电源指示灯
        public System.Windows.Media.SolidColorBrush m_PWRBackground
        {
            get { return _pwrBackground; }
            set
            {
                _pwrBackground = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_PWRBackground"));
            }
        }

        public System.Windows.Media.SolidColorBrush m_ERR1Background
        {
            get { return _err1Background; }
            set
            {
                _err1Background = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_ERR1Background"));
            }
        }

        public System.Windows.Media.SolidColorBrush m_ERR2Background
        {
            get { return _err2Background; }
            set
            {
                _err2Background = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_ERR2Background"));
            }
        }

        public System.Windows.Visibility m_ERR1ONVisibility
        {
            get { return _err1OnVisibility; }
            set
            {
                _err1OnVisibility = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_ERR1ONVisibility"));
            }
        }

        public System.Windows.Visibility m_ERR2ONVisibility
        {
            get { return _err2OnVisibility; }
            set
            {
                _err2OnVisibility = value;
                RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_ERR2ONVisibility"));
            }
        }

        /// <summary>
        /// Internal flag for the red error background, with no change notification.
        /// </summary>
        private int m_Err1LedStatus
        {
            get
            {
                return _Err1LedStatus;
            }
            set
            {
                _Err1LedStatus = value;
            }

        }

        private int m_Err2LedStatus
        {
            get
            {
                return _Err2LedStatus;
            }
            set
            {
                _Err2LedStatus = value;
            }

        }
    }
}
