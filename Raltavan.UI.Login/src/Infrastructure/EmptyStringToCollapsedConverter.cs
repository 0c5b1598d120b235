namespace Raltavan.UI.Login.Infrastructure
{
    using System;
    using System.Windows;

    /// <summary>
    /// Converts an empty string to a Collapsed Visibility Enum
    /// </summary>
    public class EmptyStringToCollapsedConverter : MarkupConverter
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
            // Null, and any value whose ToString() is null or empty, collapses. Everything else is
            // Visible. For example, "" collapses, while " " and 0 stay visible because their text
            // is not empty.
            return value == null
                       ? (object)Visibility.Collapsed
                       : (string.IsNullOrEmpty(value.ToString()) ? (object)Visibility.Collapsed : (object)Visibility.Visible);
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
            // One-way only. Visibility is never mapped back, so this returns null for every input.
            return null;
        }
    }
}
