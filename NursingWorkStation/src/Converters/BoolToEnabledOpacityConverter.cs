/*
 * Maps a bool to an opacity, full for true and faded for false. Any non-null parameter inverts the
 * input, and non-bool values pass through unchanged.
 */
using System;
using System.Globalization;

namespace NursingWorkStation.Converters {
    public class BoolToEnabledOpacityConverter : MarkupConverter {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is bool == false) return value;

            var flag = (bool)value;
            if (parameter != null) {
                flag = !flag;
            }
            // Both branches are typed double, so the boxed result is 1.0 or 0.25 and never an int.
            return flag ? 1 : 0.25;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
