using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorvoNo.Converters
{
    /// <summary>
    /// Image of a selection mark by a bool (the default address): "selected" when true,
    /// "unselected" otherwise.
    /// </summary>
    public class SelectedConverter : IValueConverter
    {
        private const string SelectedImage = "selected";
        private const string UnselectedImage = "unselected";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile(value is bool isTrue && isTrue ? SelectedImage : UnselectedImage);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
