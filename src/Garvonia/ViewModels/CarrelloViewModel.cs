/*
 * Shows the cart kept by ICarrelloService. When the page appears it takes the service's lines, and
 * when it disappears it passes them back to Salva. Totale and IsEmptyList are computed from the
 * list and are notified when the list is replaced, not when a line inside it changes. Selecting a
 * line opens ArticoloSuggerito with its IdArticolo, and Avanti goes on to ProfiloDestinatario.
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
    /// <summary>The cart's lines and total; a line opens its product, Avanti the recipient.</summary>
    public class CarrelloViewModel : ViewModelBase
    {
        readonly ICarrelloService _carrello;
        List<RigaCarrello> _listaDaVisualizzare = new List<RigaCarrello>();

        /// <summary>A line is being opened: a second tap waits until the page shows again.</summary>
        public bool _isSelectingItem;

        public CarrelloViewModel(INavigationService navigationService, IApiService api, ICarrelloService carrello) : base(navigationService, api)
        {
            _carrello = carrello;
            SelectItemCommand = new DelegateCommand<RigaCarrello>(Seleziona);
            AvantiCommand = new DelegateCommand(() => NavigationService.NavigateAsync("ProfiloDestinatario"));
        }

        public List<RigaCarrello> ListaDaVisualizzare
        {
            get => _listaDaVisualizzare;
            set
            {
                SetProperty(ref _listaDaVisualizzare, value);
                RaisePropertyChanged(nameof(Totale));
                RaisePropertyChanged(nameof(IsEmptyList));
            }
        }

        /// <summary>
        /// This is the sum of the lines' Importo, and an empty list gives 0.
        /// </summary>
        public decimal Totale => ListaDaVisualizzare.Sum(r => r.Importo);

        public bool IsEmptyList => ListaDaVisualizzare.Count == 0;

        public DelegateCommand<RigaCarrello> SelectItemCommand { get; }
        public DelegateCommand AvantiCommand { get; }

        /// <summary>
        /// OnAppearingAsync and OnDisappearingAsync are not overrides, so the view has to call them
        /// for the list to load and be saved.
        /// </summary>
        public Task OnAppearingAsync()
        {
            ListaDaVisualizzare = _carrello.Righe;
            return Task.CompletedTask;
        }

        public Task OnDisappearingAsync()
        {
            _carrello.Salva(ListaDaVisualizzare);
            return Task.CompletedTask;
        }

        void Seleziona(RigaCarrello riga)
        {
            // The flag is set before navigating, so a quick double tap opens the product only
            // once.
            if (_isSelectingItem)
                return;
            _isSelectingItem = true;
            NavigationService.NavigateAsync("ArticoloSuggerito", new NavigationParameters { { "IdArticolo", riga.IdArticolo } });
        }
    }
}
