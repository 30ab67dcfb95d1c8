/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFirstAddressView : ContentPage
    {
        public AddFirstAddressView()
        {
            // Builds the XAML-defined content; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
