/*
 * Maps a bool to opacity: true gives 1.0 and false zero. Any non-null converter parameter inverts
 * the bool first, and non-bool values pass through unchanged.
 */
using System;
using System.Globalization;

namespace NursingWorkStation.Converters
{
    public class BoolToOpacityConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool b)) return value;
            if (parameter != null)
            {
                b = !b;
            }

            return b ? 1.0 : 0;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
