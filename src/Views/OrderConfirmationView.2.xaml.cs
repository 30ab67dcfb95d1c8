using Xamarin.Forms;

namespace NorvoNo.Views
{
    public partial class OrderConfirmationView : ContentPage
    {
    }
}
