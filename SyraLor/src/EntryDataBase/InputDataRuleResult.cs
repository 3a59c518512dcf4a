/*
 * Validates an edit box's text against checkType. WPF calls Validate with each new value once the
 * rule is added to a binding's rules.
 */
using System.Globalization;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// 配置编辑框对输入的校验；由调用方加入输入框的绑定。
    /// </summary>
    public class InputDataRuleResult : ValidationRule
    {
        public enum DataCheckType
        {
            None,
            Integer,
            Decimal,
        }

        /// <summary>
        /// None, the enum's default value, accepts any text.
        /// </summary>
        public DataCheckType checkType { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A value that is not a string counts as empty text, which fails both the Integer and
            // Decimal checks.
            string text = value as string ?? "";
            if (checkType == DataCheckType.Integer && !long.TryParse(text, NumberStyles.Integer, cultureInfo, out _))
                return new ValidationResult(false, "请输入整数！");
            if (checkType == DataCheckType.Decimal && !double.TryParse(text, NumberStyles.Float, cultureInfo, out _))
                return new ValidationResult(false, "请输入数字！");
            return ValidationResult.ValidResult;
        }
    }
}
