/*
 * Lists the free times for one day and one set of services, and books the one the customer picks.
 * Carica fetches all times into _tutte, rebuilds the day parts that have any, shows them through
 * Mostra and restarts a 60-second countdown. When the countdown reaches zero, the list is hidden
 * and a reload button appears. A SignalR hub connection, opened on arrival, calls Carica again
 * whenever the server announces a change for this shop and day. Leaving the page bumps _giroTimer,
 * which stops any running countdown, and disposes the hub; stale timers and hubs are recognised by
 * comparison with the current _giroTimer and _hub.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Microsoft.AspNetCore.SignalR.Client;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>
    /// The free times of the chosen date, kept fresh: the hub reloads them when the shop's day changes,
    /// and after 60 seconds the customer has to read them again.
    /// </summary>
    public class PrenotaOraViewModel : ViewModelBase
    {
        /// <summary>Seconds the free times shown stay valid.</summary>
        const int DurataTimer = 60;
        /// <summary>
        /// The day parts in display order; only those with at least one free time become chips.
        /// </summary>
        static readonly string[] Fasce = { "Mattina", "Pomeriggio", "Sera" };
        readonly Color _oro = (Color)Application.Current.Resources["Giallo"];
        readonly Color _coloreTesto = (Color)Application.Current.Resources["ColoreTesto"];

        DateTime _data;
        List<Prestazione> _prestazioni;
        /// <summary>
        /// Every time loaded for the day; ListaDisponibili is this list narrowed to _fascia.
        /// </summary>
        List<Disponibilita> _tutte = new List<Disponibilita>();
        /// <summary>
        /// The chosen day part, or null to show all of them.
        /// </summary>
        Ordinamento _fascia;
        HubConnection _hub;
        /// <summary>
        /// Generation counter: each timer keeps the value it started with and stops once this
        /// counter has moved on.
        /// </summary>
        int _giroTimer;
        int _time;
        bool _timerIsActive, _isVisibleList, _isEmptyList, _isVisibleRileggi, _isVisibleSeSiLibera, _isVisibleConnessione;
        List<Disponibilita> _listaDisponibili = new List<Disponibilita>();
        List<Ordinamento> _listaFasceGiorno = new List<Ordinamento>();

        public PrenotaOraViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            ListaStepsDaVisualizzare = Step.Passi(false, 2);
            FasciaCommand = new DelegateCommand<Ordinamento>(f =>
            {
                // Tapping the selected chip again clears the filter; any other chip replaces it.
                _fascia = f == _fascia ? null : f;
                Ordinamento.Scegli(ListaFasceGiorno, _fascia);
                Mostra();
            });
            ChipsCommand = new DelegateCommand<Disponibilita>(Prenota);
            RileggiCommand = new DelegateCommand(Carica);
            SeSiLiberaCommand = new DelegateCommand(async () =>
            {
                // The waiting-list request sends the shop, the customer, the day and the service
                // ids; the alert shows only when Esegui returns true.
                if (await Esegui(() => Api.ListaAttesa(Settings.IdNegozio, Settings.IdCliente, _data, _prestazioni.Select(p => p.Id))))
                    await UserDialogs.Instance.AlertAsync(string.Format(Traduzioni.Get("ListaAttesaOk"), _data.ToString("dd/MM/yyyy")), Traduzioni.Get("Prenotazioni"), "OK");
            });
        }

        public List<Step> ListaStepsDaVisualizzare { get; }

        public List<Disponibilita> ListaDisponibili
        {
            get => _listaDisponibili;
            set => SetProperty(ref _listaDisponibili, value);
        }

        public List<Ordinamento> ListaFasceGiorno
        {
            get => _listaFasceGiorno;
            set
            {
                SetProperty(ref _listaFasceGiorno, value);
                RaisePropertyChanged(nameof(IsVisibleFasceGiorno));
            }
        }

        /// <summary>
        /// The chips show only when there is a real choice, that is, when at least two day parts
        /// have times.
        /// </summary>
        public bool IsVisibleFasceGiorno => ListaFasceGiorno.Count > 1;

        public bool IsVisibleList
        {
            get => _isVisibleList;
            set => SetProperty(ref _isVisibleList, value);
        }

        public bool IsEmptyList
        {
            get => _isEmptyList;
            set => SetProperty(ref _isEmptyList, value);
        }

        public bool IsVisibleRileggi
        {
            get => _isVisibleRileggi;
            set => SetProperty(ref _isVisibleRileggi, value);
        }

        public bool IsVisibleSeSiLibera
        {
            get => _isVisibleSeSiLibera;
            set => SetProperty(ref _isVisibleSeSiLibera, value);
        }

        /// <summary>Seconds left; in the last 10 the timer turns gold with black text and clock.</summary>
        public int Time
        {
            get => _time;
            set
            {
                SetProperty(ref _time, value);
                RaisePropertyChanged(nameof(IsVisibleClockBlack));
                RaisePropertyChanged(nameof(ColoreSfondoTimer));
                RaisePropertyChanged(nameof(ColoreTestoTimer));
            }
        }

        public bool TimerIsActive
        {
            get => _timerIsActive;
            set => SetProperty(ref _timerIsActive, value);
        }

        /// <summary>
        /// At 11 seconds the timer is still plain; from 10 down it turns gold with black text.
        /// </summary>
        public bool IsVisibleClockBlack => Time <= 10;

        public Color ColoreSfondoTimer => IsVisibleClockBlack ? _oro : Color.Transparent;

        public Color ColoreTestoTimer => IsVisibleClockBlack ? Color.Black : _coloreTesto;

        public bool IsVisibleConnessioneSignalR
        {
            get => _isVisibleConnessione;
            set
            {
                SetProperty(ref _isVisibleConnessione, value);
                RaisePropertyChanged(nameof(ConnessioneSignalRColor));
            }
        }

        /// <summary>
        /// Green while the hub is connected, red otherwise.
        /// </summary>
        public Color ConnessioneSignalRColor => IsVisibleConnessioneSignalR ? Color.Green : Color.Red;

        public DelegateCommand<Ordinamento> FasciaCommand { get; }
        public DelegateCommand<Disponibilita> ChipsCommand { get; }
        public DelegateCommand RileggiCommand { get; }
        public DelegateCommand SeSiLiberaCommand { get; }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a forward navigation carries "Data"; on a return, the day and services already
            // held are reused.
            if (parameters.ContainsKey("Data"))
            {
                _data = parameters.GetValue<DateTime>("Data");
                _prestazioni = parameters.GetValue<List<Prestazione>>("Prestazioni");
            }
            // Both run on every arrival, because leaving the page stopped the timer and closed the
            // hub.
            Carica();
            Connetti();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Retires the running countdown: its next tick sees a different generation and returns
            // false.
            _giroTimer++;
            _hub?.DisposeAsync();
            // Cleared after disposing, so events from the old hub fail the hub == _hub check in
            // Connesso.
            _hub = null;
        }

        async void Carica()
        {
            // If this fails, everything shown stays as it was, including the running timer.
            if (!await Esegui(async () => _tutte = await Api.GetDisponibilita(Settings.IdNegozio, _data, _prestazioni.Select(p => p.Id))))
                return;
            // A new load drops the chosen day part, since the parts available may have changed.
            _fascia = null;
            // For example, times only in the morning and the evening give two chips, Mattina and
            // Sera, in that order.
            ListaFasceGiorno = Fasce.Where(f => _tutte.Any(d => d.Fascia == f)).Select(f => new Ordinamento { descrizione = f }).ToList();
            Mostra();
            // Hides the reload button that a finished countdown showed.
            IsVisibleRileggi = false;
            AvviaTimer();
        }

        /// <summary>The free times of the chosen fascia, or all of them.</summary>
        void Mostra()
        {
            ListaDisponibili = _tutte.Where(d => _fascia == null || d.Fascia == _fascia.descrizione).ToList();
            // Visibility depends on all of the day's times, not the filtered list, so selecting a
            // day part still shows the list area.
            IsVisibleList = _tutte.Count > 0;
            IsEmptyList = _tutte.Count == 0;
            // The waiting-list offer appears only when the whole day has no free time.
            IsVisibleSeSiLibera = _tutte.Count == 0;
        }

        void AvviaTimer()
        {
            // Taking a new generation here retires any timer still running from an earlier load.
            var giro = ++_giroTimer;
            Time = DurataTimer;
            TimerIsActive = true;
            // Device.StartTimer repeats while the callback returns true; for an old generation the
            // && skips Scandisci and returns false, which stops that timer.
            Device.StartTimer(TimeSpan.FromSeconds(1), () => giro == _giroTimer && Scandisci());
        }

        /// <summary>One second less; at 0 the times shown are no longer trusted and must be read again.</summary>
        bool Scandisci()
        {
            // The guard keeps Time from going below zero.
            if (Time > 0)
                Time--;
            // Starting from 60, the sixtieth tick reaches 0 and falls through to the expiry steps.
            if (Time > 0)
                return true;
            // Hides the list and its empty-state views, so only the reload button remains.
            TimerIsActive = false;
            IsVisibleList = false;
            IsEmptyList = false;
            IsVisibleSeSiLibera = false;
            IsVisibleRileggi = true;
            return false;
        }

        async void Connetti()
        {
            // The URL is the server address combined with "hubs/disponibilita"; the local copy
            // lets the handlers below refer to this connection even after _hub changes.
            var hub = _hub = new HubConnectionBuilder().WithUrl(new Uri(new Uri(Settings.ServerUrl), "hubs/disponibilita")).WithAutomaticReconnect().Build();
            hub.On<int, string>("DisponibilitaAggiornata", (negozio, data) =>
            {
                // The server sends a shop id and a day as "yyyy-MM-dd". Only a match with this
                // page's shop and day triggers a reload, which runs on the main thread because
                // Carica updates bound properties.
                if (negozio == Settings.IdNegozio && data == _data.ToString("yyyy-MM-dd"))
                    Device.BeginInvokeOnMainThread(Carica);
            });
            // Reconnect and close events only update the indicator; WithAutomaticReconnect does
            // the retrying.
            hub.Reconnecting += e => Connesso(hub, false);
            hub.Reconnected += id => Connesso(hub, true);
            hub.Closed += e => Connesso(hub, false);
            try
            {
                await hub.StartAsync();
                await Connesso(hub, true);
            }
            catch (Exception)
            {
                // A failed start leaves the indicator red, and the page still works without live
                // updates.
                await Connesso(hub, false);
            }
        }

        Task Connesso(HubConnection hub, bool connesso)
        {
            // Events from a connection that has since been replaced or disposed are ignored.
            if (hub == _hub)
                IsVisibleConnessioneSignalR = connesso;
            // The hub events expect a Task, so this returns one that is already complete.
            return Task.CompletedTask;
        }

        async void Prenota(Disponibilita orario)
        {
            var testo = string.Format(Traduzioni.Get("ConfermaPrenotazione"), orario.DataOra.ToString("dd/MM/yyyy"), orario.Descrizione);
            if (!await UserDialogs.Instance.ConfirmAsync(testo, Traduzioni.Get("Prenotazioni"), Traduzioni.Get("Conferma"), Traduzioni.Get("Annulla")))
                return;
            Prenotazione prenotazione = null;
            if (!await Esegui(async () => prenotazione = await Api.Prenota(Settings.IdNegozio, Settings.IdCliente, orario.DataOra, _prestazioni.Select(p => p.Id), null)))
                return;
            // A null booking after a call that returned true means the time was taken in the
            // meantime: the customer is told, and the times are reloaded.
            if (prenotazione != null)
            {
                // Once the booking exists, the customer goes to their bookings list.
                await NavigationService.NavigateAsync("GestionePrenotazioni");
                return;
            }
            await UserDialogs.Instance.AlertAsync(Traduzioni.Get("OraAppenaPresa"), Traduzioni.Get("Prenotazioni"), "OK");
            Carica();
        }
    }
}
