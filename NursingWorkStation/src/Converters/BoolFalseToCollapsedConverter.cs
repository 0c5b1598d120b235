/*
 * Maps a bool to visibility the inverse way: false shows the element and true collapses it. Any
 * non-null converter parameter flips the input first, so true with a parameter shows it.
 */
using System;
using System.Globalization;
using System.Windows;

namespace NursingWorkStation.Converters
{
    public class BoolFalseToCollapsedConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-bool value, null included, passes through unchanged.
            if (value is bool == false) return value;

            var flag = (bool)value;
            if (parameter != null)
            {
                flag = !flag;
            }
            return flag == false ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
