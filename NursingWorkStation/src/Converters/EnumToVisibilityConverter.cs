/*
 * Shows an element only when the bound value equals the converter parameter, and collapses it
 * otherwise. Equality uses the parameter's Equals, so a boxed enum must match in both type and
 * value.
 */
using System;
using System.Globalization;
using System.Windows;

namespace NursingWorkStation.Converters
{
    public class EnumToVisibilityConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter.Equals(value) ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands back the parameter whatever the incoming value is.
            return parameter;
        }
    }
}
