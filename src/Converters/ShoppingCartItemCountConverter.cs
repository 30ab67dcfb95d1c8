using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorvoNo.Converters
{
    /// <summary>
    /// The number of items in the cart as text for the count badge; no value gives "0".
    /// </summary>
    public class ShoppingCartItemCountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int count = value == null ? 0 : System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return count.ToString(CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
