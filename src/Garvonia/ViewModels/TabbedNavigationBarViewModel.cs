/*
 * Backs the bottom tab bar: four fixed icons, labels and navigation commands, plus two
 * notification dots that need the server. Carica starts both dot loads without awaiting them, so
 * they run side by side. The prize dot is on when any won prize is not yet handed over. The board
 * dot compares the board's last change with the time stored when the customer last read it.
 */
using System;
using System.Linq;
using Garvonia.Helpers;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>The tab bar under the pages: Home, Documenti, Punti, Premi.</summary>
    public class TabbedNavigationBarViewModel : ViewModelBase
    {
        bool _imageCommand1IsEnabled = true;
        bool _profiloNotificaActive;
        DateTimeOffset _bachecaAggiornata;

        public TabbedNavigationBarViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            // Home navigates with an absolute path, which rebuilds the stack from NavigationPage.
            // Its CanExecute reads ImageCommand1IsEnabled.
            Command1 = new DelegateCommand(() => NavigationService.NavigateAsync("/NavigationPage/MainPage"), () => ImageCommand1IsEnabled);
            // The other tabs push their page onto the current stack.
            Command2 = new DelegateCommand(() => NavigationService.NavigateAsync("MieiDocumenti"));
            Command3 = new DelegateCommand(() => NavigationService.NavigateAsync("SituazionePremi"));
            Command4 = new DelegateCommand(() => NavigationService.NavigateAsync("MieiPremi"));
        }

        /// <summary>Asks the server for the two dots; the bar calls it once it is built.</summary>
        public void Carica()
        {
            CaricaNotificaPremi();
            CaricaBacheca();
        }

        public string Icona1 => "resource://Garvonia.Resources.home.svg";
        public string Icona2 => "resource://Garvonia.Resources.documenti.svg";
        public string Icona3 => "resource://Garvonia.Resources.punti.svg";
        public string Icona4 => "resource://Garvonia.Resources.premi.svg";
        public string Testo1 => Traduzioni.Get("Home");
        public string Testo2 => Traduzioni.Get("Documenti");
        public string Testo3 => Traduzioni.Get("Punti");
        public string Testo4 => Traduzioni.Get("Premi");
        public DelegateCommand Command1 { get; }
        public DelegateCommand Command2 { get; }
        public DelegateCommand Command3 { get; }
        public DelegateCommand Command4 { get; }

        /// <summary>Home is off on the page it leads to.</summary>
        public bool ImageCommand1IsEnabled
        {
            get => _imageCommand1IsEnabled;
            set
            {
                SetProperty(ref _imageCommand1IsEnabled, value);
                // CanExecute is queried again only on this event, so without it the bound control
                // would keep its old enabled state.
                Command1.RaiseCanExecuteChanged();
            }
        }

        /// <summary>The dot on Premi: a prize the customer has won waits to be handed over.</summary>
        public bool ProfiloNotificaActive
        {
            get => _profiloNotificaActive;
            set => SetProperty(ref _profiloNotificaActive, value);
        }

        /// <summary>
        /// Only the fourth tab has a prize-dot icon and only the first a board-dot icon; null
        /// leaves a slot empty.
        /// </summary>
        public string IconaNotifica1 => null;
        public string IconaNotifica2 => null;
        public string IconaNotifica3 => null;
        public string IconaNotifica4 => "resource://Garvonia.Resources.notifica.svg";

        /// <summary>
        /// Any prize with Consegnato false turns the dot on; an empty list turns it off.
        /// </summary>
        async void CaricaNotificaPremi() =>
            await Esegui(async () => ProfiloNotificaActive = (await Api.GetPremiCliente(Settings.IdCliente, Settings.IdNegozio)).Any(p => !p.Consegnato));

        /// <summary>The board's dot, on Home: the shop's board changed after the customer last read it.</summary>
        public bool BachecaNotificaActive => _bachecaAggiornata.UtcDateTime > Preferences.Get(BachecaViewModel.ChiaveLettura, DateTime.MinValue);
        public string IconaNotificaBacheca1 => "resource://Garvonia.Resources.pallino.svg";
        public string IconaNotificaBacheca2 => null;
        public string IconaNotificaBacheca3 => null;
        public string IconaNotificaBacheca4 => null;

        async void CaricaBacheca()
        {
            // Subscribed before the load, so a board read while the call is pending still
            // re-checks the dot against the time stored then.
            MessagingCenter.Subscribe<BachecaViewModel>(this, "BachecaLetta", _ => RaisePropertyChanged(nameof(BachecaNotificaActive)));
            await Esegui(async () => _bachecaAggiornata = (await Api.GetNegozio(Settings.IdNegozio)).BachecaAggiornata);
            // Before the load, _bachecaAggiornata is the default value, whose UTC time equals
            // DateTime.MinValue, so the dot stays off. Once loaded, it turns on if nothing was
            // ever stored under ChiaveLettura, since that read also defaults to DateTime.MinValue.
            RaisePropertyChanged(nameof(BachecaNotificaActive));
        }
    }
}
