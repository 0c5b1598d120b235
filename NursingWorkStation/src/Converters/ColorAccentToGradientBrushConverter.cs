/*
 * Maps a ColorAccent to a gradient through AccentColors.AccentGradient, using the same choices as
 * the solid-brush accent converter. Warning, Error and Question get their own colors. Info, values
 * outside the enum and non-ColorAccent input all reach the last line and share the info color.
 * ConvertBack returns null.
 */
using System;
using System.Globalization;
using NursingWorkStation.Models;

namespace NursingWorkStation.Converters
{
    public class ColorAccentToGradientBrushConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ColorAccent colorAccentResult)
            {
                switch (colorAccentResult)
                {
                    case ColorAccent.Warning:
                        return AccentColors.AccentGradient(AccentColors.WarningAccentColor);
                    case ColorAccent.Error:
                        return AccentColors.AccentGradient(AccentColors.ErrorAccentColor);
                    case ColorAccent.Question:
                        return AccentColors.AccentGradient(AccentColors.QuestionAccentColor);
                }
            }
            return AccentColors.AccentGradient(AccentColors.InfoAccentColor);
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
