using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.Services;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>What every view model shares: navigation, the server, the waiting state and back.</summary>
    public class ViewModelBase : BindableBase, INavigationAware
    {
        bool _isWaiting;
        bool _inCorso;

        public ViewModelBase(INavigationService navigationService, IApiService api)
        {
            NavigationService = navigationService;
            Api = api;
            BackCommand = new DelegateCommand(GoBack);
        }

        protected INavigationService NavigationService { get; }

        protected IApiService Api { get; }

        public DelegateCommand BackCommand { get; }

        public bool IsWaiting
        {
            get => _isWaiting;
            set => SetProperty(ref _isWaiting, value);
        }

        public virtual void GoBack() => NavigationService.GoBackAsync();

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>Runs a call to the server while IsWaiting; a failure is told to the customer.</summary>
        protected async Task<bool> Esegui(Func<Task> lavoro)
        {
            _inCorso = true;
            IsWaiting = true;
            try
            {
                await lavoro();
                return true;
            }
            catch (Exception e)
            {
                await UserDialogs.Instance.AlertAsync(e.Message, Traduzioni.Get("Errore"), "OK");
                return false;
            }
            finally
            {
                IsWaiting = false;
                _inCorso = false;
            }
        }

        /// <summary>
        /// For a list whose pull-to-refresh is bound two-way to IsWaiting: the list runs its refresh command
        /// when IsWaiting turns true, so a refresh only loads when no call is running (a real pull).
        /// </summary>
        protected DelegateCommand CreaRefreshCommand(Action carica) => new DelegateCommand(() =>
        {
            if (!_inCorso)
                carica();
        });
    }
}
