/*
 * Holds the host-side image of the 8901 safety chip's configuration memory: basic info (0x0, 12
 * bytes), sensor types (0xC, 12 bytes), the function-block array (from 0x18), the CRC window and
 * the firmware version byte. Each nested struct converts between its typed fields and a fixed
 * big-endian byte layout: SetValue reads device bytes into the fields and GetValue rebuilds the
 * bytes. CalculateDataCRC calls GetValue on the FB array, the sensor frame and the basic info. It
 * joins the results into one buffer and returns its CCITT checksum. That value can be compared
 * with the CRC the device reports at ADDRESS_Crc_Read.
 */
using System;

using System.Windows;

namespace SaftyRelay8901.Complier
{
    public partial class CCommData_Config_8901 : CommUart.ICommData_Config
    {
        // 注意：因为是不同模块，专门用于串口数据结构会与数据库中的数据结构不同，因此需要手动转换
        // 这里使用的变量类型为C#语言中的直接变量表达形式，如ushort, byte等，而对应的数据结构中为16进制码形式
        // 在后面通过数据类型格式转变函数进行解析（相关代码转换参考Readme.txt）

        // 0-based口令，用于在一些操作前鉴别是否为授权设备

        public ushort m_LocalPassword = 0;

        // 芯片自身运行中由若干个存储空间
        // ① 基本信息空间，从「0x0」开始，其中包含下面两个空间，该空间的操作模式是「随机读随机写」
        // 「0x0」起始地址，长度为12byte，用于存储Safety基本信息
        public CStructBasicInfo m_cBasicInfo;
        // 「0xC」起始地址，长度为12byte，用于存储Safety感知的传感器类型
        public CStructSensorsFrame m_cSensorFrame;
        // ② 数据区，从「0x18」开始，其中包含不同大小存储空间：
        // FB 存储区域，该存储空间的操作页面模式是「随机读随机写」
        // 「0x18」起始地址，长度为18*10byte（到「0xCC」为止），用于存储FB数组
        public CStructArrayFBsFrame m_cArrayFBsFrame;
        // ③ CRC Data Exchanging，该存储空间的操作模式是「随机读顺序写」
        // 「0xCC」写入、「0xFA」读出，长度为2*1byte，用于对配置（FB数组、传感器、基本信息）CRC计算及校验
        public const ushort ADDRESS_Crc_Read = 0x00FA;          // 0xFA = 250
        public const ushort ADDRESS_Crc_Write = 0x00CC;
        public const byte LENGTH_Crc = 0x2;
        // 「0xCE」起始地址，长度为1byte，Safety芯片的固件版本
        public CStructFirmwareVer m_cFirmwareVer;

        /// <summary>
        /// Returns the CRC read address required by CommUart.ICommData_Config; the CRC is written
        /// at 0xCC and read back at 0xFA.
        /// </summary>
        public ushort GetAddress_CRC_Read()
        {
            return ADDRESS_Crc_Read;
        }

        public ushort GetAddress_CRC_Write()
        {
            return ADDRESS_Crc_Write;
        }

        /// <summary>
        /// Two bytes, matching the big-endian ushort handled by the two TransCRC converters below.
        /// </summary>
        public byte GetLength_CRC()
        {
            return LENGTH_Crc;
        }

        /// <summary>
        /// Big-endian decode: bytes {0x12, 0x34} give 0x1234. The array must hold at least two
        /// bytes, otherwise indexing throws.
        /// </summary>
        public ushort TransCRC_BytesToUint16(byte[] bytes)
        {
            return (ushort)(bytes[0] << 8 | bytes[1]);
        }

        /// <summary>
        /// Inverse of TransCRC_BytesToUint16: 0x1234 becomes {0x12, 0x34}, so a CRC survives a
        /// round trip unchanged.
        /// </summary>
        public byte[] TransCRC_Uint16ToBytes(ushort crc)
        {
            byte[] arrayByte = new byte[LENGTH_Crc];
            arrayByte[0] = (byte)(crc >> 8);
            arrayByte[1] = (byte)(crc);
            return arrayByte;
        }

