/*
 * Gives the OrangeElite application brush for true, and a transparent brush for false or any
 * non-bool value. ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace NursingWorkStation.Converters {
    public class BoolToHighlightColorConverter : MarkupConverter {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var retValue = Brushes.Transparent;

            if (value is bool) {
                // The resource is looked up on each true conversion, and the entry must be a
                // SolidColorBrush for the cast.
                if ((bool)value) retValue = (SolidColorBrush)Application.Current.Resources["OrangeElite"];
            }
            return retValue;
        }
        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
