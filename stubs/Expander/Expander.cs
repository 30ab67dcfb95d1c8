// Stand-in for the Expander control that Xamarin.Forms 5 dropped (it moved to a toolkit not served here).
using Xamarin.Forms;

// XamlC reads this only from assemblies the app's compiled code references: the app must name a type of
// this assembly in C# (e.g. typeof(Expander.Expander)), or <Expander> fails with "Cannot resolve type".
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "Expander")]

namespace Expander
{
    // A header that is always shown and a content shown only while expanded; tapping the header toggles.
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(
            nameof(Header), typeof(View), typeof(Expander), null,
            propertyChanged: (b, o, n) => ((Expander)b).OnHeaderChanged((View)n));

        public static readonly BindableProperty ContentProperty = BindableProperty.Create(
            nameof(Content), typeof(View), typeof(Expander), null,
            propertyChanged: (b, o, n) => ((Expander)b).OnContentChanged((View)o, (View)n));

        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(
            nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((Expander)b).UpdateContentVisibility());

        private readonly ContentView _headerHost = new ContentView();

        public Expander()
        {
            Spacing = 0;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsExpanded = !IsExpanded;
            _headerHost.GestureRecognizers.Add(tap);
            Children.Add(_headerHost);
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        private void OnHeaderChanged(View header)
        {
            _headerHost.Content = header;
        }

        private void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null)
            {
                Children.Remove(oldContent);
            }
            if (newContent != null)
            {
                Children.Add(newContent);
            }
            UpdateContentVisibility();
        }

        private void UpdateContentVisibility()
        {
            if (Content != null)
            {
                Content.IsVisible = IsExpanded;
            }
        }
    }
}