        // 实时计算系统中数据的CRC值（8901系统中存储的CRC值为「0x0-0xFF」区域数据的值）
        public ushort CalculateDataCRC()
        {
            // 寄存器组总大小
            uint iSumSize = 0;

            // 1. 计算FBAdmf的大小
            iSumSize += (uint)(m_cArrayFBsFrame.m_arrayCStructFBsFrame.Length * CStructFBsFrame.LENGTH_FB);

            // 2. 计算sensor大小
            iSumSize += CStructSensorsFrame.LENGTH_Sensors;

            // 3. 计算基本信息大小
            iSumSize += CStructBasicInfo.LENGTH_BasicInfo;

            // 新建CRC类实例用于计算CRC
            LocalTool.BaseINotify.CStructCrc cCrc = new LocalTool.BaseINotify.CStructCrc();

            // 将8901中RAM的大小转换成byte数组
            byte[] arrayDatas = new byte[iSumSize];

            // iNowSize is the write offset into arrayDatas. With 18 blocks the buffer is 180 + 12
            // + 12 = 204 bytes: FBs at 0–179, sensors at 180–191, basic info at 192–203. This
            // order (FBs, sensors, basic info) differs from the device address order, and changing
            // it changes the checksum.
            uint iNowSize = 0;
            // 1. 转换FBAdmf寄存器组
            byte[] arrayFBs = m_cArrayFBsFrame.GetValue();
            // Only the FB array sets iNowSize by assignment, because it is always copied first at
            // offset 0.
            if (arrayFBs != null)
            {
                iNowSize = (uint)arrayFBs.Length;
                Array.Copy(arrayFBs, arrayDatas, iNowSize);
            }

            // 2. 转换Sensor寄存器组
            byte[] arraySensor = m_cSensorFrame.GetValue();
            if (arraySensor != null)
            {
                // Copies exactly LENGTH_Sensors bytes, so the sensor GetValue result must be at
                // least 12 bytes long or Array.Copy throws.
                Array.Copy(arraySensor, 0, arrayDatas, iNowSize, CStructSensorsFrame.LENGTH_Sensors);
                iNowSize += CStructSensorsFrame.LENGTH_Sensors;
            }

            // 3. 转换BasicInfo寄存器组
            byte[] arrayBasicInfo = m_cBasicInfo.GetValue();
            if (arrayBasicInfo != null)
            {
                // Basic info is the last block, so the offset is not advanced afterwards.
                Array.Copy(arrayBasicInfo, 0, arrayDatas, iNowSize, CStructBasicInfo.LENGTH_BasicInfo);
            }

            // The checksum covers the whole assembled buffer. A section whose GetValue returned
            // null stays as zero bytes in its slot, though later sections then shift down into it.
            return cCrc.CheckSum_CCITT(arrayDatas);
        }

        public void ClearData()
        {

        }

        // 基本信息，用于表征芯片的通讯口令、芯片类型、芯片配置ID、MODBUS通讯地址
        // 其中「Password」和「CommAdd」为只写属性
        // 用于存储Safety基本信息的类
        public partial class CStructBasicInfo
        {
            // 该存储空间的起始地址和存储空间长度
            public const ushort ADDRESS_BasicInfo = 0x0000;
            /// <summary>
            /// Layout of the 12 bytes: 0–1 password (big-endian), 5 type, 6 config ID, 8 Modbus
            /// slave address, 10 pulse detection gap. Bytes 2–4, 7, 9 and 11 are always written as
            /// zero by GetValue.
            /// </summary>
            public const byte LENGTH_BasicInfo = 12;
            // 通信口令
            private ushort password;
            // 芯片类型「0xC000：Safety芯片，0xE000：Motherboard芯片，0xF000：Display芯片」
            private byte type;
            // 芯片配置ID「0-255」
            private byte configID;
            // MODBUS通信地址
            private byte mbSlaveAddr;
            // 两个脉冲检测的周期
            private byte pulseDetectionGap;
            // 定义字节数组，用于收发解析
            private byte[] byteData = new byte[LENGTH_BasicInfo];

