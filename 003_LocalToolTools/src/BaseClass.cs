using System;
using System.ComponentModel;
using System.Reflection;

namespace LocalTool
{
    /// <summary>
    /// Small helpers shared by the parts (imported with `using static LocalTool.BaseClass`).
    /// </summary>
    public static class BaseClass
    {
        public static class EnumHelper
        {
            /// <summary>
            /// The enum member's [Description] text, or its name when it has none.
            /// </summary>
            public static string GetDescription(Enum value)
            {
                FieldInfo field = value.GetType().GetField(value.ToString());
                DescriptionAttribute attribute = field?.GetCustomAttribute<DescriptionAttribute>();
                return attribute != null ? attribute.Description : value.ToString();
            }
        }
    }
}
