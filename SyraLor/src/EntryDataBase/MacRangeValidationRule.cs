/*
 * Validates one address segment as a hex number within Min and Max inclusive. A trailing hyphen
 * means every hyphen is dropped before parsing, while empty text, text that is not hex or a value
 * out of range fails with a message.
 */
using System;
using System.Windows.Controls;
using System.Globalization;

namespace SyraLor.EntryDataBase
{
    public class MacRangeValidationRule : ValidationRule
    {

        int _min;
        int _max;

        /// <summary>
        /// Min and Max default to 0 until set, which then accepts only a value of zero.
        /// </summary>
        public int Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public int Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value passes this cast, then fails on Length inside the try and comes back as
            // an invalid result carrying the exception message.
            string str = (string)value;
            try
            {
                if (str.Length > 0)
                {
                    if (str.EndsWith("-"))
                    {
                        return CheckRanges(str.Replace("-", ""));
                    }
                    else
                    {
                        return CheckRanges(str); 
                    }                   
                }
                else
                    return new ValidationResult(false, "非法字符！请重新输入！");
            }
            catch (Exception ex)
            {
                return new ValidationResult(false, "非法字符！" + ex.Message);
            }
        }

        /// <summary>
        /// Example with Min 0 and Max 255: "FF" is 255 and valid, "100" is 256 and out of range,
        /// "G1" does not parse. The range message prints Min and Max in decimal.
        /// </summary>
        private ValidationResult CheckRanges(string strVal)
        {
            int number;
            if (Int32.TryParse(strVal, NumberStyles.HexNumber, null, out number))
            {
                if (number < Min || number > Max)
                    return new ValidationResult(false, "请输入范围内的有效值: " + Min.ToString() + " - " + Max.ToString() + ".");
                else
                    return ValidationResult.ValidResult;
            }
            else
                return new ValidationResult(false, "非法字符！请重新输入！");
        }
    }


}
