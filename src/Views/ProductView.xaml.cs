/*
 * Code-behind for a Xamarin.Forms view whose layout is defined in XAML.
 */
using Xamarin.Forms;
namespace NorvoNo.Views
{
  public partial class ProductView : ContentView
  {
    public ProductView()
    {
      // Builds the XAML children; named elements are unset until this runs.
      InitializeComponent();
    }
  }
}
