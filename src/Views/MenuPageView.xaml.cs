/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPageView : ContentPage
    {
        public MenuPageView()
        {
            // Builds the controls declared in the XAML; they stay unset until this runs.
            InitializeComponent();
        }
    }
}
