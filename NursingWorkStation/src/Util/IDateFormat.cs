/*
 * Date formatter acting as both IFormatProvider and ICustomFormatter, and exposing its format
 * string.
 */
using System;

namespace NursingWorkStation.Util
{
    public interface IDateFormat : IFormatProvider, ICustomFormatter
    {
        string FormatString { get; }
    }
}
