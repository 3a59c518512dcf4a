using SaftyRelay8901.CommUart.CSerialPort;
using SaftyRelay8901.Database;
using System;

namespace SaftyRelay8901.UartProtocal
{
    partial class CUartCommDoubleMcu
    {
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
            CProtocalProcess cProcess = new CProtocalProcess();

            //根据入参生成发送字节序列
            cProcess.SetParam((byte)CModuleBase.CMcuID.MCU1, address, length, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_Read();
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            rxBytes = cProcess.ParseRxBytes_Read(rxBytes);

            //复制到返回容器
            Array.Copy(rxBytes, dataRecv, dataRecv.Length);
        }

        public void ReadData_MCU_Once(ushort address, byte length, ref byte[] dataRecv)
        {
            CProtocalProcess cProcess = new CProtocalProcess();

            //根据入参生成发送字节序列
            byte mcuID = (byte)CModuleBase.CMcuID.MCU_Once;
            cProcess.SetParam(mcuID, address, length, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_Read();
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            rxBytes = cProcess.ParseRxBytes_Read(rxBytes);

            //复制到返回容器
            Array.Copy(rxBytes, dataRecv, dataRecv.Length);
        }

        //MCU02
        public void ReadData_MCU2(ushort address, byte length, ref byte[] dataRecv)
        {
            CProtocalProcess cProcess = new CProtocalProcess();

            //根据入参生成发送字节序列
            cProcess.SetParam((byte)CModuleBase.CMcuID.MCU2, address, length, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_Read();
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            rxBytes = cProcess.ParseRxBytes_Read(rxBytes);

            //复制到返回容器
            Array.Copy(rxBytes, dataRecv, dataRecv.Length);
        }

        //默認處理
        public void ReadData(ushort address, byte length, ref byte[] dataRecv)
        {
            this.ReadData_MCU_Once(address, length, ref dataRecv);
        }


        /// <summary>
        /// 写入指定地址数据操作
        /// </summary>
        /// <param name="address"></param>
        /// <param name="dataWrite"></param>
        public void WriteData(ushort address, byte[] dataWrite)
        {
            byte length = (byte)dataWrite.Length;
            CProtocalProcess cProcess = new CProtocalProcess();

            //根据入参生成发送字节序列
            cProcess.SetParam(0x01, address, length, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_Write(dataWrite);

            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            cProcess.ParseRxBytes_Write(rxBytes);
        }

        /// <summary>
        /// 写入指定地址数据到Flash操作
        /// </summary>
        public bool WriteIntoFlash()
        {
            CProtocalProcess cProcess = new CProtocalProcess();


            //根据入参生成发送字节序列
            cProcess.SetParam(0x01, 0, 0, 0x000);
            byte[] txBytes = cProcess.GenerateTxBytes_IntoFlash();
            m_cPort.WriteData(txBytes);

            //读取返回字节序列
            byte[] rxBytes = m_cPort.ReadData();

            //处理通信返回字节序列
            cProcess.ParseRxBytes_Write(rxBytes);
            return true;
        }
    }
}
