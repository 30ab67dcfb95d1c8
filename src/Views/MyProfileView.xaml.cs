/*
 * Code-behind for a Xamarin.Forms page that builds its XAML layout and ignores the hardware back
 * button.
 */
using NorvoNo.ViewModels;
using Xamarin.Forms;

namespace NorvoNo.Views
{
    public partial class MyProfileView : ContentPage
    {
        public MyProfileView()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
