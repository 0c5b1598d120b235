/*
 * Colors a medication order state through AccentColors.AccentBrush: Due is green, Late is red and
 * Unable is gray. Unspecified, or any other MedOrderStates value, hits the default case and gets
 * black. Input that is not a MedOrderStates at all, such as null, gets
 * AccentColors.DefaultTextColor instead. ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using NursingWorkStation.Features.Patients.PatientMedOrder;
using NursingWorkStation.Models;

namespace NursingWorkStation.Converters
{
    public class MedOrderStateToBrushConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MedOrderStates medOrderState)
            {
                switch (medOrderState)
                {
                    case MedOrderStates.Due:
                        return AccentColors.AccentBrush(Colors.Green);
                    case MedOrderStates.Late:
                        return AccentColors.AccentBrush(Colors.Red);
                    case MedOrderStates.Unable:
                        return AccentColors.AccentBrush(Colors.Gray);
                    default:
                        return AccentColors.AccentBrush(Colors.Black);
                }
            }

            return AccentColors.AccentBrush(AccentColors.DefaultTextColor);
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
