/*
 * Models the 8901 device's configuration download and its monitor data. CCommData_Config_8901
 * holds a CStructCover with password, function-block, sensor, basic-info and firmware parts, plus
 * the raw bytes of the current exchange. The function-block and sensor areas are written as
 * fixed-size byte areas padded with 0xFF and are parsed back up to the first 0xFF slot; the
 * configuration CRC is computed over those padded areas. CStructCover.SetValue rebuilds each part
 * from the bytes read at its device address. The two monitor classes each keep one shared channel
 * A instance and convert received status or monitor bytes into display values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SaftyRelay8901.Complier
{
    /// <summary>
    /// 下载数据的整体结构（编译结果）：各段的帧头与帧体，及其在设备存储区中的字节
    /// </summary>
    public partial class CCommData_Config_8901
    {
        // 功能块区「0x18」到写入 CRC 的「0xCC」之间可放的功能块数
        public const int FBsMax = (ADDRESS_Crc_Write - CStructFBsFrame.ADDRESS_FB) / CStructFBsFrame.LENGTH_FB;
        // 传感器区可放的传感器数：类型在「0-2」，地址在「3-5」
        public const int SensorsMax = 3;

        /// <summary>
        /// Starts as an empty cover, so GetDataStream returns an object before anything is set;
        /// SetDataStream can later replace it with null.
        /// </summary>
        private CStructCover m_cStructCover = new CStructCover();
        /// <summary>
        /// Holds the bytes of the current exchange, either a request or data read back;
        /// GetGraphCount reads it as a byte[].
        /// </summary>
        private object m_objData;

        public CCommData_Config_8901()
        {
        }

        /// <summary>
        /// Wraps an existing cover and shares it, so later SetValue calls on that cover are seen
        /// through this instance.
        /// </summary>
        public CCommData_Config_8901(CStructCover cStructCover)
        {
            m_cStructCover = cStructCover;
        }

        public object GetDataStream()
        {
            return m_cStructCover;
        }

        public void SetDataStream(object data)
        {
            // Anything that is not a CStructCover, null included, leaves the field null, and
            // GetDataStream then returns null.
            m_cStructCover = data as CStructCover;
        }

        /// <summary>
        /// 设置本次交换的数据：请求（口令、CRC 请求、CUartCommDoubleMcu.Request* 的字节），或读出的数据
        /// </summary>
        public void SetData(object data)
        {
            m_objData = data;
        }

        public object GetData()
        {
            return m_objData;
        }

        /// <summary>
        /// 本次交换数据中的功能块帧数
        /// </summary>
        public ushort GetGraphCount()
        {
            // Null, or anything that is not a byte array, gives 0. The integer division drops a
            // trailing partial frame, so data 2.5 frames long counts as 2.
            return (ushort)((m_objData as byte[])?.Length / CStructFBsFrame.LENGTH_FB ?? 0);
        }

        /// <summary>
        /// CStructCover.SetValue sets only total, from the number of parsed frames; len and crc
        /// stay 0 there.
        /// </summary>
        public class CStructHeadFBs
        {
            public ushort total;
            public ushort len;
            public ushort crc;
        }

        public class CStructHeadSensors
        {
            public ushort total;
            public ushort len;
            public ushort crc;
        }

        public class CStructHeadFurtherInfo
        {
        }

        // 作为整段时，frame 为各传感器：第 i 个的类型在 frame[i].m_arraySensorType[0]，地址在 m_arraySensorAddr[0]
        public partial class CStructSensorsFrame
        {
            /// <summary>
            /// SetValueOfFrames fills this with at most SensorsMax entries.
            /// </summary>
            public CStructSensorsFrame[] frame;

            private byte[] GetValueOfFrames()
            {
                // More than SensorsMax sensors cannot fit in the device area, so serialization
                // stops with an exception instead of truncating.
                if (frame.Length > SensorsMax)
                    throw new InvalidOperationException("传感器数超出设备可存的 " + SensorsMax + " 个！");
                byte[] arrayByte = new byte[LENGTH_Sensors];
                for (int i = 0; i < SensorsMax; i++)
                {
                    // Types fill bytes 0 to 2 and addresses fill bytes 3 to 5, with unused slots
                    // set to 0xFF. For example, one sensor of type 0x10 at address 0x02 gives 10
                    // FF FF 02 FF FF; any bytes of LENGTH_Sensors past index 5 stay 0.
                    arrayByte[i] = i < frame.Length ? frame[i].m_arraySensorType[0] : (byte)0xFF;
                    arrayByte[SensorsMax + i] = i < frame.Length ? frame[i].m_arraySensorAddr[0] : (byte)0xFF;
                }
                return arrayByte;
            }

            // 由读出的传感器区得到各传感器（类型 0xFF 为空位）
            public void SetValueOfFrames(byte[] bytes)
            {
                // SetValue fills this object's own type and address arrays from the bytes; the
                // loop then copies them out, one sensor per entry.
                SetValue(bytes);
                List<CStructSensorsFrame> list = new List<CStructSensorsFrame>();
                // Reading stops at the first slot whose type is 0xFF, so types 10 FF 20 give one
                // sensor and the later one is dropped.
                for (int i = 0; i < SensorsMax && m_arraySensorType[i] != 0xFF; i++)
                    list.Add(new CStructSensorsFrame { m_arraySensorType = new[] { m_arraySensorType[i] }, m_arraySensorAddr = new[] { m_arraySensorAddr[i] } });
                frame = list.ToArray();
            }
        }

        public partial class CStructArrayFBsFrame
        {
            public CStructFBsFrame[] frame
            {
                get { return m_arrayCStructFBsFrame; }
                set { m_arrayCStructFBsFrame = value; }
            }

            // 整个功能块区的字节，空位为 0xFF
            public byte[] GetAreaValue()
            {
                // A null frame array counts as zero blocks, which gives an area of all 0xFF.
                int count = frame == null ? 0 : frame.Length;
                if (count > FBsMax)
                    throw new InvalidOperationException("功能块数超出设备可存的 " + FBsMax + " 个！");
                // The area always spans FBsMax frames, so its size does not depend on how many
                // blocks are used. GetValue supplies the serialized blocks, and only the first
                // count frames are copied.
                byte[] area = Enumerable.Repeat((byte)0xFF, FBsMax * CStructFBsFrame.LENGTH_FB).ToArray();
                if (count > 0)
                    Array.Copy(GetValue(), area, count * CStructFBsFrame.LENGTH_FB);
                return area;
            }

            // 由读出的功能块区得到各功能块，到第一个空位（类型 0xFF）为止
            public void SetAreaValue(byte[] area)
            {
                List<CStructFBsFrame> list = new List<CStructFBsFrame>();
                // Steps one frame at a time and ends at the first frame whose first byte is 0xFF,
                // or when less than a full frame remains. A block whose first byte is 0xFF
                // therefore ends the list when read back.
                for (int i = 0; i + CStructFBsFrame.LENGTH_FB <= area.Length && area[i] != 0xFF; i += CStructFBsFrame.LENGTH_FB)
                {
                    CStructFBsFrame cFrame = new CStructFBsFrame();
                    // Each frame gets its own copy of its bytes.
                    cFrame.SetValue(area.Skip(i).Take(CStructFBsFrame.LENGTH_FB).ToArray());
                    list.Add(cFrame);
                }
                frame = list.ToArray();
            }
        }

        public partial class CStructBasicInfo
        {
            public ushort len;
        }

        public partial class CStructFirmwareVer
        {
            public ushort len;
        }

        public class CStructCover
        {
            /// <summary>
            /// CRC 请求：第 7 步比较 MCU1 的配置 CRC，第 8 步比较全部（两个）MCU 的
            /// </summary>
            public const int CRC_78 = 7;
            /// <summary>
            /// These are the values placed in the exchange data as the CRC request for the steps
            /// named above.
            /// </summary>
            public const int CRC_ALL = 8;

            public CStructPassword headPassword;
            public CStructArrayFBsFrame arrFBsFrame;
            public CStructHeadFBs headFBs;
            public CStructSensorsFrame arrSensorFrame;
            public CStructHeadSensors headSensors;
            public CStructBasicInfo classMainBoardBasicConfig;
            public CStructHeadFurtherInfo headFurtherInfo;
            public CStructFirmwareVer verInfo;

            /// <summary>
            /// 配置的 CRC，即 MCU 在「0xFA」报告的值：CalculateDataCRC 算整个功能块区、传感器区与基本信息
            /// </summary>
            public ushort Get78CRC()
            {
                // A separate instance is built so the CRC is computed without changing this
                // cover's parts.
                CCommData_Config_8901 cData = new CCommData_Config_8901();
                byte[] area = (arrFBsFrame ?? new CStructArrayFBsFrame()).GetAreaValue();
                cData.m_cArrayFBsFrame = new CStructArrayFBsFrame();
                cData.m_cArrayFBsFrame.m_arrayCStructFBsFrame = new CStructFBsFrame[FBsMax];
                // The frame array is rebuilt from the padded area so that the CRC covers all
                // FBsMax slots, empty 0xFF ones included, as the device stores them.
                for (int i = 0; i < FBsMax; i++)
                {
                    cData.m_cArrayFBsFrame.m_arrayCStructFBsFrame[i] = new CStructFBsFrame();
                    cData.m_cArrayFBsFrame.m_arrayCStructFBsFrame[i].SetValue(area.Skip(i * CStructFBsFrame.LENGTH_FB).Take(CStructFBsFrame.LENGTH_FB).ToArray());
                }
                // Missing sensor or basic-info parts are replaced by empty ones, so the CRC still
                // has all three regions to work on.
                cData.m_cSensorFrame = arrSensorFrame ?? new CStructSensorsFrame { frame = new CStructSensorsFrame[0] };
                cData.m_cBasicInfo = classMainBoardBasicConfig ?? new CStructBasicInfo();
                return cData.CalculateDataCRC();
            }

            /// <summary>
            /// 全部 MCU 的 CRC：两个 MCU 各存整份配置，须报告同一个值
            /// </summary>
            public ushort GetALLCRC()
            {
                return Get78CRC();
            }

            /// <summary>
            /// 从设备读出的一段填回对应的部分
            /// </summary>
            public void SetValue(ushort address, byte[] data)
            {
                // Each listed address replaces its part with a freshly parsed object. Any other
                // address is ignored and leaves the cover unchanged.
                switch (address)
                {
                    case CStructBasicInfo.ADDRESS_BasicInfo:
                        classMainBoardBasicConfig = new CStructBasicInfo();
                        classMainBoardBasicConfig.SetValue(data);
                        break;
                    case CStructSensorsFrame.ADDRESS_Sensors:
                        arrSensorFrame = new CStructSensorsFrame();
                        arrSensorFrame.SetValueOfFrames(data);
                        // The header is rebuilt with total taken from the parsed count, so it
                        // agrees with the part just read.
                        headSensors = new CStructHeadSensors { total = (ushort)arrSensorFrame.frame.Length };
                        break;
                    case CStructFBsFrame.ADDRESS_FB:
                        arrFBsFrame = new CStructArrayFBsFrame();
                        arrFBsFrame.SetAreaValue(data);
                        headFBs = new CStructHeadFBs { total = (ushort)arrFBsFrame.frame.Length };
                        break;
                    case CStructFirmwareVer.ADDRESS_FirmwareVer:
                        verInfo = new CStructFirmwareVer();
                        verInfo.SetValue(data);
                        break;
                }
            }
        }
    }

    public partial class CCommData_MonitorStatus_8901
    {
        private static CCommData_MonitorStatus_8901 m_cChannelA;
        private CStructCover m_cStructCover = new CStructCover();

        /// <summary>
        /// A 通道的监控状态（唯一实例）
        /// </summary>
        public static CCommData_MonitorStatus_8901 GetInstance_CChannelA()
        {
            // Created on the first call; later calls return the same object.
            return m_cChannelA ?? (m_cChannelA = new CCommData_MonitorStatus_8901());
        }

        public object GetDataStream()
        {
            return m_cStructCover;
        }

        /// <summary>
        /// 设备送来的状态：两个 MCU 的状态字节换算成温度、电压、故障与指示灯
        /// </summary>
        public void SetDataStream(object data)
        {
            m_cStructCover = data as CStructCover;
            // When data was not a CStructCover, both MCU setters receive null.
            SetValue_MCU1(m_cStructCover?.arrStatusMCU1);
            SetValue_MCU2(m_cStructCover?.arrStatusMCU2);
        }

        /// <summary>
        /// Monitor status takes its values only through SetDataStream.
        /// </summary>
        public void SetData(object data)
        {
        }

        /// <summary>
        /// The cover's heads start empty, so this returns 0 until a cover with totals is set.
        /// </summary>
        public ushort GetGraphCount()
        {
            return (ushort)(m_cStructCover.headFBsStatus.total + m_cStructCover.headSensorStatus.total);
        }

        public class CCommDataStruct
        {
        }

        /// <summary>
        /// Pack = 1 keeps each status a single byte with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CStructFBsStatus
        {
            public byte status;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CStructSensorStatus
        {
            public byte status;
        }

        public class CStructHead
        {
            public ushort total;
        }

        public class CStructArrayFBsStatus
        {
            public CStructFBsStatus[] frame = new CStructFBsStatus[0];
        }

        public class CStructArraySensorStatus
        {
            public CStructSensorStatus[] frame = new CStructSensorStatus[0];
        }

        public class CStructCover
        {
            public CStructHead headFBsStatus = new CStructHead();
            public CStructHead headSensorStatus = new CStructHead();
            public CStructArrayFBsStatus classFBsStatus = new CStructArrayFBsStatus();
            public CStructArraySensorStatus classSensorStatus = new CStructArraySensorStatus();
            // 各 MCU 的状态：结果字节 0x00，再接「0xEA」处的 LENGTH_Monitor 个字节（SetValue_MCU1/2 的格式）
            public byte[] arrStatusMCU1;
            public byte[] arrStatusMCU2;
        }
    }

    public partial class CCommData_MonitorOperate_8901
    {
        private static CCommData_MonitorOperate_8901 m_cChannelA;
        private int m_iProperty;
        private byte[] m_bytesMonitor;

        /// <summary>
        /// 监控页绑定的数据
        /// </summary>
        public CStructMonitorStatus m_CStructMonitorStatus_8901;

        /// <summary>
        /// Wraps the operation data so a view can reach it through one property.
        /// </summary>
        public class CStructMonitorStatus
        {
            public CCommData_MonitorOperate_8901 classMonitorOperate;
        }

        /// <summary>
        /// A 通道的在线操作数据（唯一实例）
        /// </summary>
        public static CCommData_MonitorOperate_8901 GetInstance_CChannelA()
        {
            if (m_cChannelA == null)
            {
                m_cChannelA = new CCommData_MonitorOperate_8901();
                // The wrapper points back at the instance that owns it, which lets the monitor
                // screen use it as DataContext.
                m_cChannelA.m_CStructMonitorStatus_8901 = new CStructMonitorStatus { classMonitorOperate = m_cChannelA };
            }
            return m_cChannelA;
        }

        /// <summary>
        /// 本次交换的类型：0 读取 CRC，1 读取监控数据
        /// </summary>
        public void Property(int iProperty)
        {
            m_iProperty = iProperty;
        }

        public int GetProperty()
        {
            return m_iProperty;
        }

        /// <summary>
        /// 读出的「0xD2」处监控字节
        /// </summary>
        public object GetDataStream()
        {
            return m_bytesMonitor;
        }

        public void SetDataStream(object data)
        {
            // Stores the bytes only; unlike SetData, it does not convert them into channel states.
            // A value that is not a byte array leaves null.
            m_bytesMonitor = data as byte[];
        }

        /// <summary>
        /// 设备送来的监控字节：换算成输入、功能块与输出的状态
        /// </summary>
        public void SetData(object data)
        {
            // Data that is not a byte array is ignored, and the previous monitor bytes are kept.
            if (data is byte[] bytes)
            {
                // Keeping the raw bytes lets GetDataStream return the same bytes that SetValue
                // converted.
                m_bytesMonitor = bytes;
                SetValue(bytes);
            }
        }

        public ushort GetGraphCount()
        {
            // A fixed count of input plus output channels, independent of the data received.
            return (ushort)(InCount + OutCount);
        }
    }
}
