/*
 * A validation rule that accepts a value inside an inclusive range and otherwise fails with a
 * stored message. The slider controls attach it to their Value bindings.
 */
using System.Windows.Controls;
using System.Globalization;
namespace SyraLor.EntryDataBase.CtrlBaseDebug
{
    class RangeValidationRule : ValidationRule
    {
        public RangeValidationRule(float min, float max, string error)
        {
            this.ValidatesOnTargetUpdated = true;
            this.Minimum = min;
            this.Maximum = max;
            this.ErrorInfo = error;
        }

        public float Minimum { get; set; }
        public float Maximum { get; set; }
        public string ErrorInfo { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return ValidationResult.ValidResult;
            }
            // value is unboxed as a double, so it must be a boxed double. The bounds are
            // inclusive: with Minimum 0 and Maximum 10, a value of 10 passes and 10.5 fails.
            double currentValue = (double)value;
            if ((currentValue > this.Maximum) || (currentValue < this.Minimum))
            {
                return new ValidationResult(false, this.ErrorInfo);
            }
            return ValidationResult.ValidResult;
        }
    }
}
