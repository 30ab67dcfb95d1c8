/*
 * Builds a shared page layout as a vertical stack of a header view, a ContentPresenter for the
 * templated page's own content, and a footer view, in that order.
 */
namespace NorvoNo {
	using NorvoNo.Views;
	using Xamarin.Forms;
	
	
    public partial class App : Application {
        
        private static View CreatePageTemplateLayout() {
            var headerContainer = new StackLayout();
            headerContainer.Children.Add(new HeaderView());
            var content = new ContentPresenter();
            // FillAndExpand lets the presenter take the leftover height, so the footer sits at the
            // bottom.
            content.VerticalOptions = LayoutOptions.FillAndExpand;
            var footerContainer = new StackLayout();
            footerContainer.Children.Add(new FooterView());
            var stack = new StackLayout();
            stack.Orientation = StackOrientation.Vertical;
            stack.VerticalOptions = LayoutOptions.FillAndExpand;
            stack.Children.Add(headerContainer);
            stack.Children.Add(content);
            stack.Children.Add(footerContainer);
            return stack;
        }
    }
}
