using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorvoNo.Messages;
using NorvoNo.ViewModels.Base;

namespace NorvoNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderView : ContentView
    {
        public HeaderView()
        {
            InitializeComponent();
        }

        private void searchBox_Completed(object sender, EventArgs e)
        {
            // Subscribers must use SearchBooks as the sender type with MessageKeys.NavigateToSearch;
            // empty text is still sent.
            MessagingCenter.Send(new SearchBooks { SearchKey = searchBox.Text }, MessageKeys.NavigateToSearch);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The handler ignores both arguments.
            searchBox_Completed(null, null);
        }
    }
}
