/*
 * Shows the recurring booking's summary and books it. The services, frequency, weekday and time
 * arrive as navigation parameters from the time page and are copied into fields. The Testo
 * properties read those fields, so they are raised by hand after the copy. Conferma sends the
 * whole choice to the API in a single call and then reports the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>A recurring booking: the summary, and the confirmation that books the next 8 occurrences.</summary>
    public class PrenotazionePeriodicaConfermaViewModel : ViewModelBase
    {
        List<Prestazione> _prestazioni = new List<Prestazione>();
        Frequenza _frequenza;
        Giorno _giorno;
        TimeSpan _ora;

        public PrenotazionePeriodicaConfermaViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            ConfermaCommand = new DelegateCommand(Conferma);
        }

        /// <summary>
        /// Step 3 of the recurring flow.
        /// </summary>
        public List<Step> ListaStepsDaVisualizzare { get; } = Step.Passi(true, 3);

        public string TestoPrestazioni => string.Join(", ", _prestazioni.Select(p => p.Descrizione));

        public string TestoFrequenza => _frequenza?.descrizione;

        public string TestoGiorno => _giorno?.Descrizione;

        /// <summary>
        /// A time of 9 hours and 5 minutes shows as "09:05".
        /// </summary>
        public string TestoOra => _ora.ToString(@"hh\:mm");

        public DelegateCommand ConfermaCommand { get; }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only the time page sends Ora, so any other arrival leaves the summary already shown
            // in place.
            if (!parameters.ContainsKey("Ora"))
                return;
            _prestazioni = parameters.GetValue<List<Prestazione>>("Prestazioni");
            _frequenza = parameters.GetValue<Frequenza>("Frequenza");
            _giorno = parameters.GetValue<Giorno>("Giorno");
            _ora = parameters.GetValue<TimeSpan>("Ora");
            foreach (var testo in new[] { nameof(TestoPrestazioni), nameof(TestoFrequenza), nameof(TestoGiorno), nameof(TestoOra) })
                RaisePropertyChanged(testo);
        }

        /// <summary>Books, tells what was booked and which busy dates were skipped, and shows the bookings.</summary>
        async void Conferma()
        {
            EsitoPeriodica esito = null;
            // esito is assigned inside the lambda. When Esegui reports false the method returns,
            // so esito is read only after a true result.
            if (!await Esegui(async () => esito = await Api.PrenotaPeriodica(Settings.IdNegozio, Settings.IdCliente, _frequenza.Settimane, _giorno.Valore, _ora, _prestazioni.Select(p => p.Id))))
                return;
            var testo = string.Format(Traduzioni.Get("EsitoPeriodica"), esito.Prenotazioni.Count);
            // Skipped dates are appended after a space, each formatted as dd/MM/yyyy and joined
            // with ", ". With none skipped, only the booked count is shown.
            if (esito.Saltate.Count > 0)
                testo += " " + string.Format(Traduzioni.Get("SaltatePeriodica"), string.Join(", ", esito.Saltate.Select(d => d.ToString("dd/MM/yyyy"))));
            await UserDialogs.Instance.AlertAsync(testo, Traduzioni.Get("PrenotazionePeriodica"), "OK");
            // Relative navigation to the bookings list, reached only after the alert is closed.
            await NavigationService.NavigateAsync("GestionePrenotazioni");
        }
    }
}
