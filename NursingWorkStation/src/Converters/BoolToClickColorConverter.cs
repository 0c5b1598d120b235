/*
 * Gives a brush for a bool: true yields the application resource named DkGrey, and false or any
 * non-bool value yields a transparent brush. ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace NursingWorkStation.Converters
{
    public class BoolToClickColorConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var retValue = Brushes.Transparent;

            if (value is bool)
            {
                // An entry of a type other than SolidColorBrush under that key makes this cast
                // throw.
                if ((bool)value) retValue = (SolidColorBrush)Application.Current.Resources["DkGrey"];
            }
            return retValue;
        }
        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
