using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorvoNo.Converters
{
    /// <summary>
    /// True when the active step equals the step in the parameter. The step is an int and XAML
    /// passes the parameter as text, so both are compared as invariant text.
    /// </summary>
    public class ForgotPaswordStepConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return false;
            }

            return System.Convert.ToString(value, CultureInfo.InvariantCulture)
                == System.Convert.ToString(parameter, CultureInfo.InvariantCulture).Trim();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
