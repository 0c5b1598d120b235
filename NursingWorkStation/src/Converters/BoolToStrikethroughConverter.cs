/*
 * Turns a bool into text decorations: true gives a strikethrough, and false gives null, meaning no
 * decoration. A non-null parameter inverts the bool first, and non-bool values are returned
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows;

namespace NursingWorkStation.Converters
{
    public class BoolToStrikethroughConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool b)) return value;
            if (parameter != null)
            {
                b = !b;
            }

            return b ? TextDecorations.Strikethrough : null;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
