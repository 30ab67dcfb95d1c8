/*
 * A header view whose code only loads its compiled XAML layout and defines no event handlers.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderViewWOS : ContentView
    {
        public HeaderViewWOS()
        {
            InitializeComponent();
        }
    }
}
