/*
 * Reports true only for a boxed int above zero. Null, zero, negative numbers and every other type,
 * including long, give false. ConvertBack returns null.
 */
using System;
using System.Globalization;

namespace NursingWorkStation.Converters
{
    public class ZeroItemsToFalseConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            if (value is int intResult)
            {
                return intResult > 0;
            }

            return false;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
