/*
 * Turns data objects into bytes by reflection and checksums those bytes with CStructCrc's CCITT
 * routine.
 */
using LocalTool.BaseINotify;
using System;
using System.Reflection;

namespace SaftyRelay8901.Complier
{
    /// <summary>
    /// 数据结构与字节之间的转换
    /// </summary>
    public static class MemAppHelper
    {
        public static class sStructSerializeTool
        {
            /// <summary>
            /// 数据类的字节形式：其 GetValue() 的值
            /// </summary>
            public static byte[] StructToBytes(object obj)
            {
                // Looks up a public parameterless GetValue and casts its result to byte[];
                // DoNotWrapExceptions lets exceptions thrown inside GetValue reach the caller
                // unwrapped.
                return (byte[])obj.GetType().GetMethod("GetValue", Type.EmptyTypes).Invoke(obj, BindingFlags.DoNotWrapExceptions, null, null, null);
            }

            public static ushort GetCRCFromBytes(byte[] bytes)
            {
                return new CStructCrc().CheckSum_CCITT(bytes);
            }
        }
    }
}
