/*
 * Turns a bool binding value into one of two texts given by the converter parameter as
 * "falseText;trueText". A non-bool value, a null or non-string parameter, or a parameter with no
 * semicolon all give an empty string, and converting back is not supported.
 */
using System;

using System.Windows.Data;
using System.Windows;

namespace SyraLor.EntryDataBase
{
    public class Boolean2StringConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                bool isSelect = (bool)value;

                string content = parameter as string;
                if (content != null)
                {
                    string[] group = content.Split(';');
                    if (group.Length > 1)
                    {
                        if (isSelect)
                        {
                            // Example: parameter "Off;On" with true returns "On"; any segments
                            // after the second are ignored.
                            return group[1];
                        }
                        return group[0];
                    }
                    return "";
                }
                return "";
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
