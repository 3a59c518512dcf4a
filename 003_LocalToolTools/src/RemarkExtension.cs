using System;
using System.Reflection;

namespace LocalTool.Tools
{
    /// <summary>
    /// The text an enum member carries beside its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RemarkAttribute : Attribute
    {
        public RemarkAttribute(string remark)
        {
            Remark = remark;
        }

        public string Remark { get; }
    }

    public static class RemarkExtension
    {
        /// <summary>
        /// The member's [Remark] text, or its name when it has none.
        /// </summary>
        public static string GetRemark(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            RemarkAttribute attribute = field?.GetCustomAttribute<RemarkAttribute>();
            return attribute != null ? attribute.Remark : value.ToString();
        }
    }
}
