/*
 * Builds the app's dependency container once, in the static constructor, and wires views to view
 * models. Services, the database and the stores are singletons, while each view model is
 * transient, so every page gets a new one with its dependencies injected. Setting
 * AutoWireViewModel on a view maps the view's type name to a view model name and sets the view's
 * BindingContext to a new instance from the container. Resolve serves code that cannot take
 * constructor parameters, as ViewModelBase does for the settings service.
 */
using System;
using System.Globalization;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using NorvoNo.Database;
using NorvoNo.DataStore;
using NorvoNo.Services.MasterData;
using NorvoNo.Services.Navigation;
using NorvoNo.Services.Order;
using NorvoNo.Services.Products;
using NorvoNo.Services.ProfileInfo;
using NorvoNo.Services.Settings;
using NorvoNo.Services.SignIn;
using NorvoNo.Services.SignUp;
using Xamarin.Forms;

namespace NorvoNo.ViewModels.Base
{
    /// <summary>
    /// Holds the app's services, stores and view models, and gives a view marked with
    /// AutoWireViewModel the view model of the same name as its BindingContext.
    /// </summary>
    public static class ViewModelLocator
    {
        private static readonly IServiceProvider _container;

        /// <summary>
        /// An attached bool whose change callback does the wiring; the callback ignores the new
        /// value, so any change, to true or back to false, wires the view again.
        /// </summary>
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }

        static ViewModelLocator()
        {
            var services = new ServiceCollection();

            // Services and stores: one of each for the whole app
            services.AddSingleton<ISettingsService, SettingsService>();
            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<ISignInService, SignInService>();
            services.AddSingleton<ISignUpService, SignUpService>();
            services.AddSingleton<IProductService, ProductService>();
            services.AddSingleton<IProfileInfoService, ProfileInfoService>();
            services.AddSingleton<IOrderInfoService, OrderInfoService>();
            services.AddSingleton<INorvoNoDatabase, NorvoNoDatabase>();
            services.AddSingleton<IAuthorStore, AuthorStore>();
            services.AddSingleton<ICategoryStore, CategoryStore>();
            services.AddSingleton<IBookStore, BookStore>();
            // Registered as its concrete type with no interface; the container supplies the
            // product service, database and settings service that its constructor takes.
            services.AddSingleton<MasterDataService>();

            // View models: a new one for each page
            services.AddTransient<AddFirstAddressViewModel>();
            services.AddTransient<AddNewAdressViewModel>();
            services.AddTransient<AddReviewsViewModel>();
            services.AddTransient<BookDetailsViewModel>();
            services.AddTransient<BookShelfViewModel>();
            services.AddTransient<ChangeDeliveryAddressViewModel>();
            services.AddTransient<ForgotPasswordViewModel>();
            services.AddTransient<MainHeadingFilterViewModel>();
            services.AddTransient<MainPageViewModel>();
            services.AddTransient<MenuPageViewModel>();
            services.AddTransient<MyProfileViewModel>();
            services.AddTransient<NotificationViewModel>();
            services.AddTransient<OrderConfirmationViewModel>();
            services.AddTransient<PaymentStatusViewModel>();
            services.AddTransient<SearchListViewModel>();
            services.AddTransient<SendEmailViewModel>();
            services.AddTransient<ShoppingCartViewModel>();
            services.AddTransient<SignInViewModel>();
            services.AddTransient<SignUpViewModel>();

            // Every Resolve and every auto-wired view model comes from this provider, so a type
            // not registered above cannot be created through it.
            _container = services.BuildServiceProvider();
        }

        public static T Resolve<T>() where T : class
        {
            // Throws InvalidOperationException when T is not registered, unlike the GetService
            // call in the wiring below, which returns null.
            return _container.GetRequiredService<T>();
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Element;
            // Anything that is not an Element is left alone.
            if (view == null)
                return;

            var viewType = view.GetType();
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;
            // For example, NorvoNo.Views.SignInView becomes NorvoNo.ViewModels.SignInView, and
            // with Model appended NorvoNo.ViewModels.SignInViewModel, qualified by the view's
            // assembly.
            var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}Model, {1}", viewName, viewAssemblyName);

            var viewModelType = Type.GetType(viewModelName);
            // A view with no view model type of the matching name keeps its BindingContext
            // unchanged.
            if (viewModelType == null)
                return;
            // GetService returns null for a type that exists but is not registered above, which
            // leaves the view with a null BindingContext.
            view.BindingContext = _container.GetService(viewModelType);
        }
    }
}
