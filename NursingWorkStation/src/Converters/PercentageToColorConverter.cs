/*
 * Picks a theme Color resource from a percentage held as a double. Above 50 gives NeutralColor,
 * above 25 up to 50 gives OrangeEliteColor, and 25 or less gives YellowEliteColor.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace NursingWorkStation.Converters
{
    public class PercentageToColorConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = (Color)System.Windows.Application.Current.Resources["YellowEliteColor"];
            // Only a boxed double is tested, so an int percentage also falls through to
            // YellowEliteColor.
            if (value is double doubleResult)
            {
                if (doubleResult > 50)
                {
                    color = (Color)System.Windows.Application.Current.Resources["NeutralColor"];
                    return color;
                }

                // Boundaries are exclusive: 50 gives OrangeEliteColor, 25 gives YellowEliteColor,
                // and 50.1 gives NeutralColor.
                if (doubleResult > 25)
                {
                    color = (Color)System.Windows.Application.Current.Resources["OrangeEliteColor"];
                    return color;
                }
            }
            return color;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
