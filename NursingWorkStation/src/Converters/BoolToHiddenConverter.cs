/*
 * Maps a bool to visibility: true shows the element and false hides it but keeps its layout space,
 * unlike collapsing. Any non-null converter parameter inverts the input, and non-bool values pass
 * through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;

namespace NursingWorkStation.Converters
{
    public class BoolToHiddenConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool == false) return value;

            var flag = (bool)value;
            if (parameter != null)
            {
                flag = !flag;
            }
            return flag ? Visibility.Visible : Visibility.Hidden;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
