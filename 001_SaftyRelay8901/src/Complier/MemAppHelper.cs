using LocalTool.BaseINotify;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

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
            /// 对象的字节形式：有 GetValue() 的数据类取其值，结构体按内存布局
            /// </summary>
            public static byte[] StructToBytes(object obj)
            {
                MethodInfo getValue = obj.GetType().GetMethod("GetValue", Type.EmptyTypes);
                if (getValue != null && getValue.ReturnType == typeof(byte[]))
                    return (byte[])getValue.Invoke(obj, null);
                byte[] bytes = new byte[Marshal.SizeOf(obj)];
                IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
                try
                {
                    Marshal.StructureToPtr(obj, ptr, false);
                    Marshal.Copy(ptr, bytes, 0, bytes.Length);
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
                return bytes;
            }

            public static ushort GetCRCFromBytes(byte[] bytes)
            {
                return new CStructCrc().CheckSum_CCITT(bytes);
            }
        }
    }
}