            // 「R-W」读写方式，芯片配置密码，该密码由外部设为「0x0」--> 「0xFFFF」，出厂时为「0x0」
            // 在已知密码时才可重新设定密码
            public ushort m_Password
            {
                get
                {
                    return password;
                }
                set
                {
                    password = value;
                }
            }
            // 「R」只读方式，芯片类型
            public byte m_Type
            {
                get
                {
                    return type;
                }
                set
                {
                    type = value;
                }
            }
            // 「R」只读方式， 芯片配置 ID
            public byte m_ConfigId
            {
                get
                {
                    return configID;
                }
                set
                {
                    configID = value;
                }
            }
            // 「R」只读方式， ModbusRTU地址
            public byte m_MbSlaveAddr
            {
                get
                {
                    return mbSlaveAddr;
                }
                set
                {
                    mbSlaveAddr = value;
                }
            }
            // 「R-W」读写方式，芯片脉冲检测周期
            public byte m_pulseDetectionGap
            {
                get
                {
                    return pulseDetectionGap;
                }
                set
                {
                    pulseDetectionGap = value;
                }
            }

            /// <summary>
            /// Zeroes the shared buffer and parses it, so all five fields become 0, including the
            /// password, because the 12-byte buffer passes the length check.
            /// </summary>
            public void ClearData()
            {
                Array.Clear(byteData, 0, byteData.Length);
                SetValue(byteData);
            }

            // 用于将外部执行byte更新CStructBasicInfo类
            public void SetValue(byte[] bytes)
            {
                // 将数组「0-1」
                if (bytes.Length >= 2)
                    password = (ushort)(bytes[0] << 8 | bytes[1]);
                // The four byte fields are reset before parsing, so a short input leaves them at 0
                // rather than at stale values. The password is not reset and keeps its old value
                // when fewer than two bytes arrive.
                type = configID = mbSlaveAddr = pulseDetectionGap = 0;
                // Each field is filled only when the input reaches its byte. For example, a 7-byte
                // input sets type and config ID, while the slave address and gap stay 0.
                if (bytes.Length >= 9)
                {
                    mbSlaveAddr = bytes[8];
                }
                if (bytes.Length >= 7)
                {
                    type = bytes[5];
                    configID = bytes[6];
                }
                if (bytes.Length >= 11)
                {
                    pulseDetectionGap = bytes[10];
                }
            }

            // 用于将CStructBasicInfo类内变量转换为数据存储形式
            public byte[] GetValue()
            {
                // Always a fresh 12-byte array, so callers may keep or modify it. Passing it back
                // to SetValue restores every field.
                byte[] arrayByte = new byte[LENGTH_BasicInfo];
                arrayByte[0] = (byte)(password >> 8);
                arrayByte[1] = (byte)(password);
                arrayByte[5] = type;
                arrayByte[6] = configID;
                arrayByte[8] = mbSlaveAddr;
                arrayByte[10] = pulseDetectionGap;
                arrayByte[11] = 0x00;
                return arrayByte;
            }
        }

        // 用于设置password
        public class CStructPassword
        {
            /// <summary>
            /// Same address and big-endian encoding as the first two bytes of CStructBasicInfo, so
            /// this 2-byte block overlays the password field of the basic info space.
            /// </summary>
            public const ushort ADDRESS = 0x0000;
            public const byte LENGTH = 2;

            // 通信口令
            private ushort password;
            // 定义字节数组，用于收发解析
            private byte[] byteData;

            // 「R-W」读写方式，芯片配置密码，该密码由外部设为「0x0」--> 「0xFFFF」，出厂时为「0x0」
            // 在已知密码时才可重新设定密码
            public ushort m_Password
            {
                get
                {
                    return password;
                }
                set
                {
                    password = value;
                }
            }

            // 用于将外部执行byte更新CStructPassword类
            public void SetValue(byte[] bytes)
            {
                // 将数组「0-1」
                if (bytes.Length >= 2)
                    password = (ushort)((bytes[0] << 8) + bytes[1]);
            }

            // 用于将CStructPassword类内变量转换为数据存储形式
            public byte[] GetValue()
            {
                // Password 0xABCD encodes as {0xAB, 0xCD}. SetValue's '+' gives the same result as
                // '|' because the low byte never exceeds 0xFF.
                byte[] arrayByte = new byte[LENGTH];
                arrayByte[0] = (byte)(password >> 8);
                arrayByte[1] = (byte)(password);
                return arrayByte;
            }
        }

        // 用于寄存各个传感器的类型（8901系统中会参考该结构类对应的区域仿真地板）
        public partial class CStructSensorsFrame
        {
            /// <summary>
            /// Sensor type and address bytes, stored as two parallel arrays. GetValue lays out the
            /// type array first and the address array right after it.
            /// </summary>
            public byte[] m_arraySensorType;
            public byte[] m_arraySensorAddr;
            // 该存储空间的起始地址和存储空间长度
            public const ushort ADDRESS_Sensors = 0x000C;
            public const byte LENGTH_Sensors = 12;

