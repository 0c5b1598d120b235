/*
 * Looks up a Geometry in the application resources by the string key it receives. A missing key or
 * non-string input yields null. A resource that is found must be a Geometry, or the cast throws.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace NursingWorkStation.Converters
{
    public class NameToGeometryConvertor : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Geometry resource = null;

            if (value is string resourceName)
            {
                resource = (Geometry)System.Windows.Application.Current.Resources[resourceName];
            }

            return resource;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
