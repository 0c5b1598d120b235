/*
 * Turns a bool into a text brush. True gives the application's DkBlue resource brush; false or any
 * non-bool value gives a fixed RGB brush built anew on each call. ConvertBack always returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using NursingWorkStation.Models;

namespace NursingWorkStation.Converters
{
    public class BoolToHighlightTextColorConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var resource = new SolidColorBrush(Color.FromRgb(12, 53, 85));
            if (value is bool boolResult)
            {
                if (boolResult)
                {
                    resource = (SolidColorBrush)Application.Current.Resources["DkBlue"];
                }
            }

            return resource;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
