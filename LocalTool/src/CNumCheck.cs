/*
 * Checks whether text is a plain decimal number, for example "-3", "1." or ".5"; null, "", "1e5"
 * and text with spaces fail.
 */
using System.Text.RegularExpressions;

namespace LocalTool
{
    /// <summary>
    /// 检查文本是否为普通十进制数：可选的符号、数字、可选的小数部分。
    /// </summary>
    public static class CNumCheck
    {
        public static bool IsNumber(string str)
        {
            return str != null && Regex.IsMatch(str, @"^[+-]?(\d+(\.\d*)?|\.\d+)$");
        }
    }
}
