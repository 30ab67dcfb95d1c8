/*
 * A Xamarin.Forms page whose content is built from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeDeliveryAddressView : ContentPage
    {
        public ChangeDeliveryAddressView()
        {
            // Builds the content declared in the XAML.
            InitializeComponent();
        }
    }
}
