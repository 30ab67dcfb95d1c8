/*
 * Code-behind for a reusable Xamarin.Forms view that builds its XAML-declared layout when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views.Templates
{
    public partial class ShopingCartIconTemplate : ContentView
    {
        public ShopingCartIconTemplate()
        {
            InitializeComponent();
        }
    }
}
