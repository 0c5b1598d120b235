/*
 * Inverts a bool, so true becomes false and false becomes true. A non-null parameter cancels the
 * inversion, so the input comes back as it was, and non-bool values pass through unchanged.
 */
using System;
using System.Globalization;

namespace NursingWorkStation.Converters
{
    public class BoolToDisabledConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool == false) return value;

            var flag = (bool)value;
            if (parameter != null)
            {
                flag = !flag;
            }
            return flag ? false : true;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
