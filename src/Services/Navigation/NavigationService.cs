/*
 * Turns a view model type into a page by name, shows that page, then initializes its view model.
 * CreatePage swaps the ViewModels namespace segment for Views and ViewModel for View, loads that
 * type from the view model's assembly and instantiates it. The cast of the page's BindingContext
 * to ViewModelBase relies on the page getting its view model when it is constructed; a page with
 * no BindingContext makes the initialize call throw. InitializeAsync always replaces the whole
 * stack with the home page, while the other navigation calls push onto it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using NorvoNo.ViewModels;
using NorvoNo.ViewModels.Base;
using NorvoNo.Views;
using Xamarin.Forms;

namespace NorvoNo.Services.Navigation
{
    /// <summary>
    /// Navigates by view model: the page is the view of the same name in NorvoNo.Views, pushed on
    /// the CustomNavigationView, and then the view model is initialized with the parameter.
    /// </summary>
    public class NavigationService : INavigationService
    {
        public ViewModelBase CurrentPageViewModel
        {
            get
            {
                // The last page in the stack is the one on top; the result is null when the main
                // page is not a NavigationPage, the stack is empty, or that page's BindingContext
                // is not a ViewModelBase.
                var navigationPage = Application.Current.MainPage as NavigationPage;
                return navigationPage?.Navigation.NavigationStack.LastOrDefault()?.BindingContext as ViewModelBase;
            }
        }

        /// <summary>
        /// Starts afresh on the home page, inside a new CustomNavigationView.
        /// </summary>
        public async Task InitializeAsync()
        {
            var page = CreatePage(typeof(MainPageViewModel));
            Application.Current.MainPage = new CustomNavigationView(page);
            // Initialized only after the page has become the main page, so the view model's start
            // work runs with its page already in place.
            await ((ViewModelBase)page.BindingContext).InitializeAsync(null);
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter);
        }

        private async Task InternalNavigateToAsync(Type viewModelType, object parameter)
        {
            var page = CreatePage(viewModelType);
            // When the main page is not a NavigationPage, the new page is not pushed; it becomes
            // the root of a fresh CustomNavigationView instead.
            if (Application.Current.MainPage is NavigationPage navigationPage)
                await navigationPage.PushAsync(page);
            else
                Application.Current.MainPage = new CustomNavigationView(page);
            await ((ViewModelBase)page.BindingContext).InitializeAsync(parameter);
        }

        private static Page CreatePage(Type viewModelType)
        {
            // For example, NorvoNo.ViewModels.SignInViewModel becomes NorvoNo.Views.SignInView.
            var viewName = viewModelType.FullName.Replace(".ViewModels.", ".Views.").Replace("ViewModel", "View");
            var viewAssemblyName = viewModelType.GetTypeInfo().Assembly.FullName;
            // The assembly-qualified name lets Type.GetType look in the view model's assembly; it
            // returns null rather than throwing when the type is not there, hence the check below.
            var viewType = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", viewName, viewAssemblyName));
            if (viewType == null)
                throw new InvalidOperationException($"No view for {viewModelType}");
            return (Page)Activator.CreateInstance(viewType);
        }
    }
}
