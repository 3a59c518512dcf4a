/*
 * Computes a 16-bit CRC of a byte array bit by bit, with no lookup table.
 */
namespace LocalTool.BaseINotify
{
    /// <summary>
    /// CRC-16/CCITT-FALSE：多项式 0x1021，初值 0xFFFF，不反转，结果不异或
    /// （"123456789" 的校验值为 0x29B1）。
    /// </summary>
    public class CStructCrc
    {
        public ushort CheckSum_CCITT(byte[] data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                // Each byte enters the high half, then eight shift steps follow; empty input
                // returns the initial 0xFFFF.
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
