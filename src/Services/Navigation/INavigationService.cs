/*
 * Navigation by view model type: callers name a view model, and an implementation shows its page
 * and hands it an optional parameter.
 */
using System.Threading.Tasks;
using NorvoNo.ViewModels.Base;

namespace NorvoNo.Services.Navigation
{
    public interface INavigationService
    {
        ViewModelBase CurrentPageViewModel { get; }

        Task InitializeAsync();

        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;

        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
    }
}
