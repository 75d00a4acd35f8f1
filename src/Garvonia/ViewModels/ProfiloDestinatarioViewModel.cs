/*
 * Collects an optional recipient address and a payment choice, then submits the cart as an order.
 * The constructor loads the payment options from the cart service and preselects the one whose
 * descrizione matches the cart's current payment. Salva trims the five fields and checks them with
 * Controlla. When they pass, it builds an Ordine from the cart's rows and sends it. It empties the
 * cart only when the server reports success, then opens FineOrdine with that outcome.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>Who receives the goods (no one: the customer) and how they are paid; Salva sends the cart's order.</summary>
    public class ProfiloDestinatarioViewModel : ViewModelBase
    {
        readonly ICarrelloService _carrello;
        Ordinamento _pagamento;
        bool _isVisibleConferma;
        string _destinatario;
        string _destinatarioIndirizzo;
        string _destinatarioComune;
        string _destinatarioCAP;
        string _destinatarioProvincia;

        public ProfiloDestinatarioViewModel(INavigationService navigationService, IApiService api, ICarrelloService carrello) : base(navigationService, api)
        {
            _carrello = carrello;
            ListaPagamentoMerce = carrello.OpzioniPagamento();
            // Find returns null when no option matches, so no payment is chosen and Controlla
            // returns "ScegliPagamento" until the user picks one.
            _pagamento = ListaPagamentoMerce.Find(o => o.descrizione == carrello.Pagamento);
            // The assignment inside the argument stores the picked option first, then passes it to
            // Ordinamento.Scegli with the whole list.
            SelectPagamentoMerceCommand = new DelegateCommand<Ordinamento>(o => Ordinamento.Scegli(ListaPagamentoMerce, _pagamento = o));
            AboutCommand = new DelegateCommand(() => IsVisibleConferma = true);
            SaveCommand = new DelegateCommand(Salva);
        }

        /// <summary>The explanation of the fields is shown (in place of its info icon).</summary>
        public bool IsVisibleConferma
        {
            get => _isVisibleConferma;
            set => SetProperty(ref _isVisibleConferma, value);
        }

        public string Destinatario
        {
            get => _destinatario;
            set => SetProperty(ref _destinatario, value);
        }

        public string DestinatarioIndirizzo
        {
            get => _destinatarioIndirizzo;
            set => SetProperty(ref _destinatarioIndirizzo, value);
        }

        public string DestinatarioComune
        {
            get => _destinatarioComune;
            set => SetProperty(ref _destinatarioComune, value);
        }

        public string DestinatarioCAP
        {
            get => _destinatarioCAP;
            set => SetProperty(ref _destinatarioCAP, value);
        }

        public string DestinatarioProvincia
        {
            get => _destinatarioProvincia;
            set => SetProperty(ref _destinatarioProvincia, value);
        }

        public List<Ordinamento> ListaPagamentoMerce { get; }

        public DelegateCommand<Ordinamento> SelectPagamentoMerceCommand { get; }
        public DelegateCommand AboutCommand { get; }
        public DelegateCommand SaveCommand { get; }

        /// <summary>Sends the order and opens FineOrdine: EmailSent when the shop took it (the cart is then emptied).</summary>
        async void Salva()
        {
            // Position matters: Controlla and the Destinatario built below read index 3 as the CAP
            // and 4 as the province. Null fields become "", so all-empty means no recipient.
            var campi = new[] { Destinatario, DestinatarioIndirizzo, DestinatarioComune, DestinatarioCAP, DestinatarioProvincia }.Select(c => c?.Trim() ?? "").ToArray();
            var errore = Controlla(campi);
            if (errore != null)
            {
                await UserDialogs.Instance.AlertAsync(Traduzioni.Get(errore), Traduzioni.Get("DestinatarioMerce"), "OK");
                return;
            }
            var ordine = new Ordine
            {
                IdCliente = Settings.IdCliente,
                Righe = _carrello.Righe,
                Destinatario = campi[0] == "" ? null : new Destinatario { Nome = campi[0], Indirizzo = campi[1], Comune = campi[2], Cap = campi[3], Provincia = campi[4].ToUpperInvariant() },
                Pagamento = _pagamento.descrizione
            };
            // Stays false when HttpRequestException is caught, so the cart keeps its rows and
            // FineOrdine receives false.
            var emailSent = false;
            IsWaiting = true;
            try
            {
                emailSent = await Api.InviaOrdine(Settings.IdNegozio, ordine);
            }
            catch (HttpRequestException)
            {
                // Refused, or the server is not reached: FineOrdine says the order failed.
            }
            finally
            {
                // Runs even if some other exception escapes, so the waiting state is always
                // cleared.
                IsWaiting = false;
            }
            if (emailSent)
                _carrello.Svuota();
            await NavigationService.NavigateAsync("FineOrdine", new NavigationParameters { { "EmailSent", emailSent } });
        }

        /// <summary>The key of what is missing: the address fields are all empty or all filled, with a 5-digit CAP
        /// and a 2-letter province; a payment is chosen. Null when nothing is.</summary>
        string Controlla(string[] campi)
        {
            // Example: a name "Rossi" with the rest empty gives "CompilaIlDestinatario". All
            // fields filled with CAP "1234" gives "CAPNonValido". Province "mi" passes the check
            // and is uppercased to "MI" in Salva.
            if (campi.Any(c => c != ""))
            {
                if (campi.Any(c => c == ""))
                    return "CompilaIlDestinatario";
                if (!Regex.IsMatch(campi[3], @"^\d{5}$"))
                    return "CAPNonValido";
                if (!Regex.IsMatch(campi[4], "^[A-Za-z]{2}$"))
                    return "ProvinciaNonValida";
            }
            // Payment is checked last, so an address error is reported before a missing payment.
            return _pagamento == null ? "ScegliPagamento" : null;
        }
    }
}
