/*
 * Drives the first booking page: it loads the shop's services, lets the customer toggle, sort and
 * reload them, and passes the chosen ones on. The choice lives only in each Prestazione's Attivo
 * flag. Scelte rebuilds the chosen list from ListaDaVisualizzare on every read, so sorting keeps
 * the choice because it reorders the same objects, while a reload replaces them. _periodica is
 * read once, on the first navigation, and selects both the step bar and the next page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The first step of a booking, single or recurring ("Periodica"): the choice of the services.</summary>
    public class PrenotaViewModel : ViewModelBase
    {
        bool _periodica;
        bool _caricato;
        bool _isRefreshing;
        List<Prestazione> _listaDaVisualizzare = new List<Prestazione>();
        List<Step> _listaSteps;
        /// <summary>
        /// Null until the customer picks a sort; while it is null, Ordina keeps the API order.
        /// </summary>
        OrdinamentoPrestazioni _ordinamento;

        public PrenotaViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            ListaOrdinamenti = OrdinamentoPrestazioni.Opzioni();
            SelectItemCommand = new DelegateCommand<Prestazione>(p =>
            {
                // Flipping the flag on the item is the whole selection. AggiornaAvanti then makes
                // the bound Avanti button and its detail text read Scelte again.
                p.Attivo = !p.Attivo;
                AggiornaAvanti();
            });
            OrdinamentoCommand = new DelegateCommand<OrdinamentoPrestazioni>(o =>
            {
                // Kept so that a later reload through Carica comes back sorted the same way.
                _ordinamento = o;
                Ordinamento.Scegli(ListaOrdinamenti, o);
                // Re-sorting reorders the same objects, so their Attivo flags, and with them the
                // choice, survive.
                ListaDaVisualizzare = Ordina(ListaDaVisualizzare);
            });
            // Scelte builds a new list at tap time, so the next page receives a snapshot of the
            // chosen services.
            AvantiCommand = new DelegateCommand(() => NavigationService.NavigateAsync(_periodica ? "PrenotazionePeriodicaGiorno" : "PopUpSceltaData",
                new NavigationParameters { { "Prestazioni", Scelte } }));
            RefreshCommand = new DelegateCommand(async () =>
            {
                await Carica();
                // Cleared after the load so that the pull-to-refresh spinner bound to it stops.
                IsRefreshing = false;
            });
        }

        public List<Prestazione> ListaDaVisualizzare
        {
            get => _listaDaVisualizzare;
            set
            {
                SetProperty(ref _listaDaVisualizzare, value);
                // IsVisibleOrdinamento depends on the list's count, so it is raised again for
                // every new list.
                RaisePropertyChanged(nameof(IsVisibleOrdinamento));
            }
        }

        public List<OrdinamentoPrestazioni> ListaOrdinamenti { get; }

        public List<Step> ListaStepsDaVisualizzare
        {
            get => _listaSteps;
            set => SetProperty(ref _listaSteps, value);
        }

        /// <summary>
        /// With zero or one service there is nothing to sort, so the sort options stay hidden.
        /// </summary>
        public bool IsVisibleOrdinamento => ListaDaVisualizzare.Count >= 2;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public bool IsVisibleAvanti => Scelte.Count > 0;

        public string TestoAvanti => Traduzioni.Get("Avanti");

        /// <summary>How many services, their minutes and their price, e.g. "2 servizi · 45 min. · 32,00 €".</summary>
        public string TestoAvantiDettaglio => string.Format(Traduzioni.Italiano, Traduzioni.Get("DettaglioScelta"),
            Scelte.Count, Scelte.Sum(p => p.NMinuti), Scelte.Sum(p => p.Prezzo));

        public DelegateCommand<Prestazione> SelectItemCommand { get; }
        public DelegateCommand<OrdinamentoPrestazioni> OrdinamentoCommand { get; }
        public DelegateCommand AvantiCommand { get; }
        public DelegateCommand RefreshCommand { get; }

        List<Prestazione> Scelte => ListaDaVisualizzare.Where(p => p.Attivo).ToList();

        /// <summary>The first time only: coming back from the next step keeps the choice.</summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (_caricato)
                return;
            _caricato = true;
            _periodica = parameters.GetValue<bool>("Periodica");
            // Index 0 of the step bar; the recurring pages that follow use 1, 2 and 3.
            ListaStepsDaVisualizzare = Step.Passi(_periodica, 0);
            await Carica();
        }

        async Task Carica() => await Esegui(async () =>
        {
            // The new list is sorted with the current choice before it is shown. AggiornaAvanti
            // then updates the button for whatever Attivo the new objects carry.
            ListaDaVisualizzare = Ordina(await Api.GetPrestazioni(Settings.IdNegozio));
            AggiornaAvanti();
        });

        /// <summary>
        /// OrderBy is stable, so services with equal keys keep their API order.
        /// </summary>
        List<Prestazione> Ordina(List<Prestazione> lista) => _ordinamento == null ? lista : lista.OrderBy(_ordinamento.Chiave).ToList();

        void AggiornaAvanti()
        {
            RaisePropertyChanged(nameof(IsVisibleAvanti));
            RaisePropertyChanged(nameof(TestoAvantiDettaglio));
        }
    }
}
