/*
 * Navigation page that loads its XAML, then sets white bar text on a green bar, with or without a
 * root page passed to the base constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationView : NavigationPage
    {
        public CustomNavigationView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so these colours override any bar colours the XAML
            // assigns.
            BarTextColor = Color.White;
            BarBackgroundColor = Color.FromHex("#00A83E");
        }

        public CustomNavigationView(Page root) : base(root)
        {
            InitializeComponent();
            BarTextColor = Color.White;
            BarBackgroundColor = Color.FromHex("#00A83E");
        }
    }
}
