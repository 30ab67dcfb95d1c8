using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorvoNo.Converters
{
    /// <summary>
    /// Cart icon by the number of items in the cart: "cart_top" (the plain cart icon the other
    /// header uses) when empty, "cart_top_full" when it holds items.
    /// </summary>
    public class ShoppingCartImageConverter : IValueConverter
    {
        private const string EmptyCartImage = "cart_top";
        private const string FullCartImage = "cart_top_full";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int count = value == null ? 0 : System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return ImageSource.FromFile(count > 0 ? FullCartImage : EmptyCartImage);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
