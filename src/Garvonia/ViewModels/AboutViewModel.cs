/*
 * Backs the shop's about page. The shop is loaded once, in the constructor, from
 * Settings.IdNegozio, and the staff, credits and app name are notified only after the load, so
 * until then they are null. The link commands open the shop's site and social pages, and the token
 * command shows the cached notification token. Logout clears the session and restarts through
 * App.Avvia.
 */
using System.Collections.Generic;
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>About the shop's app: its staff, credits, links and version; logging out.</summary>
    public class AboutViewModel : ViewModelBase
    {
        Negozio _negozio;

        public AboutViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            // The lambda reads _negozio when it runs, so each tap uses the shop loaded by that
            // time.
            SitoCommand = new DelegateCommand(() => Launcher.OpenAsync(_negozio?.Sito));
            FacebookCommand = new DelegateCommand(() => Launcher.OpenAsync(_negozio?.Facebook));
            InstagramCommand = new DelegateCommand(() => Launcher.OpenAsync(_negozio?.Instagram));
            TokenCommand = new DelegateCommand(MostraToken);
            LogOutCommand = new DelegateCommand(LogOut);
            Carica();
        }

        public List<Persona> PersoneInAzienda => _negozio?.Staff;

        public List<string> CreditsToDisplay => _negozio?.Credits;

        public string NomeAppPerProfessionista => _negozio?.NomeApp;

        /// <summary>
        /// The translated text is a format pattern whose {0} receives the app's version string.
        /// </summary>
        public string Versione => string.Format(Traduzioni.Get("Versione"), AppInfo.VersionString);

        public DelegateCommand SitoCommand { get; }
        public DelegateCommand FacebookCommand { get; }
        public DelegateCommand InstagramCommand { get; }
        public DelegateCommand TokenCommand { get; }
        public DelegateCommand LogOutCommand { get; }

        async void Carica()
        {
            await Esegui(async () => _negozio = await Api.GetNegozio(Settings.IdNegozio));
            // These three properties are computed from _negozio, so the view re-reads them only
            // when notified here, after Esegui returns.
            RaisePropertyChanged(nameof(PersoneInAzienda));
            RaisePropertyChanged(nameof(CreditsToDisplay));
            RaisePropertyChanged(nameof(NomeAppPerProfessionista));
        }

        async void MostraToken()
        {
            var token = Preferences.Get("CacheTokenNotifiche", "");
            // An empty stored token, which is the default, is shown as the NessunToken text.
            await UserDialogs.Instance.AlertAsync(token == "" ? Traduzioni.Get("NessunToken") : token, Traduzioni.Get("TokenNotifiche"), "OK");
        }

        /// <summary>After a confirmation, forgets the customer and the shop and starts again.</summary>
        async void LogOut()
        {
            if (!await UserDialogs.Instance.ConfirmAsync(Traduzioni.Get("ConfermaLogout"), Traduzioni.Get("Esci"), Traduzioni.Get("Esci"), Traduzioni.Get("Annulla")))
                return;
            // Without these keys, IdCliente and IdNegozio read 0 again. Avvia then creates a new
            // customer and, in the general app, goes back to Capital.
            Preferences.Remove("IdCliente");
            Preferences.Remove("IdNegozio");
            await ((App)Application.Current).Avvia();
        }
    }
}
