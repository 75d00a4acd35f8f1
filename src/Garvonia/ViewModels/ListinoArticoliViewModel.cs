/*
 * Shows the shop's products, filtered by a search text and an on-sale toggle, together with the
 * cart button and its line count. Products load once into _articoli. Each time the text or the
 * toggle changes, Filtra rebuilds ListaDaVisualizzare from that cached list, so filtering makes no
 * request. Refresh reloads both the shop's online-sales flag and the products, then filters again.
 * The cart badge is read from the cart service on every navigation to the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>The shop's products, searched by description or kept to those on sale; the cart's icon and badge.</summary>
    public class ListinoArticoliViewModel : ViewModelBase
    {
        readonly ICarrelloService _carrello;
        /// <summary>
        /// Null until the first load; OnNavigatedTo relies on this to load only once.
        /// </summary>
        List<Articolo> _articoli;
        List<Articolo> _listaDaVisualizzare;
        string _testoRicerca;
        bool _soloInOfferta;
        bool _isRefreshing;
        bool _isVisibleCarrello;
        int _nRigheCarrello;

        public ListinoArticoliViewModel(INavigationService navigationService, IApiService api, ICarrelloService carrello) : base(navigationService, api)
        {
            _carrello = carrello;
            FiltroCommand = new DelegateCommand(Filtra);
            OnSaleCommand = new DelegateCommand(() =>
            {
                // Flips the flag first, so both the icon and Filtra see the new state.
                _soloInOfferta = !_soloInOfferta;
                RaisePropertyChanged(nameof(OnSaleIsVisible));
                Filtra();
            });
            RefreshCommand = new DelegateCommand(async () =>
            {
                await Carica();
                // Runs after Carica has finished and rebuilt the list, so the spinner stops only
                // then.
                IsRefreshing = false;
            });
            CarrelloCommand = new DelegateCommand(() => NavigationService.NavigateAsync("Carrello"));
            // Only the product id is passed to the next page.
            SelectItemCommand = new DelegateCommand<Articolo>(a => NavigationService.NavigateAsync("ArticoloSuggerito", new NavigationParameters { { "IdArticolo", a.Id } }));
        }

        public List<Articolo> ListaDaVisualizzare
        {
            get => _listaDaVisualizzare;
            set
            {
                SetProperty(ref _listaDaVisualizzare, value);
                RaisePropertyChanged(nameof(IsEmptyList));
            }
        }

        /// <summary>Nothing to show, once the products are loaded.</summary>
        public bool IsEmptyList => ListaDaVisualizzare?.Count == 0;

        public string TestoRicerca
        {
            get => _testoRicerca;
            set => SetProperty(ref _testoRicerca, value);
        }

        /// <summary>The white on-sale icon (all products shown); the yellow one when only those on sale are.</summary>
        public bool OnSaleIsVisible => !_soloInOfferta;

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        /// <summary>The cart shows when the shop sells online.</summary>
        public bool IsVisibleCarrello
        {
            get => _isVisibleCarrello;
            set => SetProperty(ref _isVisibleCarrello, value);
        }

        public int NRigheCarrello
        {
            get => _nRigheCarrello;
            set
            {
                SetProperty(ref _nRigheCarrello, value);
                RaisePropertyChanged(nameof(IsVisibleNRighe));
            }
        }

        /// <summary>
        /// The badge is hidden while the cart has no lines.
        /// </summary>
        public bool IsVisibleNRighe => NRigheCarrello > 0;

        public bool IsVisibleSearchBarForiOS => Device.RuntimePlatform == Device.iOS;

        public DelegateCommand FiltroCommand { get; }
        public DelegateCommand OnSaleCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand CarrelloCommand { get; }
        public DelegateCommand<Articolo> SelectItemCommand { get; }

        /// <summary>The badge follows the cart each time the page is shown; the products load once.</summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Read on every arrival, so lines added on other pages show on return.
            NRigheCarrello = _carrello.Righe.Count;
            if (_articoli == null)
                await Carica();
        }

        async Task Carica()
        {
            await Esegui(async () =>
            {
                IsVisibleCarrello = (await Api.GetNegozio(Settings.IdNegozio)).ConEcommerce;
                _articoli = await Api.GetArticoli(Settings.IdNegozio);
            });
            // Sits outside Esegui, so it runs even when loading failed; with _articoli still null
            // it falls back to an empty list.
            Filtra();
        }

        void Filtra()
        {
            var testo = TestoRicerca?.Trim() ?? "";
            // A product is kept when its description contains the trimmed text, ignoring case, and
            // it is either on sale or the toggle is off; with text "gel" and the toggle on, a
            // "Gel" product stays only if InOfferta is true.
            ListaDaVisualizzare = (_articoli ?? new List<Articolo>())
                .Where(a => a.Descrizione.Contains(testo, StringComparison.OrdinalIgnoreCase) && (a.InOfferta || !_soloInOfferta)).ToList();
        }
    }
}
