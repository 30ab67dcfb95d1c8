/*
 * Page built from compiled XAML that swallows the back button, so the user cannot leave it that
 * way.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorvoNo.ViewModels;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookShelfView : ContentPage
    {
        public BookShelfView()
        {
            InitializeComponent ();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so Xamarin.Forms does not pop the page.
            return true;
        }
    }
}
