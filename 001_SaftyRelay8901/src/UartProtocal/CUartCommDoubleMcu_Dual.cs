using SaftyRelay8901.CommUart;
using System;

namespace SaftyRelay8901.UartProtocal
{
    /// <summary>
    /// 双 MCU 的单播交换
    /// </summary>
    partial class CUartCommDoubleMcu
    {
        public enum EMcu
        {
            SafeMcu,
            CommMcu,
        }

        private ushort m_OpponentsCRC78;
        private ushort m_OpponentsCRCALL;

        /// <summary>
        /// 打开与安全 MCU 的通讯
        /// </summary>
        public void CommStartSafeMcu()
        {
            m_cPort.OpenPort();
        }

        /// <summary>
        /// 与指定 MCU 交换一次数据，返回 (是否成功, 应答数据)
        /// </summary>
        public Tuple<bool, ICommData_Config> Dual_单播消息(EMcu eMcu, ICommData_Config cData)
        {
            return Tuple.Create(false, cData);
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
