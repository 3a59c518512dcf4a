
namespace SaftyRelay8901.UartProtocal
{
    /// <summary>
    /// 处理串口和模块实际通讯时的数据过程
    /// </summary>
    public class CProtocalProcess
    {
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
            //simply we don't generate .
            return null;
        }

        /// <summary>
        /// 生成需要通过串口发送出去的字节序列
        /// </summary>
        /// <returns></returns>
        public byte[] GenerateTxBytes_Write(byte[] bytesWrite)
        {
            //simply we don't generate .
            return null;
        }

        /// <summary>
        /// 处理得到的串口返回字节序列
        /// </summary>
        /// <param name="rxBytes"></param>
        /// <returns></returns>
        public byte[] ParseRxBytes_Read(byte[] rxBytes)
        {
            //simply we don't generate .
            return null;
        }

        /// <summary>
        /// 处理得到的串口返回字节序列
        /// </summary>
        /// <param name="rxBytes"></param>
        /// <returns></returns>
        public void ParseRxBytes_Write(byte[] rxBytes)
        {
            //simply we don't generate .

        }
        ///////////////////////////////////
        ///以下为写入模块EEPROM时的协议过程！
        ///////////////////////////////////
        public byte[] GenerateTxBytes_IntoFlash()
        {
            //simply we don't generate .
            return null;
        }
        public void ParseRxBytes_IntoFlash(byte[] rxBytes)
        {

        }
    }
}
