/*
 * Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AddNewAdressView : ContentPage
  {
    public AddNewAdressView()
    {
      // Loads the XAML-defined controls into this page.
      InitializeComponent();
    }
  }
}
