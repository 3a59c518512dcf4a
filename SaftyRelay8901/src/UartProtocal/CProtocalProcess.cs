using LocalTool.BaseINotify;
using System;
using System.Threading;

namespace SaftyRelay8901.UartProtocal
{
    /// <summary>
    /// 处理串口和模块实际通讯时的数据过程
    /// </summary>
    // 串口帧（请求与应答格式相同，多字节数值高位在前）：
    //   偏移  长度  请求（PC → 设备）                        应答（设备 → PC）
    //   0     1     帧头 0xA5                                帧头 0x5A
    //   1     1     功能 eRead 0x00 / eWrite 0x01 / eWriteIntoFlash 0x02（应答同请求）
    //   2     1     MCU id：1 MCU1，2 MCU2，3 MCU_Once（读由 MCU1 应答，写入两个 MCU）；其余 id 设备不应答
    //   3     1     帧序号，每帧加一（应答带回）
    //   4     2     口令                                     结果：0 成功，1 帧 CRC 错，2 地址越界，
    //                                                        3 写Flash被拒（0xCC 处写入的 CRC 与 MCU 算出的不符）
    //   6     2     地址（应答同请求）
    //   8     1     长度（应答同请求）
    //   9     n     写：长度个数据；读、写Flash：无          读：长度个数据；其余：无
    //   9+n   2     CRC：LocalTool CStructCrc.CheckSum_CCITT（多项式 0x1021，初值 0xFFFF），覆盖此前全部字节
    // 每个 MCU 的存储区见 Complier 中的数据类：基本信息 0x00、传感器 0x0C、功能块 0x18（18 个 × 10 字节）、
    // 写入的 CRC 0xCC、固件版本 0xCE、监控操作 0xD2、监控状态 0xEA、MCU 算出的配置 CRC 0xFA。
    public class CProtocalProcess
    {
        public const byte HEAD_TX = 0xA5;
        public const byte HEAD_RX = 0x5A;
        public const int LENGTH_HEAD = 9;
        public const int LENGTH_CRC = 2;

        // 帧序号
        private static int s_iIndex;

        enum enumFunc
        {
            eRead = 0x00,
            eWrite = 0x01,
            eWriteIntoFlash =0x02,
        }

        enumFunc _eFunc;
        enumFunc eFunc
        {
            get
            {
                return this._eFunc;
            }
            set
            {
                this._eFunc = value;
            }
        }


        /// <summary>
        /// 发送帧类型标志
        /// </summary>
        private byte m_Frame_Func;
        private byte m_Frame_McuId;
        private byte m_Frame_Index;
        private ushort m_Frame_Password;
        private ushort m_Frame_Address;
        private byte m_Frame_length;

        /// <summary>
        /// 设置获取或者写入的地址、长度、数据
        /// </summary>
        /// <param name="mcuID"></param>
        /// <param name="Address"></param>
        /// <param name="length"></param>
        /// <param name="password"></param>
        public void SetParam(byte mcuID, ushort Address, byte length, ushort password)
        {
            m_Frame_McuId = mcuID;
            m_Frame_Address = Address;
            m_Frame_length = length;
            m_Frame_Password = password;
        }

        //////////////////////////////
        //以下为读取模块时的协议过程！！
        //////////////////////////////

        public byte[] GenerateTxBytes_Read()
        {
            eFunc = enumFunc.eRead;
            return GenerateTxBytes(null);
        }

        /// <summary>
        /// 生成需要通过串口发送出去的字节序列
        /// </summary>
        /// <returns></returns>
        public byte[] GenerateTxBytes_Write(byte[] bytesWrite)
        {
            eFunc = enumFunc.eWrite;
            return GenerateTxBytes(bytesWrite);
        }

        /// <summary>
        /// 处理得到的串口返回字节序列
        /// </summary>
        /// <param name="rxBytes"></param>
        /// <returns>读出的数据；应答缺失或有误时为 null</returns>
        public byte[] ParseRxBytes_Read(byte[] rxBytes)
        {
            byte[] data = ParseRxBytes(rxBytes);
            return data != null && data.Length == m_Frame_length ? data : null;
        }

        /// <summary>
        /// 处理得到的串口返回字节序列
        /// </summary>
        /// <param name="rxBytes"></param>
        /// <returns>设备是否已写入</returns>
        public bool ParseRxBytes_Write(byte[] rxBytes)
        {
            return ParseRxBytes(rxBytes)?.Length == 0;
        }
        ///////////////////////////////////
        ///以下为写入模块EEPROM时的协议过程！
        ///////////////////////////////////
        public byte[] GenerateTxBytes_IntoFlash()
        {
            eFunc = enumFunc.eWriteIntoFlash;
            return GenerateTxBytes(null);
        }
        public bool ParseRxBytes_IntoFlash(byte[] rxBytes)
        {
            return ParseRxBytes(rxBytes)?.Length == 0;
        }

        private byte[] GenerateTxBytes(byte[] data)
        {
            m_Frame_Func = (byte)eFunc;
            m_Frame_Index = (byte)Interlocked.Increment(ref s_iIndex);
            int length = data == null ? 0 : data.Length;
            byte[] txBytes = new byte[LENGTH_HEAD + length + LENGTH_CRC];
            txBytes[0] = HEAD_TX;
            txBytes[1] = m_Frame_Func;
            txBytes[2] = m_Frame_McuId;
            txBytes[3] = m_Frame_Index;
            txBytes[4] = (byte)(m_Frame_Password >> 8);
            txBytes[5] = (byte)m_Frame_Password;
            txBytes[6] = (byte)(m_Frame_Address >> 8);
            txBytes[7] = (byte)m_Frame_Address;
            txBytes[8] = m_Frame_length;
            if (length > 0)
                Array.Copy(data, 0, txBytes, LENGTH_HEAD, length);
            SetCRC(txBytes);
            return txBytes;
        }

        /// <summary>
        /// 应答的数据部分：帧须完整、CRC 正确、与本帧请求对应且结果为成功，否则为 null
        /// </summary>
        private byte[] ParseRxBytes(byte[] rxBytes)
        {
            if (rxBytes == null || rxBytes.Length < LENGTH_HEAD + LENGTH_CRC || rxBytes[0] != HEAD_RX)
                return null;
            byte[] check = (byte[])rxBytes.Clone();
            SetCRC(check);
            if (check[check.Length - 2] != rxBytes[rxBytes.Length - 2] || check[check.Length - 1] != rxBytes[rxBytes.Length - 1])
                return null;
            if (rxBytes[1] != m_Frame_Func || rxBytes[2] != m_Frame_McuId || rxBytes[3] != m_Frame_Index
                || rxBytes[4] != 0 || rxBytes[5] != 0
                || (rxBytes[6] << 8 | rxBytes[7]) != m_Frame_Address || rxBytes[8] != m_Frame_length)
                return null;
            byte[] data = new byte[rxBytes.Length - LENGTH_HEAD - LENGTH_CRC];
            Array.Copy(rxBytes, LENGTH_HEAD, data, 0, data.Length);
            return data;
        }

        // 帧末两字节为此前全部字节的 CRC
        private static void SetCRC(byte[] frame)
        {
            byte[] bytes = new byte[frame.Length - LENGTH_CRC];
            Array.Copy(frame, bytes, bytes.Length);
            ushort crc = new CStructCrc().CheckSum_CCITT(bytes);
            frame[frame.Length - 2] = (byte)(crc >> 8);
            frame[frame.Length - 1] = (byte)crc;
        }
    }
}
