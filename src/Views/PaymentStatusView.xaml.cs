/*
 * Xamarin.Forms page whose constructor only builds its XAML-defined layout.
 */
using Xamarin.Forms;

namespace NorvoNo.Views
{
    public partial class PaymentStatusView : ContentPage
    {
        public PaymentStatusView()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}
