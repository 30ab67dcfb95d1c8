using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorvoNo.Views.Templates;

namespace NorvoNo.Views
{
	public partial class BookDetailsView : ContentPage
	{
		private sealed partial class ReviewItemTemplate
		{
			/// <summary>
			/// Builds the visual tree for one review entry; bindings resolve against the entry's
			/// BindingContext, so the bound item must expose Name, CreatedAt, Subject and Review.
			/// </summary>
			internal object LoadDataTemplate ()
			{
				// Two rows: content in the star row, plus a fixed 5-unit row left empty as spacing
				// below each entry. Columns: 50 units for the icon, the rest for text.
				var z = new Grid () {
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness (0, 0, 20, 0),
					RowDefinitions = {
						new RowDefinition () { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*"), },
						new RowDefinition () { Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("5"), },
					},
					ColumnDefinitions = {
						new ColumnDefinition () { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("50"), },
						new ColumnDefinition () { Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*"), },
					}
				};
				var z0 = new StackLayout (); {
					z.Children.Add (z0);
					var z1 = new Image (); {
						z0.Children.Add (z1);
					};
					z0.SetValue (Grid.RowProperty, 0);
					z0.SetValue (Grid.ColumnProperty, 0);
					z0.SetValue (StackLayout.PaddingProperty, new Thickness (0, 10, 0, 0));
					z0.SetValue (StackLayout.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
					z0.SetValue (StackLayout.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
					// "user" is resolved as an image source name, so a matching image must be
					// available to the app.
					z1.SetValue (Image.SourceProperty, new ImageSourceConverter ().ConvertFromInvariantString ("user"));
					z1.SetValue (StackLayout.HorizontalOptionsProperty, LayoutOptions.End);
				};
				var z2 = new StackLayout (); {
					z.Children.Add (z2);
					var z3 = new Label (); {
						z2.Children.Add (z3);
						z3.SetBinding (Label.TextProperty, new Binding ("Name", BindingMode.Default, null, null));
						// Dynamic resource, so the style is looked up by key at runtime and
						// follows changes to the resource; a missing key leaves the label unstyled
						// rather than failing.
						z3.SetDynamicResource (VisualElement.StyleProperty, "DetailLabelStyle");
						z3.SetValue (Label.MarginProperty, new Thickness (0d));
					};
					var z4 = new Label (); {
						z2.Children.Add (z4);
						z4.SetBinding (Label.TextProperty, new Binding ("CreatedAt", BindingMode.Default, null, null));
						z4.SetValue (Label.FontSizeProperty, new FontSizeConverter ().ConvertFromInvariantString ("11"));
						z4.SetDynamicResource (VisualElement.StyleProperty, "DetailRegularLabelStyle");
						// Negative top margin pulls the date up against the name above it; the
						// review text does the same under the subject.
						z4.SetValue (Label.MarginProperty, new Thickness (0, -10, 0, 0));
					};
					var z5 = new Label (); {
						z2.Children.Add (z5);
						z5.SetBinding (Label.TextProperty, new Binding ("Subject", BindingMode.Default, null, null));
						z5.SetDynamicResource (VisualElement.StyleProperty, "DetailLabelStyle");
						z5.SetValue (Label.MarginProperty, new Thickness (0, 0, 0, 0));
					};
					var z6 = new Label (); {
						z2.Children.Add (z6);
						z6.SetBinding (Label.TextProperty, new Binding ("Review", BindingMode.Default, null, null));
						z6.SetDynamicResource (VisualElement.StyleProperty, "DetailRegularLabelStyle");
						z6.SetValue (Label.MarginProperty, new Thickness (0, -10, 0, 0));
					};
					// Row 0, column 1 places the text stack beside the icon.
					z2.SetValue (Grid.RowProperty, 0);
					z2.SetValue (Grid.ColumnProperty, 1);
					z2.SetValue (StackLayout.OrientationProperty, StackOrientation.Vertical);
					z2.SetValue (StackLayout.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
					z2.SetValue (StackLayout.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
				};
				return z;
			}
		}
	}
}
