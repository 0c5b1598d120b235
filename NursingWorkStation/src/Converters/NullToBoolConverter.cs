/*
 * Reports whether a value is present: any non-null input, even false or zero, gives true, and null
 * gives false. ConvertBack returns null.
 */
using System;
using System.Globalization;

namespace NursingWorkStation.Converters
{
    public class NullToBoolConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
