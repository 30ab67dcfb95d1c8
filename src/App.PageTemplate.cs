namespace NorvoNo {
	using NorvoNo.Views;
	using Xamarin.Forms;
	
	
    public partial class App : global::Xamarin.Forms.Application {
        
        /// <summary>
        /// Each call builds its own header and footer views.
        /// </summary>
        private static global::Xamarin.Forms.View CreatePageTemplateLayout() {
            global::Xamarin.Forms.StackLayout headerContainer = new global::Xamarin.Forms.StackLayout();
            headerContainer.Children.Add(new HeaderView());
            global::Xamarin.Forms.ContentPresenter content = new global::Xamarin.Forms.ContentPresenter();
            // Only the presenter expands, so it takes the spare height and keeps the footer at the
            // bottom.
            content.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            global::Xamarin.Forms.StackLayout footerContainer = new global::Xamarin.Forms.StackLayout();
            footerContainer.Children.Add(new FooterView());
            global::Xamarin.Forms.StackLayout stack = new global::Xamarin.Forms.StackLayout();
            stack.Orientation = Xamarin.Forms.StackOrientation.Vertical;
            stack.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            // Add order is display order: header, content, footer.
            stack.Children.Add(headerContainer);
            stack.Children.Add(content);
            stack.Children.Add(footerContainer);
            return stack;
        }
    }
}
