/*
 * Defines fixed RGB accent and button colours and builds shared brushes from them for warning,
 * info, error, question and button visuals. AccentBrush turns a colour into a solid brush, and
 * AccentGradient turns it into a faint top-down fade. Static fields cache one brush per colour,
 * built during static initialization from the colour fields declared above them.
 */
using System.Windows;
using System.Windows.Media;

namespace NursingWorkStation.Models
{
    public static class AccentColors
    {
        public static readonly Color WarningAccentColor = Color.FromRgb(229, 99, 42);
        public static readonly Color InfoAccentColor = Color.FromRgb(61, 127, 43);
        public static readonly Color ErrorAccentColor = Color.FromRgb(220, 0, 0);
        public static readonly Color QuestionAccentColor = Color.FromRgb(57, 135, 214);
        public static readonly Color ButtonNormalColor = Color.FromRgb(154, 167, 195);
        public static readonly Color ButtonDefaultColor = Color.FromRgb(154, 176, 84);
        public static readonly Color ButtonCancelColor = Color.FromRgb(218, 131, 52);

        public static readonly Color DefaultTextColor = Color.FromRgb(0, 0, 0);

        public static SolidColorBrush AccentBrush(Color color)
        {
            return new SolidColorBrush(color);
        }

        /// <summary>
        /// Stops run from top (0,0) to bottom (0,1): full colour down to 30% of the height, then a
        /// fade to transparent at the bottom. Opacity 0.1 turns the whole brush into a faint tint.
        /// </summary>
        public static LinearGradientBrush AccentGradient(Color color)
        {
            var stops1 = new GradientStopCollection()
            {
                new GradientStop(color, 0),
                new GradientStop(color, .3),
                new GradientStop(Colors.Transparent, 1),
            };

            var result = new LinearGradientBrush(stops1, new Point(0, 0), new Point(0, 1))
            {
                Opacity = 0.1
            };

            return result;
        }

        /// <summary>
        /// Both stops carry the same colour, so this brush paints a uniform fill even though it is
        /// a gradient.
        /// </summary>
        public static LinearGradientBrush ButtonGradient(Color color)
        {
            GradientStopCollection stops1 = new GradientStopCollection()
            {
                new GradientStop(color, 0),
                new GradientStop(color, 1),
            };

            LinearGradientBrush result = new LinearGradientBrush(stops1, new Point(.5, 0), new Point(.5, 1));
            
            return result;
        }

        /// <summary>
        /// Static initializers run in declaration order, so these fields must stay below the colour
        /// fields; placed above them, they would read default all-zero colours. Each field is one
        /// shared brush instance, reused wherever it is referenced.
        /// </summary>
        public static readonly SolidColorBrush WarningAccentBrush = AccentBrush(WarningAccentColor);
        public static readonly SolidColorBrush InfoAccentBrush = AccentBrush(InfoAccentColor);
        public static readonly SolidColorBrush ErrorAccentBrush = AccentBrush(ErrorAccentColor);
        public static readonly SolidColorBrush QuestionAccentBrush = AccentBrush(QuestionAccentColor);

        public static readonly LinearGradientBrush WarningAccentGradientBrush = AccentGradient(WarningAccentColor);
        public static readonly LinearGradientBrush InfoAccentGradientBrush = AccentGradient(InfoAccentColor);
        public static readonly LinearGradientBrush ErrorAccentGradientBrush = AccentGradient(ErrorAccentColor);
        public static readonly LinearGradientBrush QuestionAccentGradientBrush = AccentGradient(QuestionAccentColor);
        public static readonly LinearGradientBrush ButtonNormalGradientBrush = AccentGradient(ButtonNormalColor);
        public static readonly LinearGradientBrush ButtonDefaultGradientBrush = AccentGradient(ButtonDefaultColor);
        public static readonly LinearGradientBrush ButtonCancelGradientBrush = AccentGradient(ButtonCancelColor);
    }
}
