/*
 * Xamarin.Forms page code-behind that loads its XAML layout and swallows the hardware back button.
 */
using NorvoNo.Behaviors;
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;

namespace NorvoNo.Views
{
    public partial class ForgotPasswordView : ContentPage
    {
        public ForgotPasswordView()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays on screen.
            return true;
        }
    }
}
