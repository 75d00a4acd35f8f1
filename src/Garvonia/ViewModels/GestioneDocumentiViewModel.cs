/*
 * Lists the customer's documents and reloads them on every visit and on pull-to-refresh, both
 * through the same Carica. Tapping an item opens its detail page with the item passed under
 * "Documento"; the add command opens the product list.
 */
using System.Collections.Generic;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The customer's orders, newest first; one opens its document, + leads to the shop.</summary>
    public class GestioneDocumentiViewModel : ViewModelBase
    {
        List<DocumentoPerElenco> _listaDaVisualizzare;
        bool _listaVuota;

        public GestioneDocumentiViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            // CreaRefreshCommand comes from the base class and wraps Carica.
            RefreshCommand = CreaRefreshCommand(Carica);
            SelectItemCommand = new DelegateCommand<DocumentoPerElenco>(documento =>
                NavigationService.NavigateAsync("DettaglioDocumento", new NavigationParameters { { "Documento", documento } }));
            AddCommand = new DelegateCommand(() => NavigationService.NavigateAsync("ListinoArticoli"));
        }

        public List<DocumentoPerElenco> ListaDaVisualizzare
        {
            get => _listaDaVisualizzare;
            set => SetProperty(ref _listaDaVisualizzare, value);
        }

        public bool ListaVuota
        {
            get => _listaVuota;
            set => SetProperty(ref _listaVuota, value);
        }

        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand<DocumentoPerElenco> SelectItemCommand { get; }
        public DelegateCommand AddCommand { get; }

        /// <summary>
        /// Reloads on every arrival, including returns from a detail page.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters) => Carica();

        async void Carica()
        {
            await Esegui(async () =>
            {
                ListaDaVisualizzare = await Api.GetDocumenti(Settings.IdCliente);
                // Set inside the same Esegui call, so it only changes when the list itself is
                // replaced.
                ListaVuota = ListaDaVisualizzare.Count == 0;
            });
        }
    }
}
