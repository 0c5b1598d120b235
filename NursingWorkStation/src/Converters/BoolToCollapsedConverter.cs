/*
 * Maps a bool to visibility: true shows the element and false collapses it, so it takes no layout
 * space. A non-null converter parameter of any value inverts the input, and non-bool values pass
 * through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;

namespace NursingWorkStation.Converters
{
    public class BoolToCollapsedConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool == false) return value;

            var flag = (bool)value;
            if (parameter != null)
            {
                flag = !flag;
            }
            return flag ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
