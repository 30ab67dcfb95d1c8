/*
 * Maps a bound value to a font weight: only a boxed true gives Bold, while false, null and any
 * non-bool give None. ConvertBack throws, so only one-way bindings can use it.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorvoNo.Converters
{
    /// <summary>
    /// True gives bold text, anything else plain.
    /// </summary>
    public class BooleanToFontAttribute : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isTrue && isTrue ? FontAttributes.Bold : FontAttributes.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
