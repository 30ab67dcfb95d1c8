using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorvoNo.Converters
{
    /// <summary>
    /// Picks a color by a bool. The parameter is 'trueColor;falseColor', each a hex value or a color
    /// name, e.g. '#424845;#FFFFFF'.
    /// </summary>
    public class BooleanToColorConverter : IValueConverter
    {
        private static readonly ColorTypeConverter _colorTypeConverter = new ColorTypeConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string[] colors = (parameter as string)?.Split(';');
            if (colors == null || colors.Length < 2)
            {
                return Color.Default;
            }

            string color = value is bool isTrue && isTrue ? colors[0] : colors[1];
            return _colorTypeConverter.ConvertFromInvariantString(color.Trim());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