            // 清空全部数据
            public void ClearData()
            {
                // Marks three sensor slots as empty with 0xFF. GetValue then yields six 0xFF bytes
                // followed by six zero bytes.
                m_arraySensorType = new byte[] { 0xFF, 0xFF, 0xFF };
                m_arraySensorAddr = new byte[] { 0xFF, 0xFF, 0xFF };
            }

            // 属性方法：用于返回代表对象类值的byte数组
            public byte[] GetValue()
            {
                // When frame is set, the bytes come from GetValueOfFrames instead of the two
                // arrays.
                if (frame != null)
                    return GetValueOfFrames();
                // The arrays together must not exceed 12 bytes, or Array.Copy throws.
                byte[] arrayByte = new byte[LENGTH_Sensors];
                Array.Copy(m_arraySensorType, 0, arrayByte, 0, m_arraySensorType.Length);
                Array.Copy(m_arraySensorAddr, 0, arrayByte, m_arraySensorType.Length, m_arraySensorAddr.Length);
                return arrayByte;
            }

            public void SetValue(byte[] bytes)
            {
                // Both arrays are reallocated with SensorsMax zeroed entries on every call, so
                // input shorter than LENGTH_Sensors leaves all sensors at 0 rather than keeping
                // earlier values.
                m_arraySensorType = new byte[SensorsMax];
                m_arraySensorAddr = new byte[SensorsMax];
                // Types are taken from offset 0 and addresses from offset SensorsMax of the input.
                if (bytes.Length >= LENGTH_Sensors)
                {
                    Array.Copy(bytes, 0, m_arraySensorType, 0, m_arraySensorType.Length);
                    Array.Copy(bytes, SensorsMax, m_arraySensorAddr, 0, m_arraySensorAddr.Length);
                }
            }
        }

        // 用于寄存各个FBs（8901系统中会参考该结构类对应的区域仿真地板）
        public class CStructFBsFrame
        {
            private byte typeCode;

            // 该存储空间的起始地址和存储空间长度
            public const ushort ADDRESS_FB = 0x0018;
            /// <summary>
            /// Per-block layout of 10 bytes: 0 type code, 1–4 input indexes, 5 output index, 6–7 X,
            /// 8–9 Y, both big-endian.
            /// </summary>
            public const byte LENGTH_FB = 10;

            private byte indexIn1;
            private byte indexIn2;
            private byte indexIn3;
            private byte indexIn4;

            private byte indexOut;

            private ushort positionX;
            private ushort positionY;

            // 定义字节数组，用于收发解析
            private byte[] byteData;

            public byte m_TypeCode
            {
                get
                {
                    return typeCode;
                }
                set
                {
                    typeCode = value;
                }
            }
            public byte m_IndexIn1
            {
                get
                {
                    return indexIn1;
                }
                set
                {
                    indexIn1 = value;
                }
            }
            public byte m_IndexIn2
            {
                get
                {
                    return indexIn2;
                }
                set
                {
                    indexIn2 = value;
                }
            }
            public byte m_IndexIn3
            {
                get
                {
                    return indexIn3;
                }
                set
                {
                    indexIn3 = value;
                }
            }
            public byte m_IndexIn4
            {
                get
                {
                    return indexIn4;
                }
                set
                {
                    indexIn4 = value;
                }
            }
            public byte m_IndexOut
            {
                get
                {
                    return indexOut;
                }
                set
                {
                    indexOut = value;
                }
            }
            public ushort m_PositionX
            {
                get
                {
                    return positionX;
                }
                set
                {
                    positionX = value;
                }
            }
            public ushort m_PositionY
            {
                get
                {
                    return positionY;
                }
                set
                {
                    positionY = value;
                }
            }

            // 用于将外部执行byte更新CStructFBsFrame类
            public void SetValue(byte[] bytes)
            {
                //写入
                if (bytes == null || bytes.Length < LENGTH_FB)
                    return;
                // The guard above returns without change on null or shorter-than-10-byte input, so
                // the block keeps its previous values.
                m_TypeCode = bytes[0];
                m_IndexIn1 = bytes[1];
                m_IndexIn2 = bytes[2];
                m_IndexIn3 = bytes[3];
                m_IndexIn4 = bytes[4];
                m_IndexOut = bytes[5];
                // Example: bytes 6–7 = {0x01, 0x2C} give X = 300.
                m_PositionX = (ushort)(bytes[6] << 8 | bytes[7]);
                m_PositionY = (ushort)(bytes[8] << 8 | bytes[9]);
            }

