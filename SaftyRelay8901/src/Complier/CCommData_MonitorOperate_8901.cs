/*
 * Decodes the 24-byte monitor block at 0xD2 into observable ON/OFF values for the digital inputs,
 * the function blocks and the digital outputs, ready for WPF binding. SetValue reads three
 * big-endian words: DI state (bytes 0–1), DO state (bytes 2–3) and a fault/LED word (bytes 12–13).
 * It writes the port bits into cInValues and cOutValues, then calls DataConvert for the FB flags
 * and the status texts. The UpdateValues* methods later copy these results into CModuleBase lists
 * by index.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Collections.ObjectModel;

using LocalTool;
using SaftyRelay8901.Database;

namespace SaftyRelay8901.Complier
{
    public partial class CCommData_MonitorOperate_8901 : LocalTool.BaseINotify.BaseModel, CommUart.ICommData_MonitorOperate
    {
        /// <summary>
        /// Six DI channels and five DO channels. The first InCount entries of cInValues are the
        /// DIs, and the FB entries follow them.
        /// </summary>
        public const int InCount = 6;
        public const int OutCount = 5;
        public const string OFF = "OFF";
        public const string ON = "ON";
        public const string ERROR = "ERR";
        /// <summary>
        /// Both collections are filled once in the constructor and never resized, so the fixed
        /// indexes used in SetValue and DataConvert stay valid.
        /// </summary>
        public ObservableCollection<COperateValue> cInValues = new ObservableCollection<COperateValue>();
        public ObservableCollection<COperateValue> cOutValues = new ObservableCollection<COperateValue>();
        /// <summary>
        /// FB on/off flags: entry i takes DI-word bit i+6, so entry 0 is bit 6.
        /// </summary>
        public bool[] bValueFunc = new bool[InCount + CModuleFunctionBlocks.FBsCount];

        // 监控读取
        // 「0xD2」起始地址，长度为24byte，Safety芯片的监控寄存器
        public const ushort ADDRESS_Monitor = 0x00D2;
        public const byte LENGTH_Monitor = 24;

        public ushort GetDataAddress()
        {
            return ADDRESS_Monitor;
        }

        public byte GetDataLength()
        {
            return LENGTH_Monitor;
        }

        /// <summary>
        /// Creates InCount + FBsCount input entries and OutCount output entries. DataConvert relies
        /// on these exact counts.
        /// </summary>
        public CCommData_MonitorOperate_8901()
        {
            // DI和FBx的状态
            for (int i = 0; i < InCount + CModuleFunctionBlocks.FBsCount; i++)
            {
                cInValues.Add(new COperateValue());
            }
            // DO的状态
            for (int i = 0; i < OutCount; i++)
            {
                cOutValues.Add(new COperateValue());
            }
        }

        public void SetValue(byte[] bytes)
        {
            // Frames shorter than 24 bytes, or null, are ignored and the previous values stay
            // displayed.
            if(bytes==null||bytes.Length<LENGTH_Monitor)
                return;
            // Example: bytes 0–1 = {0x00, 0x05} give statusDI 0x0005, so DI0 and DI2 are ON.
            ushort statusDI = (ushort)((bytes[0] << 8) | bytes[1]);
            ushort statusDO = (ushort)((bytes[2] << 8) | bytes[3]);
            ushort statusMCU1Fault = (ushort)((bytes[12] << 8) | bytes[13]);
            // Only the first six input entries get m_bValue here. FB entries are reported through
            // bValueFunc and their m_strStatus instead.
            for (int i = 0; i < InCount; i++)
            {
                cInValues[i].m_bValue = ((statusDI >> i) & 0x1) != 0;
            }
            for (int i = 0; i < OutCount; i++)
            {
                cOutValues[i].m_bValue = ((statusDO >> i) & 0x1) != 0;
            }
            // Runs after the per-bit loops, so the status texts are refreshed from the same frame.
            DataConvert(statusDI, statusDO, statusMCU1Fault);
        }

        /// <summary>
        /// Copies state by position, stopping at the shorter list, so extra modules keep their old
        /// bIsOn value.
        /// </summary>
        public void UpdateValuesInputPort(ref List<CModuleBase> m_listInputPort)
        {
            for (int i = 0; i < cInValues.Count; i++)
            {
                if (i >= m_listInputPort.Count)
                    break;
                m_listInputPort[i].bIsOn = cInValues[i].m_bValue;
            }
        }

        /// <summary>
        /// Copies bValueFunc by position, with the same shorter-list rule as the port updates.
        /// </summary>
        public void UpdateValuesFBs(ref List<CModuleBase> m_listFBs)
        {
            for (int i = 0; i < bValueFunc.Length; i++)
            {
                if (i >= m_listFBs.Count)
                    break;
                m_listFBs[i].bIsOn = bValueFunc[i];
            }
        }

        public void UpdateValuesOutputPort(ref List<CModuleBase> m_listOutputPort)
        {
            for (int i = 0; i < cOutValues.Count; i++)
            {
                if (i >= m_listOutputPort.Count)
                    break;
                m_listOutputPort[i].bIsOn = cOutValues[i].m_bValue;
            }
        }

        private void DataConvert(ushort statusDI, ushort statusDO, ushort statusFault)
        {
            // The FB flags come from the DI word above its six port bits.
            for (int i = 0; i < bValueFunc.Length; i++)
            {
                bValueFunc[i] = ((statusDI >> (i + InCount)) & 0x1) != 0;
            }

            // 3指亮灭闪烁「100ms闪」，1为常亮，0为常灭
            cInValues[0].m_strStatus = (((statusFault >> 14) & 0x3) != 0) ? ON : OFF;
            // Each DI has a 2-bit LED code, starting at bits 15–14 for DI0 and moving down two
            // bits per channel to bits 5–4 for DI5. Any nonzero code (1 steady, 3 blinking, or 2)
            // shows ON.
            cInValues[1].m_strStatus = (((statusFault >> 12) & 0x3) != 0) ? ON : OFF;
            cInValues[2].m_strStatus = (((statusFault >> 10) & 0x3) != 0) ? ON : OFF;
            cInValues[3].m_strStatus = (((statusFault >> 8) & 0x3) != 0) ? ON : OFF;
            cInValues[4].m_strStatus = (((statusFault >> 6) & 0x3) != 0) ? ON : OFF;
            cInValues[5].m_strStatus = (((statusFault >> 4) & 0x3) != 0) ? ON : OFF;

            // DO的状态从2判断
            cOutValues[0].m_strStatus = (((statusDO >> 0) & 0x1) != 0) ?ON: OFF;
            // Output status reads every second DO bit (0, 2, 4, 6), while m_bValue above used
            // consecutive bits. cOutValues[4] gets no status here.
            cOutValues[1].m_strStatus = (((statusDO >> 2) & 0x1) != 0) ? ON : OFF;
            cOutValues[2].m_strStatus = (((statusDO >> 4) & 0x1) != 0) ? ON : OFF;
            cOutValues[3].m_strStatus = (((statusDO >> 6) & 0x1) != 0) ? ON : OFF;

            // FBx的状态从 0 判断
            for (int i = 0; i < CModuleFunctionBlocks.FBsCount; i++)
            {
                // FB i reads the 2-bit pair at bit 4 + 6*i. For example, FB1 reads bits 11–10.
                cInValues[InCount + i].m_strStatus = (((statusFault >> (4 + i * 6)) & 0x3) != 0) ? ON : OFF;
            }
        }

        // DI/FBx/DO为周期刷新，不会触发事件，所以该类只在外部直接读取使用，注意空间释放地方
        public class COperateValue : LocalTool.BaseINotify.BaseModel
        {
            // 记录相关状态和图片
            private bool bValue;
            private string strValue;
            private string strStatus;
            private SolidColorBrush picBackground;
            private SolidColorBrush ledBackground;

            /// <summary>
            /// Setting the boolean also rewrites the text to ON/OFF and notifies m_strValue. No
            /// change is raised for m_bValue itself.
            /// </summary>
            public bool m_bValue
            {
                get
                {
                    return bValue;
                }
                set
                {
                    bValue = value;

                    // 这里添加相关属性
                    strValue = (bValue) ? CCommData_MonitorOperate_8901.ON : CCommData_MonitorOperate_8901.OFF;
                    RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_strValue"));
                }
            }
            public string m_strValue
            {
                get
                {
                    return strValue;
                }
                set
                {
                    strValue = value;

                    // 这里添加相关属性
                    RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_strValue"));
                }
            }
            /// <summary>
            /// The LED colour is derived from the text: exactly "OFF" gives gray, and every other
            /// value, including ERR or null, gives red.
            /// </summary>
            public string m_strStatus
            {
                get
                {
                    return strStatus;
                }
                set
                {
                    strStatus = value;
                    // Assigning m_LEDBackground raises its own change notification, so bindings to
                    // the LED colour refresh as well.
                    if (strStatus == CCommData_MonitorOperate_8901.OFF)
                    {
                        m_LEDBackground = Brushes.Gray;
                    }
                    else
                    {
                        m_LEDBackground = Brushes.Red;
                    }

                    // 这里添加相关属性
                    RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_strStatus"));
                }
            }

            public SolidColorBrush m_PicBackground
            {
                get { return picBackground; }
                set
                {
                    picBackground = value;
                    RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_PicBackground"));
                }
            }

            public SolidColorBrush m_LEDBackground
            {
                get { return ledBackground; }
                set
                {
                    ledBackground = value;
                    RaisePropertyChanged(ModelPropertyChanged.GetPropertyName("m_LEDBackground"));
                }
            }
        }
    }
}
