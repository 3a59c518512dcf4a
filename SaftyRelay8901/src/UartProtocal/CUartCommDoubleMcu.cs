/*
 * Request–reply operations with the device's MCUs over a serial port. Each call builds a frame
 * with a fresh CProtocalProcess for one MCU id, address and length, writes it, reads the reply
 * from the same port and parses it. SetPort must be called first, since every method uses m_cPort.
 * Reads and writes throw IOException with ERR_REPLY when the reply cannot be parsed, while
 * WriteIntoFlash reports failure as false.
 */
using SaftyRelay8901.CommUart.CSerialPort;
using SaftyRelay8901.Database;
using System;
using System.IO;

namespace SaftyRelay8901.UartProtocal
{
    partial class CUartCommDoubleMcu
    {
        public const string ERR_REPLY = "设备无应答或拒绝了请求！";

        /// <summary>
        /// Null until SetPort; all exchanges below go through this port.
        /// </summary>
        private CPortApp_Uart m_cPort = null;
        public void SetPort(CPortApp_Uart cPortApp)
        {
            m_cPort = cPortApp;
        }

        /// <summary>
        /// 读取指定地址数据操作
        /// </summary>
        /// <param name="address"></param>
        /// <param name="length"></param>
        /// <param name="dataRecv"></param>
        public void ReadData_MCU1(ushort address, byte length, ref byte[] dataRecv)
        {
            // dataRecv must be allocated by the caller: Array.Copy takes exactly dataRecv.Length
            // bytes from the parsed reply, so the reply needs at least that many. For example,
            // length 4 with new byte[4] copies all four bytes.
            CProtocalProcess cProcess = new CProtocalProcess();

            //根据入参生成发送字节序列
            cProcess.SetParam((byte)CModuleBase.CMcuID.MCU1, address, length, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_Read();
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            rxBytes = cProcess.ParseRxBytes_Read(rxBytes);
            if (rxBytes == null)
                throw new IOException(ERR_REPLY);

            //复制到返回容器
            Array.Copy(rxBytes, dataRecv, dataRecv.Length);
        }

        /// <summary>
        /// Same read as ReadData_MCU1 but addressed with the MCU_Once id; ReadData uses this one.
        /// </summary>
        public void ReadData_MCU_Once(ushort address, byte length, ref byte[] dataRecv)
        {
            CProtocalProcess cProcess = new CProtocalProcess();

            //根据入参生成发送字节序列
            cProcess.SetParam((byte)CModuleBase.CMcuID.MCU_Once, address, length, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_Read();
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            rxBytes = cProcess.ParseRxBytes_Read(rxBytes);
            if (rxBytes == null)
                throw new IOException(ERR_REPLY);

            //复制到返回容器
            Array.Copy(rxBytes, dataRecv, dataRecv.Length);
        }

        //MCU02
        public void ReadData_MCU2(ushort address, byte length, ref byte[] dataRecv)
        {
            // Same read addressed to MCU2, used where each MCU must be queried separately.
            CProtocalProcess cProcess = new CProtocalProcess();

            //根据入参生成发送字节序列
            cProcess.SetParam((byte)CModuleBase.CMcuID.MCU2, address, length, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_Read();
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            rxBytes = cProcess.ParseRxBytes_Read(rxBytes);
            if (rxBytes == null)
                throw new IOException(ERR_REPLY);

            //复制到返回容器
            Array.Copy(rxBytes, dataRecv, dataRecv.Length);
        }

        //默認處理
        public void ReadData(ushort address, byte length, ref byte[] dataRecv)
        {
            // Reads without a chosen MCU go out with the MCU_Once id.
            this.ReadData_MCU_Once(address, length, ref dataRecv);
        }


        /// <summary>
        /// 写入指定地址数据操作
        /// </summary>
        /// <param name="address"></param>
        /// <param name="dataWrite"></param>
        public void WriteData(ushort address, byte[] dataWrite, byte mcuID = (byte)CModuleBase.CMcuID.MCU1)
        {
            // The length travels in one byte, so dataWrite can hold at most 255 bytes.
            byte length = (byte)dataWrite.Length;
            CProtocalProcess cProcess = new CProtocalProcess();

            //根据入参生成发送字节序列
            cProcess.SetParam(mcuID, address, length, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_Write(dataWrite);

            // The reply only confirms the write; no data is returned.
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            if (!cProcess.ParseRxBytes_Write(rxBytes))
                throw new IOException(ERR_REPLY);
        }

        /// <summary>
        /// 写入指定地址数据到Flash操作
        /// </summary>
        public bool WriteIntoFlash(byte mcuID = (byte)CModuleBase.CMcuID.MCU1)
        {
            // The flash command carries no address or length, so both are zero.
            CProtocalProcess cProcess = new CProtocalProcess();


            //根据入参生成发送字节序列
            cProcess.SetParam(mcuID, 0, 0, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_IntoFlash();
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列：设备拒绝（CRC 不符）或无应答时为 false
            return cProcess.ParseRxBytes_IntoFlash(rxBytes);
        }
    }
}
