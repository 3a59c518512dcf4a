/*
 * Lets enum members carry display text through [Remark] and reads it back, falling back to the
 * member name.
 */
using System;
using System.Reflection;

namespace LocalTool.Tools
{
    /// <summary>
    /// 枚举成员在名称之外附带的文本。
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
        /// 成员的 [Remark] 文本；没有时返回成员名。
        /// </summary>
        public static string GetRemark(this Enum value)
        {
            // For a value naming no single member, GetField is null and the ToString text is
            // returned.
            FieldInfo field = value.GetType().GetField(value.ToString());
            RemarkAttribute attribute = field?.GetCustomAttribute<RemarkAttribute>();
            return attribute != null ? attribute.Remark : value.ToString();
        }
    }
}
