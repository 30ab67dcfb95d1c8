/*
 * Code-behind for a content view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorvoNo.ViewModels;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelfItemView : ContentView
    {
        public ShelfItemView ()
        {
            // Builds the elements declared in XAML; named elements are null before this.
            InitializeComponent ();
        }
    }
}
