/*
 * Maps a ColorAccent to a solid brush through AccentColors.AccentBrush, with Warning, Error and
 * Question each picking their own color. Info has no case of its own: it reaches the final return
 * along with values outside the enum and non-ColorAccent input, so all of these get the info
 * color. ConvertBack returns null.
 */
using System;
using System.Globalization;
using NursingWorkStation.Models;

namespace NursingWorkStation.Converters
{
    public class ColorAccentToBrushConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ColorAccent colorAccentResult)
            {
                switch (colorAccentResult)
                {
                    case ColorAccent.Warning:
                        return AccentColors.AccentBrush(AccentColors.WarningAccentColor);
                    case ColorAccent.Error:
                        return AccentColors.AccentBrush(AccentColors.ErrorAccentColor);
                    case ColorAccent.Question:
                        return AccentColors.AccentBrush(AccentColors.QuestionAccentColor);
                }
            }
            return AccentColors.AccentBrush(AccentColors.InfoAccentColor);
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
