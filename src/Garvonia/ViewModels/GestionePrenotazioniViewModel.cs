/*
 * Lists the customer's bookings and handles cancelling one. Tapping a locked booking only shows an
 * alert. Otherwise the customer confirms, and if the cancellation call returns true, the list is
 * reloaded through the same Carica used on arrival and refresh.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The customer's bookings: a tap cancels one that is more than 24 hours away; + books another.</summary>
    public class GestionePrenotazioniViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts empty so ListaVuota can be read before the first load.
        /// </summary>
        List<Prenotazione> _listaDaVisualizzare = new List<Prenotazione>();

        public GestionePrenotazioniViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            RefreshCommand = CreaRefreshCommand(Carica);
            SelectItemCommand = new DelegateCommand<Prenotazione>(Cancella);
            AddCommand = new DelegateCommand(() => NavigationService.NavigateAsync("Prenota"));
        }

        public List<Prenotazione> ListaDaVisualizzare
        {
            get => _listaDaVisualizzare;
            set
            {
                SetProperty(ref _listaDaVisualizzare, value);
                RaisePropertyChanged(nameof(ListaVuota));
            }
        }

        public bool ListaVuota => ListaDaVisualizzare.Count == 0;

        /// <summary>
        /// The add button shows only when a shop id is set.
        /// </summary>
        public bool IsVisiblePrenota => Settings.IdNegozio != 0;

        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand<Prenotazione> SelectItemCommand { get; }
        public DelegateCommand AddCommand { get; }

        public override void OnNavigatedTo(INavigationParameters parameters) => Carica();

        async void Carica() => await Esegui(async () => ListaDaVisualizzare = await Api.GetPrenotazioni(Settings.IdCliente));

        async void Cancella(Prenotazione prenotazione)
        {
            var titolo = Traduzioni.Get("Prenotazioni");
            // Locked bookings never reach the confirmation or the API.
            if (prenotazione.Locked)
            {
                await UserDialogs.Instance.AlertAsync(Traduzioni.Get("PrenotazioneBloccata"), titolo, "OK");
                return;
            }
            // The translated text receives the service as {0} and, as {1}, the day followed by
            // hours and minutes in 24-hour form.
            var testo = string.Format(Traduzioni.Get("ConfermaCancellazione"), prenotazione.Prestazione, prenotazione.DataOra.ToString("dd/MM/yyyy HH:mm"));
            // The && keeps the API call behind the confirmation, and the reload happens only when
            // both return true.
            if (await UserDialogs.Instance.ConfirmAsync(testo, titolo, Traduzioni.Get("Conferma"), Traduzioni.Get("Annulla"))
                && await Esegui(() => Api.CancellaPrenotazione(prenotazione.Id)))
                Carica();
        }
    }
}
