/*
 * Picks a button gradient brush from a ButtonStates value through AccentColors.ButtonGradient.
 * Default and Cancel each get their own color. Normal, values outside the enum and
 * non-ButtonStates input all fall through to the normal-color gradient. ConvertBack always returns
 * null.
 */
using System;
using System.Globalization;
using NursingWorkStation.Models;

namespace NursingWorkStation.Converters
{
    public class ButtonStatesToBrushConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ButtonStates buttonStates)
            {
                switch (buttonStates)
                {
                    case ButtonStates.Default:
                        return AccentColors.ButtonGradient(AccentColors.ButtonDefaultColor);
                    case ButtonStates.Cancel:
                        return AccentColors.ButtonGradient(AccentColors.ButtonCancelColor);
                }
            }
            return AccentColors.ButtonGradient(AccentColors.ButtonNormalColor);
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
