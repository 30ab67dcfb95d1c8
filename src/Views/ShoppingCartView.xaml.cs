/*
 * Code-behind for the cart page, whose XAML the attribute compiles at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingCartView : ContentPage
    {
        public ShoppingCartView()
        {
            InitializeComponent();
        }
    }
}
