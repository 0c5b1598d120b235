/*
 * Gives the Puce application brush for true and a white brush otherwise, non-bool input included.
 * ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace NursingWorkStation.Converters
{
    public class BoolToSelectedColor : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A new white brush is made on every call, so no two calls return the same default
            // brush instance.
            var retValue = new SolidColorBrush(Colors.White);

            if (value is bool == false) return retValue;
            if ((bool) value) retValue = (SolidColorBrush) Application.Current.Resources["Puce"];

            return retValue;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
