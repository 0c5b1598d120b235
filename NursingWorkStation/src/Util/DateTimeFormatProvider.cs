using System;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Util
{
    /// <summary>
    /// The format is the current department's date format followed by 24-hour time. It is read
    /// again on every access, so department changes apply at once.
    /// </summary>
    public class DateTimeFormatProvider : IDateFormat, IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// Gets the format string.
        /// </summary>
        /// <value>
        /// The format string.
        /// </value>
        public String FormatString => Facility.Instance.GetCurrentDepartment(false).DateFormat + " HH:mm:ss";

        /// <summary>
        /// Returns an object that provides formatting services for the specified type.
        /// </summary>
        /// <param name="formatType">An object that specifies the type of format object to return.</param>
        /// <returns>
        /// An instance of the object specified by <paramref name="formatType"/>, if the <see cref="T:System.IFormatProvider"/> implementation can supply that type of object; otherwise, null.
        /// </returns>
        public object GetFormat(Type formatType)
        {
            // Other requests, including DateTimeFormatInfo, get null. Parsing and formatting then
            // use the current culture for names and separators.
            return (formatType == typeof (ICustomFormatter)) ? this : null;
        }

        /// <summary>
        /// Converts the value of a specified object to an equivalent string representation using specified format and culture-specific formatting information.
        /// </summary>
        /// <param name="format">A format string containing formatting specifications.</param>
        /// <param name="arg">An object to format.</param>
        /// <param name="formatProvider">An <see cref="T:System.IFormatProvider"/> object that supplies format information about the current instance.</param>
        /// <returns>
        /// The string representation of the value of <paramref name="arg"/>, formatted as specified by <paramref name="format"/> and <paramref name="formatProvider"/>.
        /// </returns>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            return String.Format(FormatString, arg);
        }
    }
}
