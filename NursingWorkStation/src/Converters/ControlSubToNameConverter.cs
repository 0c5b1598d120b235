/*
 * Converts an integer schedule number to its label and back. Convert maps 1 through 6 to "Schedule
 * I" through "Schedule VI", any other int to "None", and non-int input to null. ConvertBack
 * reverses the labels.
 */
using System;
using System.Globalization;

namespace NursingWorkStation.Converters
{
    public class ControlSubToNameConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int controlSub)
            {
                switch (controlSub)
                {
                    case 1:
                        return "Schedule I";
                    case 2:
                        return "Schedule II";
                    case 3:
                        return "Schedule III";
                    case 4:
                        return "Schedule IV";
                    case 5:
                        return "Schedule V";
                    case 6:
                        return "Schedule VI";
                    // Zero, negative numbers and numbers above 6 all show "None". For example, 7
                    // becomes "None", which ConvertBack turns into 0, so out-of-range numbers do
                    // not survive a round trip.
                    default:
                        return "None";
                }

            }

            return null;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string controlSub)
            {
                switch (controlSub)
                {
                    case "Schedule I":
                        return 1;
                    case "Schedule II":
                        return 2;
                    case "Schedule III":
                        return 3;
                    case "Schedule IV":
                        return 4;
                    case "Schedule V":
                        return 5;
                    case "Schedule VI":
                        return 6;
                    // String matching is exact and case-sensitive, so "None", "schedule i" or a
                    // label with extra spaces all map back to 0.
                    default:
                        return 0;
                }

            }

            return null;
        }
    }
}
