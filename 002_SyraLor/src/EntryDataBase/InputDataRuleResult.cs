using System.Globalization;
using System.Windows.Controls;

namespace SyraLor.EntryDataBase
{
    /// <summary>
    /// The check a config edit box applies to its input; the caller adds it to the box's binding.
    /// </summary>
    public class InputDataRuleResult : ValidationRule
    {
        public enum DataCheckType
        {
            None,
            Integer,
            Decimal,
        }

        public DataCheckType checkType { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = value as string ?? "";
            if (checkType == DataCheckType.Integer && !long.TryParse(text, NumberStyles.Integer, cultureInfo, out _))
                return new ValidationResult(false, "请输入整数！");
            if (checkType == DataCheckType.Decimal && !double.TryParse(text, NumberStyles.Float, cultureInfo, out _))
                return new ValidationResult(false, "请输入数字！");
            return ValidationResult.ValidResult;
        }
    }
}
