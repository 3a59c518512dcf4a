using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SaftyRelay8901.Complier
{
    /// <summary>
    /// 下载数据的整体结构（编译结果）：各段的帧头与帧体
    /// </summary>
    public partial class CCommData_Config_8901
    {
        private CStructCover m_cStructCover = new CStructCover();
        private object m_objData;

        public CCommData_Config_8901()
        {
        }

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
            m_cStructCover = data as CStructCover;
        }

        /// <summary>
        /// 设置本次交换的数据（请求的字节或命令）
        /// </summary>
        public void SetData(object data)
        {
            m_objData = data;
        }

        /// <summary>
        /// 本次交换数据中的功能块帧数
        /// </summary>
        public ushort GetGraphCount()
        {
            return (ushort)((m_objData as byte[])?.Length / CStructFBsFrame.LENGTH_FB ?? 0);
        }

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

        public partial class CStructSensorsFrame
        {
            public CStructSensorsFrame[] frame;
        }

        public partial class CStructArrayFBsFrame
        {
            public CStructFBsFrame[] frame;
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
            /// 第 7 步：78 区的 CRC；第 8 步：全部数据的 CRC
            /// </summary>
            public const int CRC_78 = 7;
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
            /// 功能块与传感器两段的 CRC
            /// </summary>
            public ushort Get78CRC()
            {
                return (ushort)((headFBs?.crc ?? 0) ^ (headSensors?.crc ?? 0));
            }

            /// <summary>
            /// 全部数据（两段及基本信息、版本）的 CRC
            /// </summary>
            public ushort GetALLCRC()
            {
                byte[] basic = classMainBoardBasicConfig?.GetValue() ?? new byte[0];
                byte[] ver = verInfo?.GetValue() ?? new byte[0];
                byte[] crc = BitConverter.GetBytes(Get78CRC());
                return new LocalTool.BaseINotify.CStructCrc().CheckSum_CCITT(crc.Concat(basic).Concat(ver).ToArray());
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
            return m_cChannelA ?? (m_cChannelA = new CCommData_MonitorStatus_8901());
        }

        public object GetDataStream()
        {
            return m_cStructCover;
        }

        public void SetDataStream(object data)
        {
            m_cStructCover = data as CStructCover;
        }

        public void SetData(object data)
        {
            if (data is byte[] bytes)
                SetValue_MCU1(bytes);
        }

        public ushort GetGraphCount()
        {
            return (ushort)(m_cStructCover.headFBsStatus.total + m_cStructCover.headSensorStatus.total);
        }

        public class CCommDataStruct
        {
        }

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
        }
    }

    public partial class CCommData_MonitorOperate_8901
    {
        private static CCommData_MonitorOperate_8901 m_cChannelA;
        private int m_iProperty;

        /// <summary>
        /// 监控页绑定的数据
        /// </summary>
        public CStructMonitorStatus m_CStructMonitorStatus_8901;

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

        public object GetDataStream()
        {
            return m_iProperty;
        }

        public void SetDataStream(object data)
        {
            SetData(data);
        }

        public void SetData(object data)
        {
            if (data is byte[] bytes)
                SetValue(bytes);
        }

        public ushort GetGraphCount()
        {
            return (ushort)(InCount + OutCount);
        }
    }
}
