using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorvoNo.Converters
{
    /// <summary>
    /// Negates a bool; a value that is not a bool counts as false, so it gives true.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool isTrue && isTrue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool isTrue && isTrue);
        }
    }
}
