/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace NorvoNo.Views
{
	public partial class OrderConfirmationView : ContentPage
	{
		public OrderConfirmationView()
		{
			InitializeComponent();
		}
	}
}
