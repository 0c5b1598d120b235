namespace Raltavan.UI.Login.Infrastructure
{
    using System;
    using System.Windows;

    /// <summary>
    /// Converts an Object that is null to a Collapsed Visibility
    /// </summary>
    public class NullToCollapsedConverter : MarkupConverter
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        protected override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only null collapses. An empty string or zero is still Visible, unlike
            // EmptyStringToCollapsedConverter.
            return value == null ? (object)Visibility.Collapsed : (object)Visibility.Visible;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        protected override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only. This returns null for every input, whatever the target type.
            return null;
        }
    }
}
