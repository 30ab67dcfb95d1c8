/*
 * Xamarin.Forms page whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainHeadingFilterView : ContentPage
    {
        public MainHeadingFilterView ()
		{
			// Builds the elements declared in the XAML; without it the page stays empty.
			InitializeComponent ();
		}
    }
}
