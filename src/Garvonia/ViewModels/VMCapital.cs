/*
 * Lists the shops grouped by city so the customer can choose one. Loads come from two entry
 * points: a first load with no token, and one per appearance with a fresh token that leaving the
 * page cancels. Choosing a shop stores its id in Settings before opening MainPage, which is how
 * the next page knows the shop.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>Capital: the shops grouped by city; choosing one opens its MainPage.</summary>
    public class VMCapital : ViewModelBase
    {
        IEnumerable<IGrouping<string, Negozio>> _negozi;
        CancellationTokenSource _caricamento;

        public VMCapital(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            SelezionaNegozioCommand = new DelegateCommand<Negozio>(SelezionaNegozio);
        }

        public IEnumerable<IGrouping<string, Negozio>> Negozi
        {
            get => _negozi;
            set => SetProperty(ref _negozi, value);
        }

        public DelegateCommand<Negozio> SelezionaNegozioCommand { get; }

        /// <summary>
        /// Uses CancellationToken.None, so this load always shows its result.
        /// </summary>
        public async void InizializzazioneControlliMobile() => await CaricaNegozi(CancellationToken.None);

        public async void OnAppearing()
        {
            // Each appearance gets its own source; EsciPaginaCapitale cancels and drops it.
            _caricamento = new CancellationTokenSource();
            await CaricaNegozi(_caricamento.Token);
        }

        /// <summary>Stops a load still running when the customer leaves the page.</summary>
        public void EsciPaginaCapitale()
        {
            _caricamento?.Cancel();
            _caricamento = null;
        }

        /// <summary>
        /// Sorting by city and then by name before GroupBy gives groups in city order with shops
        /// sorted by name inside, because GroupBy keeps the order of first appearance.
        /// </summary>
        Task CaricaNegozi(CancellationToken annullamento) => Esegui(async () =>
        {
            var negozi = await Api.GetNegozi();
            // The token does not stop the request. It is checked only after the shops arrive, so a
            // result that comes in after leaving is discarded.
            if (!annullamento.IsCancellationRequested)
                Negozi = negozi.OrderBy(n => n.Citta).ThenBy(n => n.Nome).GroupBy(n => n.Citta).ToList();
        });

        void SelezionaNegozio(Negozio negozio)
        {
            // Set before navigating so that MainPage reads the new shop.
            Settings.IdNegozio = negozio.Id;
            NavigationService.NavigateAsync("MainPage");
        }
    }
}
