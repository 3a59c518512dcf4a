using System.Text.RegularExpressions;

namespace LocalTool
{
    /// <summary>
    /// Checks that a text is a plain decimal number: optional sign, digits, optional fraction.
    /// </summary>
    public static class CNumCheck
    {
        public static bool IsNumber(string str)
        {
            return str != null && Regex.IsMatch(str, @"^[+-]?(\d+(\.\d*)?|\.\d+)$");
        }
    }
}
