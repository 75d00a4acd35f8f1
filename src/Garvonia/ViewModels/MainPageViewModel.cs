/*
 * Home page of a shop: loads the shop's name on each visit and sends every tile and link through
 * Vai to a named page, mostly without parameters. The social popup is not a page but a local flag
 * that two commands switch on and off. After the name has loaded, the customer is sent once to the
 * notifications popup, but only if no notification token is cached and they have not opted out.
 * Back is overridden so that it goes to the shop-choice page instead of popping the stack.
 */
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace Garvonia.ViewModels
{
    /// <summary>The shop's home: its name, and one command per link and tile.</summary>
    public class MainPageViewModel : ViewModelBase
    {
        string _nomeNegozio;
        bool _isVisiblePopupSocial;
        /// <summary>
        /// Lives on the instance, so the popup is offered at most once while this view model
        /// exists.
        /// </summary>
        bool _notificheChieste;

        public MainPageViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            PrenotaCommand = new DelegateCommand(() => Vai("Prenota"));
            // Opens the same page as a single booking; only the "Periodica" flag differs.
            PrenotazionePeriodicaCommand = new DelegateCommand(() => Vai("Prenota", new NavigationParameters { { "Periodica", true } }));
            CatalogoPremiCommand = new DelegateCommand(() => Vai("ElencoPremi"));
            GestionePrenotazioniCommand = new DelegateCommand(() => Vai("GestionePrenotazioni"));
            ListinoPrestazioniCommand = new DelegateCommand(() => Vai("ListinoPrestazioni"));
            ListinoArticoliCommand = new DelegateCommand(() => Vai("ListinoArticoli"));
            SocialCommand = new DelegateCommand(() => IsVisiblePopupSocial = true);
            ChiudiPopupSocialCommand = new DelegateCommand(() => IsVisiblePopupSocial = false);
            BachecaCommand = new DelegateCommand(() => Vai("Bacheca"));
            ChatBotCommand = new DelegateCommand(() => Vai("ChatBot"));
            FeedBackCommand = new DelegateCommand(() => Vai("FeedBack"));
            GalleriaCommand = new DelegateCommand(() => Vai("Galleria"));
            // Recent activity opens the documents list.
            AttivitaRecenteCommand = new DelegateCommand(() => Vai("GestioneDocumenti"));
        }

        public string NomeNegozio
        {
            get => _nomeNegozio;
            set => SetProperty(ref _nomeNegozio, value);
        }

        public bool IsVisiblePopupSocial
        {
            get => _isVisiblePopupSocial;
            set => SetProperty(ref _isVisiblePopupSocial, value);
        }

        public DelegateCommand PrenotaCommand { get; }
        public DelegateCommand PrenotazionePeriodicaCommand { get; }
        public DelegateCommand CatalogoPremiCommand { get; }
        public DelegateCommand GestionePrenotazioniCommand { get; }
        public DelegateCommand ListinoPrestazioniCommand { get; }
        public DelegateCommand ListinoArticoliCommand { get; }
        public DelegateCommand SocialCommand { get; }
        public DelegateCommand ChiudiPopupSocialCommand { get; }
        public DelegateCommand BachecaCommand { get; }
        public DelegateCommand ChatBotCommand { get; }
        public DelegateCommand FeedBackCommand { get; }
        public DelegateCommand GalleriaCommand { get; }
        public DelegateCommand AttivitaRecenteCommand { get; }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Awaited before the notifications check, so the check waits for the name request.
            await Esegui(async () => NomeNegozio = (await Api.GetNegozio(Settings.IdNegozio)).Nome);
            // The first time, without a notifications token, the customer is asked to turn them on.
            if (!_notificheChieste && Preferences.Get("CacheTokenNotifiche", "") == "" && !Preferences.Get("UsaSenzaNotifiche", false))
            {
                // Set before navigating, so another arrival during the navigation does not open
                // the popup a second time.
                _notificheChieste = true;
                await NavigationService.NavigateAsync("PopUpAttivaNotifiche");
            }
        }

        /// <summary>In the general app, back leads to the choice of the shop.</summary>
        public override void GoBack() => NavigationService.NavigateAsync("/NavigationPage/Capital");

        /// <summary>
        /// Shared by all tile commands; parametri is passed through unchanged.
        /// </summary>
        void Vai(string pagina, INavigationParameters parametri = null) => NavigationService.NavigateAsync(pagina, parametri);
    }
}
