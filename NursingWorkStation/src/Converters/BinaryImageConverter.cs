/*
 * Turns a bound byte array into a BitmapImage for display. Any value that isn't a byte array
 * becomes null, and converting back always yields null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;

namespace NursingWorkStation.Converters
{
    public class BinaryImageConverter : MarkupConverter
    {
        protected override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is byte[])) return null;
            var bytes = value as byte[];
            var ms = new MemoryStream(bytes);
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // The stream is attached between BeginInit and EndInit, so EndInit builds the image
            // from these bytes.
            bitmap.StreamSource = ms;
            bitmap.EndInit();
            return bitmap;
        }

        protected override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
