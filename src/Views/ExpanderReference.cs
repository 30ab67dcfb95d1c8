namespace NorvoNo.Views
{
    /// <summary>
    /// MainPageView.xaml uses the Expander that Xamarin.Forms 5 left out; its stand-in lives in
    /// stubs/Expander. Naming the type keeps that assembly referenced, so XamlC finds the control.
    /// </summary>
    internal static class ExpanderReference
    {
        internal static readonly System.Type ExpanderType = typeof(global::Expander.Expander);
    }
}
