/*
 * Builds a book details page whose two bindable layouts get item templates in code after the XAML
 * loads. Each detail heading is rendered as a tappable grid with a label and a green selection
 * bar, both driven by the item's IsSelected value. Tapping a heading sends its HeaderId to the
 * page view model's SelectedDetailHeadingCommand. Reviews use a separate review item template.
 */
using NorvoNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookDetailsView : ContentPage
    {
        public BookDetailsView()
        {
            // InitializeComponent must run first because it assigns the named detailHeadings and
            // reviews layouts used on the next lines.
            InitializeComponent();
            BindableLayout.SetItemTemplate(detailHeadings, CreateDetailHeadingTemplate());
            BindableLayout.SetItemTemplate(reviews, new DataTemplate(() => new ReviewItemTemplate().LoadDataTemplate()));
        }

        private DataTemplate CreateDetailHeadingTemplate()
        {
            // The factory runs once per item, so each heading gets its own grid, gesture and
            // bindings, with that item as the binding context.
            return new DataTemplate(() =>
            {
                var headingGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 0, 20, 0)
                };
                headingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // Row 0 takes the remaining height for the label, and row 1 is fixed at 5 units to
                // hold the 3-unit selection bar.
                headingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

                var headingTap = new TapGestureRecognizer();
                // The item's binding context is the heading itself, so the command is looked up on
                // the nearest ancestor whose binding context is a BookDetailsViewModel.
                headingTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("SelectedDetailHeadingCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BookDetailsViewModel))));
                headingTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("HeaderId"));
                headingGrid.GestureRecognizers.Add(headingTap);

                var headingStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(headingStack, 0);

                var headingLabel = new Label();
                headingLabel.SetBinding(Label.TextProperty, new Binding("HeaderName"));
                headingLabel.SetDynamicResource(VisualElement.StyleProperty, "DetailLabelStyle");
                headingLabel.Margin = new Thickness(0);
                // If the key is missing or is not a converter, the cast yields null and the
                // binding has no converter.
                headingLabel.SetBinding(Label.FontAttributesProperty,
                    new Binding("IsSelected", converter: FindResource("BooleanToFontAttribute") as IValueConverter));
                headingStack.Children.Add(headingLabel);
                headingGrid.Children.Add(headingStack);

                var selectedMarker = new BoxView();
                // The bar shows only while IsSelected is true, which pairs it with the font change
                // above.
                selectedMarker.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSelected"));
                Grid.SetRow(selectedMarker, 1);
                selectedMarker.HeightRequest = 3;
                selectedMarker.BackgroundColor = Color.FromHex("#00A83E");
                selectedMarker.HorizontalOptions = LayoutOptions.FillAndExpand;
                selectedMarker.VerticalOptions = LayoutOptions.EndAndExpand;
                selectedMarker.Margin = new Thickness(0);
                headingGrid.Children.Add(selectedMarker);

                return headingGrid;
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page key overrides an app
        /// key of the same name; returns null when neither has it.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