            // 用于将CStructFBsFrame类内变量转换为数据存储形式
            public byte[] GetValue()
            {
                // Produces the same 10-byte layout that SetValue reads, so GetValue followed by
                // SetValue is lossless.
                byte[] arrayByte = new byte[LENGTH_FB];
                arrayByte[0] = m_TypeCode;
                arrayByte[1] = m_IndexIn1;
                arrayByte[2] = m_IndexIn2;
                arrayByte[3] = m_IndexIn3;
                arrayByte[4] = m_IndexIn4;
                arrayByte[5] = m_IndexOut;
                arrayByte[6] = (byte)(m_PositionX >> 8);
                arrayByte[7] = (byte)(m_PositionX);
                arrayByte[8] = (byte)(m_PositionY >> 8);
                arrayByte[9] = (byte)(m_PositionY);
                return arrayByte;
            }
        }

        public partial class CStructArrayFBsFrame
        {
            public CStructFBsFrame[] m_arrayCStructFBsFrame;

            // 清空全部数据
            public void ClearData()
            {
                // Resets every existing block but does not resize the array. The array must
                // already be allocated.
                for (int i = 0; i < m_arrayCStructFBsFrame.Length; i++)
                {
                    m_arrayCStructFBsFrame[i].m_TypeCode = 0xFF;
                    m_arrayCStructFBsFrame[i].m_IndexIn1 = 0xFF;
                    m_arrayCStructFBsFrame[i].m_IndexIn2 = 0xFF;
                    m_arrayCStructFBsFrame[i].m_IndexIn3 = 0xFF;
                    m_arrayCStructFBsFrame[i].m_IndexIn4 = 0xFF;
                    m_arrayCStructFBsFrame[i].m_IndexOut = 0xFF;
                    // 0xFF is assigned to a ushort here, so each position becomes 0x00FF and
                    // serialises as {0x00, 0xFF}, not {0xFF, 0xFF}.
                    m_arrayCStructFBsFrame[i].m_PositionX = 0xFF;
                    m_arrayCStructFBsFrame[i].m_PositionY = 0xFF;
                }
            }

            // 属性方法：用于返回代表对象类值的byte数组
            public byte[] GetValue()
            {
                // Block i occupies bytes i*10 to i*10+9. For example, block 2 is at 20–29. An
                // empty array gives an empty result.
                byte[] arrayByte = new byte[m_arrayCStructFBsFrame.Length * CStructFBsFrame.LENGTH_FB];
                for (int i = 0; i < m_arrayCStructFBsFrame.Length; i++)
                {
                    Array.Copy(m_arrayCStructFBsFrame[i].GetValue(), 0, arrayByte, i * CStructFBsFrame.LENGTH_FB, CStructFBsFrame.LENGTH_FB);
                }
                return arrayByte;
            }
        } 

        public partial class CStructFirmwareVer
        {
            // 该存储空间的起始地址和存储空间长度
            public const ushort ADDRESS_FirmwareVer = 0x00CE;
            /// <summary>
            /// A single byte at 0xCE. SetValue ignores an empty array and leaves the previous
            /// version in place.
            /// </summary>
            public const byte LENGTH = 1;

            // 固件版本
            private byte firmwareVer;

            // 定义字节数组，用于收发解析
            private byte[] byteData;

            // 「R-W」读写方式，设置固件版本号
            public byte m_FirmwareVer
            {
                get
                {
                    return firmwareVer;
                }
                set
                {
                    firmwareVer = value;
                }
            }

            // 用于将外部执行byte更新CStructFirmwareVer类
            public void SetValue(byte[] bytes)
            {
                // 将数组「0」
                if (bytes.Length >= LENGTH)
                    firmwareVer = bytes[0];
            }

            // 用于将CStructFirmwareVer类内变量转换为数据存储形式
            public byte[] GetValue()
            {
                // Returns a new 1-byte array holding the stored version.
                byte[] arrayByte = new byte[LENGTH];
                arrayByte[0] = firmwareVer;
                return arrayByte;
            }
        }
    }
}
