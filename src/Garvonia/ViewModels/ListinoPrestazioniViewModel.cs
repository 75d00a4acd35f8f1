/*
 * Shows the shop's services in the order chosen from ListaOrdinamenti. The constructor selects the
 * first option before any data exists, so ListaDaVisualizzare stays null until Carica fills
 * _prestazioni and reapplies the remembered order. Picking another option re-sorts the cached list
 * without a request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The shop's price list, sorted by name, price or duration; a service opens its detail.</summary>
    public class ListinoPrestazioniViewModel : ViewModelBase
    {
        List<Prestazione> _prestazioni;
        List<Prestazione> _listaDaVisualizzare;
        bool _isRefreshing;
        OrdinamentoPrestazioni _ordinamento;

        public ListinoPrestazioniViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            ListaOrdinamenti = OrdinamentoPrestazioni.Opzioni();
            SelectOrdinamentoCommand = new DelegateCommand<OrdinamentoPrestazioni>(Ordina);
            RefreshCommand = new DelegateCommand(async () =>
            {
                await Carica();
                IsRefreshing = false;
            });
            SelectItemCommand = new DelegateCommand<Prestazione>(p =>
                NavigationService.NavigateAsync("DettaglioPrestazione", new NavigationParameters { { "Prestazione", p } }));
            // With _prestazioni still null, this only records and marks the first option.
            Ordina(ListaOrdinamenti[0]);
        }

        public List<OrdinamentoPrestazioni> ListaOrdinamenti { get; }

        public List<Prestazione> ListaDaVisualizzare
        {
            get => _listaDaVisualizzare;
            set => SetProperty(ref _listaDaVisualizzare, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public DelegateCommand<OrdinamentoPrestazioni> SelectOrdinamentoCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand<Prestazione> SelectItemCommand { get; }

        /// <summary>Loaded once; coming back from a detail keeps the list as it was.</summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (_prestazioni == null)
                await Carica();
        }

        Task Carica() => Esegui(async () =>
        {
            _prestazioni = await Api.GetPrestazioni(Settings.IdNegozio);
            // Reapplies whichever order the customer last picked, so a refresh keeps it.
            Ordina(_ordinamento);
        });

        void Ordina(OrdinamentoPrestazioni ordinamento)
        {
            _ordinamento = ordinamento;
            Ordinamento.Scegli(ListaOrdinamenti, ordinamento);
            // Chiave is the key passed to OrderBy; the null-conditional leaves the list null until
            // the services are loaded.
            ListaDaVisualizzare = _prestazioni?.OrderBy(ordinamento.Chiave).ToList();
        }
    }
}
