/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML.
 */
using NorvoNo.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    public partial class AddReviewsView : ContentPage
    {
        public AddReviewsView()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }


    }
}
