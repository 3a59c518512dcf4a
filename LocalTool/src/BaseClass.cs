/*
 * Holds EnumHelper, which turns an enum value into its [Description] text for display.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace LocalTool
{
    /// <summary>
    /// 各部分共用的小工具（以 `using static LocalTool.BaseClass` 引入）。
    /// </summary>
    public static class BaseClass
    {
        public static class EnumHelper
        {
            /// <summary>
            /// 枚举成员的 [Description] 文本；没有时返回成员名。
            /// </summary>
            public static string GetDescription(Enum value)
            {
                // GetField is null when ToString names no single member, as with an undefined
                // number or combined flags; then that ToString text is returned.
                FieldInfo field = value.GetType().GetField(value.ToString());
                DescriptionAttribute attribute = field?.GetCustomAttribute<DescriptionAttribute>();
                return attribute != null ? attribute.Description : value.ToString();
            }
        }
    }
}
