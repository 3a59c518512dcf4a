/*
 * Routes one exchange request to the safety MCUs according to the request's type. A
 * monitor-operate request with property 0 rereads both MCUs' CRCs; otherwise it reads the monitor
 * bytes. A monitor-status request reads both MCUs' status. A config request is an int (reread
 * CRCs), a password (written to both) or a byte array whose length marks a read from MCU1 or a
 * write to both. CRCs read here are kept in two fields and returned by the getters. Dual_单播消息
 * reports success as true on every path that returns; failures come out as IOException from the
 * read and write calls.
 */
using SaftyRelay8901.CommUart;
using SaftyRelay8901.Complier;
using SaftyRelay8901.Database;
using System;

namespace SaftyRelay8901.UartProtocal
{
    /// <summary>
    /// 双 MCU 的单播交换：两个安全 MCU 各存一份配置，写入的数据分别单播给 MCU1 与 MCU2；
    /// 读取由 MCU1 应答；CRC 请求读出两个 MCU 各自算出的配置 CRC（MCU1 的为 CRC78，MCU2 的为 CRCALL）。
    /// 设备无应答或拒绝时抛出 IOException。
    /// </summary>
    public partial class CUartCommDoubleMcu
    {
        public enum EMcu
        {
            SafeMcu,
        }

        /// <summary>
        /// Zero until ReadOpponentsCRC first runs; the getters return these stored values without
        /// contacting the device.
        /// </summary>
        private ushort m_OpponentsCRC78;
        private ushort m_OpponentsCRCALL;

        /// <summary>
        /// 打开与安全 MCU 的通讯
        /// </summary>
        public void CommStartSafeMcu()
        {
            // Requires SetPort to have supplied the port.
            m_cPort.OpenPort();
        }

        /// <summary>
        /// 读请求：地址、长度
        /// </summary>
        public static byte[] RequestRead(ushort address, byte length)
        {
            // Address high byte first. For example, address 0x1234 with length 8 gives {0x12,
            // 0x34, 0x08}.
            return new byte[] { (byte)(address >> 8), (byte)address, length };
        }

        /// <summary>
        /// 写请求：地址、长度、数据
        /// </summary>
        public static byte[] RequestWrite(ushort address, byte[] data)
        {
            // Three header bytes followed by the data; e.g. address 0x0100 with data {0xAA, 0xBB}
            // gives {0x01, 0x00, 0x02, 0xAA, 0xBB}.
            byte[] request = new byte[3 + data.Length];
            // The header comes from RequestRead, so both requests share one layout and the length
            // byte is the data length.
            Array.Copy(RequestRead(address, (byte)data.Length), request, 3);
            Array.Copy(data, 0, request, 3, data.Length);
            return request;
        }

        /// <summary>
        /// 与安全 MCU 交换一次数据，返回 (是否成功, 应答数据)。cData 带着请求：
        /// 监控操作数据按 Property（0 CRC，1 监控字节），监控状态数据读两个 MCU 的状态，
        /// 配置数据按 SetData 的内容（口令、CRC_78/CRC_ALL、RequestRead/RequestWrite 的字节）；
        /// 读出的配置段填回 cData 的 CStructCover，并作为 cData 的数据。
        /// </summary>
        public Tuple<bool, ICommData_Config> Dual_单播消息(EMcu eMcu, ICommData_Config cData)
        {
            if (cData is CCommData_MonitorOperate_8901 cOperate)
            {
                // Property 0 leaves cData unchanged; the caller reads the CRCs afterwards through
                // the getters.
                if (cOperate.GetProperty() == 0)
                {
                    ReadOpponentsCRC();
                    return Tuple.Create(true, cData);
                }
                // Any other property reads the monitor bytes with the default read and returns
                // them in a new reply object.
                byte[] bytes = new byte[CCommData_MonitorOperate_8901.LENGTH_Monitor];
                ReadData(CCommData_MonitorOperate_8901.ADDRESS_Monitor, CCommData_MonitorOperate_8901.LENGTH_Monitor, ref bytes);
                CCommData_MonitorOperate_8901 cReply = new CCommData_MonitorOperate_8901();
                cReply.SetDataStream(bytes);
                return Tuple.Create(true, (ICommData_Config)cReply);
            }
            if (cData is ICommData_MonitorStatus)
                return Tuple.Create(true, ReadStatus());

            // Every remaining request is taken as a config request; another type would fail this
            // cast.
            CCommData_Config_8901 cConfig = (CCommData_Config_8901)cData;
            object request = cConfig.GetData();
            // Only the type of an int payload matters; its value is not read.
            if (request is int)
            {
                // CStructCover.CRC_78 / CRC_ALL
                ReadOpponentsCRC();
            }
            else if (request is CCommData_Config_8901.CStructPassword cPassword)
            {
                WriteDual(CCommData_Config_8901.CStructPassword.ADDRESS, cPassword.GetValue());
            }
            else
            {
                byte[] bytes = (byte[])request;
                // Rebuilds the address high byte first, as RequestRead wrote it.
                ushort address = (ushort)(bytes[0] << 8 | bytes[1]);
                // Exactly three bytes is a read request whose third byte is the length; e.g.
                // {0x00, 0x10, 0x04} reads 4 bytes at 0x0010 from MCU1.
                if (bytes.Length == 3)
                {
                    byte[] data = new byte[bytes[2]];
                    ReadData_MCU1(address, bytes[2], ref data);
                    // The data read replaces the request as cConfig's data, and when the data
                    // stream is a CStructCover the section at that address is filled in too.
                    cConfig.SetData(data);
                    (cConfig.GetDataStream() as CCommData_Config_8901.CStructCover)?.SetValue(address, data);
                }
                else
                {
                    // Longer arrays are writes: everything after the three header bytes is the
                    // data, sent to both MCUs.
                    byte[] data = new byte[bytes.Length - 3];
                    Array.Copy(bytes, 3, data, 0, data.Length);
                    WriteDual(address, data);
                    // Writing the CRC address makes both MCUs' freshly computed CRCs be read back
                    // into the stored fields.
                    if (address == CCommData_Config_8901.ADDRESS_Crc_Write)
                        ReadOpponentsCRC();
                }
            }
            // Returns the same object that came in; reads have updated it in place.
            return Tuple.Create(true, cData);
        }

