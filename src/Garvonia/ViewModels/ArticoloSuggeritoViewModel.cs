using System;
using System.Collections.Generic;
using System.Linq;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>One product: the quantity to put into the cart, the payment, and the products suggested with it.</summary>
    public class ArticoloSuggeritoViewModel : ViewModelBase
    {
        readonly ICarrelloService _carrello;
        Articolo _articolo;
        List<Articolo> _suggeriti;
        int _quantita = 1;
        Ordinamento _pagamento;

        public ArticoloSuggeritoViewModel(INavigationService navigationService, IApiService api, ICarrelloService carrello) : base(navigationService, api)
        {
            _carrello = carrello;
            ListaPagamentoMerce = carrello.OpzioniPagamento();
            _pagamento = ListaPagamentoMerce.Find(o => o.descrizione == carrello.Pagamento);
            PiuCommand = new DelegateCommand(() => Quantita++);
            // A product already in the cart can go down to 0, which takes it out; a new one starts from 1.
            MenoCommand = new DelegateCommand(() => Quantita = Math.Max(_carrello.Righe.Exists(r => r.IdArticolo == Articolo?.Id) ? 0 : 1, Quantita - 1));
            SelectPagamentoMerceCommand = new DelegateCommand<Ordinamento>(o => Ordinamento.Scegli(ListaPagamentoMerce, _pagamento = o));
            SelectItemCommand = new DelegateCommand<Articolo>(a => NavigationService.NavigateAsync("ArticoloSuggerito", new NavigationParameters { { "IdArticolo", a.Id } }));
            AggiungiCommand = new DelegateCommand(Aggiungi);
        }

        public Articolo Articolo
        {
            get => _articolo;
            set => SetProperty(ref _articolo, value);
        }

        public List<Articolo> Suggeriti
        {
            get => _suggeriti;
            set => SetProperty(ref _suggeriti, value);
        }

        public int Quantita
        {
            get => _quantita;
            set => SetProperty(ref _quantita, value);
        }

        public List<Ordinamento> ListaPagamentoMerce { get; }

        public DelegateCommand PiuCommand { get; }
        public DelegateCommand MenoCommand { get; }
        public DelegateCommand<Ordinamento> SelectPagamentoMerceCommand { get; }
        public DelegateCommand<Articolo> SelectItemCommand { get; }
        public DelegateCommand AggiungiCommand { get; }

        /// <summary>Loads the product ("IdArticolo") and its suggestions; the quantity starts from the cart's.</summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (Articolo != null)
                return;
            var id = parameters.GetValue<int>("IdArticolo");
            await Esegui(async () =>
            {
                var articoli = await Api.GetArticoli(Settings.IdNegozio);
                Articolo = articoli.Find(a => a.Id == id);
                Suggeriti = articoli.Where(a => Articolo.Suggeriti.Contains(a.Id)).ToList();
            });
            Quantita = _carrello.Righe.Find(r => r.IdArticolo == id)?.Quantita ?? 1;
        }

        /// <summary>Puts the quantity into the cart, with the payment if one is chosen, and goes back.</summary>
        void Aggiungi()
        {
            if (Articolo == null)
                return;
            _carrello.Metti(Articolo, Quantita);
            if (_pagamento != null)
                _carrello.Pagamento = _pagamento.descrizione;
            GoBack();
        }
    }
}
