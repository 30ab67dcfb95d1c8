/*
 * Builds, in code, the controls for one review entry on the book details page: a grid with a fixed
 * 50-unit icon column beside a stretching text column. LoadDataTemplate creates a new set of
 * controls on every call and returns the root grid typed as object. The labels get their text from
 * bindings to Name, CreatedAt, Subject and Review, so a review object must be the binding context
 * for them to show anything.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorvoNo.Views.Templates;

namespace NorvoNo.Views
{
	public partial class BookDetailsView : ContentPage
	{
		private sealed partial class ReviewItemTemplate
		{
			internal object LoadDataTemplate ()
			{
				// Row 0 holds all content; row 1 is a fixed 5-unit strip with no child, leaving a
				// gap below the entry, and the 20-unit right margin keeps text off the edge.
				var reviewGrid = new Grid () {
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness (0, 0, 20, 0),
					RowDefinitions = {
						new RowDefinition () { Height = GridLength.Star, },
						new RowDefinition () { Height = new GridLength (5), },
					},
					ColumnDefinitions = {
						new ColumnDefinition () { Width = new GridLength (50), },
						new ColumnDefinition () { Width = GridLength.Star, },
					}
				};
				var iconStack = new StackLayout (); {
					reviewGrid.Children.Add (iconStack);
					var userIcon = new Image (); {
						iconStack.Children.Add (userIcon);
					};
					iconStack.SetValue (Grid.RowProperty, 0);
					iconStack.SetValue (Grid.ColumnProperty, 0);
					iconStack.SetValue (StackLayout.PaddingProperty, new Thickness (0, 10, 0, 0));
					iconStack.SetValue (StackLayout.VerticalOptionsProperty, LayoutOptions.StartAndExpand);
					iconStack.SetValue (StackLayout.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
					// The icon is loaded by file name rather than bound, so every entry shows the
					// same image.
					userIcon.SetValue (Image.SourceProperty, ImageSource.FromFile ("user"));
					userIcon.SetValue (StackLayout.HorizontalOptionsProperty, LayoutOptions.End);
				};
				var textStack = new StackLayout (); {
					reviewGrid.Children.Add (textStack);
					var nameLabel = new Label (); {
						textStack.Children.Add (nameLabel);
						nameLabel.SetBinding (Label.TextProperty, new Binding ("Name"));
						// SetDynamicResource finds the style by key in the resource dictionaries
						// at runtime and reapplies it if that resource is replaced.
						nameLabel.SetDynamicResource (VisualElement.StyleProperty, "DetailLabelStyle");
						nameLabel.SetValue (Label.MarginProperty, new Thickness (0d));
					};
					var dateLabel = new Label (); {
						textStack.Children.Add (dateLabel);
						// No converter or format is given, so the date shows as its default string
						// form.
						dateLabel.SetBinding (Label.TextProperty, new Binding ("CreatedAt"));
						dateLabel.SetValue (Label.FontSizeProperty, 11d);
						dateLabel.SetDynamicResource (VisualElement.StyleProperty, "DetailRegularLabelStyle");
						// The -10 top margin pulls the date up against the name; the review label
						// uses the same offset under the subject.
						dateLabel.SetValue (Label.MarginProperty, new Thickness (0, -10, 0, 0));
					};
					var subjectLabel = new Label (); {
						textStack.Children.Add (subjectLabel);
						subjectLabel.SetBinding (Label.TextProperty, new Binding ("Subject"));
						subjectLabel.SetDynamicResource (VisualElement.StyleProperty, "DetailLabelStyle");
						subjectLabel.SetValue (Label.MarginProperty, new Thickness (0, 0, 0, 0));
					};
					var reviewLabel = new Label (); {
						textStack.Children.Add (reviewLabel);
						reviewLabel.SetBinding (Label.TextProperty, new Binding ("Review"));
						reviewLabel.SetDynamicResource (VisualElement.StyleProperty, "DetailRegularLabelStyle");
						reviewLabel.SetValue (Label.MarginProperty, new Thickness (0, -10, 0, 0));
					};
					textStack.SetValue (Grid.RowProperty, 0);
					// Column 1 puts the text right of the icon; left unset, it would default to
					// column 0 and overlap the icon stack.
					textStack.SetValue (Grid.ColumnProperty, 1);
					textStack.SetValue (StackLayout.OrientationProperty, StackOrientation.Vertical);
					textStack.SetValue (StackLayout.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
					textStack.SetValue (StackLayout.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
				};
				return reviewGrid;
			}
		}
	}
}