        /// <summary>
        /// 两个 MCU 的状态（「0xEA」），前面各加结果字节 0x00
        /// </summary>
        private ICommData_Config ReadStatus()
        {
            CCommData_MonitorStatus_8901.CStructCover cStatus = new CCommData_MonitorStatus_8901.CStructCover();
            // Each status array is one byte longer than the read; new arrays are zero-filled, so
            // the leading result byte stays 0x00 and the status starts at index 1.
            cStatus.arrStatusMCU1 = new byte[CCommData_MonitorStatus_8901.LENGTH_Monitor + 1];
            cStatus.arrStatusMCU2 = new byte[CCommData_MonitorStatus_8901.LENGTH_Monitor + 1];
            byte[] bytes = new byte[CCommData_MonitorStatus_8901.LENGTH_Monitor];
            ReadData_MCU1(CCommData_MonitorStatus_8901.ADDRESS_Monitor, CCommData_MonitorStatus_8901.LENGTH_Monitor, ref bytes);
            Array.Copy(bytes, 0, cStatus.arrStatusMCU1, 1, bytes.Length);
            // bytes is reused for MCU2 only after MCU1's copy has been taken.
            ReadData_MCU2(CCommData_MonitorStatus_8901.ADDRESS_Monitor, CCommData_MonitorStatus_8901.LENGTH_Monitor, ref bytes);
            Array.Copy(bytes, 0, cStatus.arrStatusMCU2, 1, bytes.Length);
            CCommData_MonitorStatus_8901 cReply = new CCommData_MonitorStatus_8901();
            cReply.SetDataStream(cStatus);
            return cReply;
        }

        /// <summary>
        /// MCU1 is written first; if its write throws, MCU2 is not written.
        /// </summary>
        private void WriteDual(ushort address, byte[] data)
        {
            WriteData(address, data, (byte)CModuleBase.CMcuID.MCU1);
            WriteData(address, data, (byte)CModuleBase.CMcuID.MCU2);
        }

        /// <summary>
        /// 两个 MCU 各自算出的配置 CRC（「0xFA」）
        /// </summary>
        private void ReadOpponentsCRC()
        {
            CCommData_Config_8901 cConfig = new CCommData_Config_8901();
            byte[] bytes = new byte[CCommData_Config_8901.LENGTH_Crc];
            ReadData_MCU1(CCommData_Config_8901.ADDRESS_Crc_Read, CCommData_Config_8901.LENGTH_Crc, ref bytes);
            // MCU1's CRC is stored as CRC78 and MCU2's as CRCALL.
            m_OpponentsCRC78 = cConfig.TransCRC_BytesToUint16(bytes);
            ReadData_MCU2(CCommData_Config_8901.ADDRESS_Crc_Read, CCommData_Config_8901.LENGTH_Crc, ref bytes);
            m_OpponentsCRCALL = cConfig.TransCRC_BytesToUint16(bytes);
        }

        public ushort GetOpponentsCRC78()
        {
            return m_OpponentsCRC78;
        }

        public ushort GetOpponentsCRCALL()
        {
            return m_OpponentsCRCALL;
        }
    }
}
