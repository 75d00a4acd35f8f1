/*
 * Tests the online shop: search and the offers filter in ListinoArticoli, and the cart with its
 * badge and its persistence. It also follows the order flow through Carrello, ProfiloDestinatario
 * and FineOrdine, and checks how the order endpoint prices lines. Aggiungi opens a product, taps +
 * and adds it, and returns only when the list is on top again, so steps can be chained. Tests that
 * inspect what a server received start their own with ServerPrivato and dispose it at the end; the
 * others use the shared one. The cart is read back through new CarrelloService instances, and it
 * survives a reload of App.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using Garvonia.Host;
using System.Threading.Tasks;
using Garvonia.CustomControls;
using Garvonia.Services;
using Garvonia.ViewModels;
using Garvonia.Views;
using Garvonia.Views.Capital;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;
using Store = Garvonia.Server.Store;

namespace Garvonia.Tests
{
    public class NegozioOnlineTests
    {
        [Fact]
        public async Task LaRicercaEIlFiltroOfferteRestringonoGliArticoli()
        {
            var listino = await ApriListino();
            var vm = Vm<ListinoArticoliViewModel>(listino);
            // Default order of the products list.
            Assert.Equal(new[] { "Cera opaca", "Pettine in legno", "Olio da barba", "Shampoo rinforzante" }, Descrizioni(vm));
            var cerca = Elementi(listino).OfType<SearchBarWithoutBorders>().Single(s => s.IsVisible);
            // Search matches the description regardless of case: "OLIO" finds one product.
            cerca.Text = "OLIO";
            Assert.Equal(new[] { "Olio da barba" }, Descrizioni(vm));
            // Its price appears on screen, formatted like Euro.
            Assert.Contains(Euro(18.5m), Testi(listino));

            cerca.Text = "";
            // The offers toggle keeps only discounted products and hides the OnSale button.
            vm.OnSaleCommand.Execute();
            Assert.False(vm.OnSaleIsVisible);
            Assert.Equal(new[] { "Cera opaca", "Shampoo rinforzante" }, Descrizioni(vm));
            // A second toggle shows all four products again.
            vm.OnSaleCommand.Execute();
            Assert.Equal(4, vm.ListaDaVisualizzare.Count);
        }

        [Fact]
        public async Task DueArticoliNelCarrelloEIlBadgeLiContaAncheDopoUnRiavvio()
        {
            var listino = await ApriListino();
            var vm = Vm<ListinoArticoliViewModel>(listino);
            // Cart icon shown, row badge hidden while the cart is empty.
            Assert.True(vm.IsVisibleCarrello);
            Assert.False(vm.IsVisibleNRighe);
            // Pettine with one + (quantity 2) and Cera with quantity 1. The badge counts rows, not
            // pieces, so it shows 2.
            await Aggiungi(listino, "Pettine in legno", piu: 1);
            await Aggiungi(listino, "Cera opaca");
            Assert.Equal(2, vm.NRigheCarrello);
            Assert.Contains("2", Testi(listino));

            // Loading a new App acts as a restart; the cart must survive it.
            HeadlessPlatform.LoadApplication(new App());
            listino = await Listino(await Pagina<Capital>(), "Barberia Navigli");
            Assert.Equal(2, Vm<ListinoArticoliViewModel>(listino).NRigheCarrello);
            // Rows in insertion order as (article id, quantity): article 2 twice, article 1 once.
            Assert.Equal(new[] { (2, 2), (1, 1) }, new CarrelloService().Righe.Select(r => (r.IdArticolo, r.Quantita)));
        }

        [Fact]
        public async Task IlCarrelloMostraImportiETotaleEUnaRigaRiapreLArticolo()
        {
            var listino = await ApriListino();
            // Cera opaca at quantity 2, Olio da barba at 1.
            await Aggiungi(listino, "Cera opaca", piu: 1);
            await Aggiungi(listino, "Olio da barba");
            Vm<ListinoArticoliViewModel>(listino).CarrelloCommand.Execute();
            var carrello = await Pagina<Carrello>();
            var testi = await Attendi(() => Testi(carrello).ToList(), t => t.Contains("Olio da barba"));
            // Cera at 12.00 each makes 24.00, and Olio is 18.50, so the total is 24 + 18.5 =
            // 42.50.
            Assert.Contains(Euro(12), testi);
            Assert.Contains(Euro(24), testi);
            Assert.Contains(Euro(42.5m), testi);

            // Tapping a cart row reopens the product with the row's quantity preloaded.
            Tocca(carrello, "Cera opaca");
            var articolo = await Pagina<ArticoloSuggerito>();
            await Attendi(() => Vm<ArticoloSuggeritoViewModel>(articolo).Quantita, q => q == 2);
            // One + raises the quantity to 3. Adding replaces the row's quantity, so the total
            // becomes 3 × 12 + 18.5 = 54.5.
            Tocca(articolo, "+");
            Tocca(articolo, T("AggiungiAlCarrello"));
            await Attendi(() => Testi(carrello).ToList(), t => t.Contains(Euro(54.5m)));

            Tocca(carrello, "Cera opaca");
            articolo = await Pagina<ArticoloSuggerito>();
            await Attendi(() => Vm<ArticoloSuggeritoViewModel>(articolo).Quantita, q => q == 3);
            // Four taps on - from 3; adding the result then removes the row.
            for (var i = 0; i < 4; i++)
                Tocca(articolo, "-");
            Tocca(articolo, T("AggiungiAlCarrello"));
            await Attendi(() => Testi(carrello).ToList(), t => !t.Contains("Cera opaca"));
            // Only Olio da barba is left (article 3, quantity 1), so the total is 18.50.
            Assert.Equal(new[] { (3, 1) }, new CarrelloService().Righe.Select(r => (r.IdArticolo, r.Quantita)));
            Assert.Equal(Euro(18.5m), Vm<CarrelloViewModel>(carrello).Totale.ToString("0.00"));

            Vm<CarrelloViewModel>(carrello).BackCommand.Execute();
            // Back on the list the badge drops to one row.
            await Attendi(() => Vm<ListinoArticoliViewModel>(listino).NRigheCarrello, n => n == 1);
            Tocca(listino, "Cera opaca");
            articolo = await Pagina<ArticoloSuggerito>();
            await Attendi(() => Vm<ArticoloSuggeritoViewModel>(articolo).Articolo, a => a != null);
            // Opened from the list, - does not go below 1.
            Tocca(articolo, "-");
            Assert.Equal(1, Vm<ArticoloSuggeritoViewModel>(articolo).Quantita);
        }

        [Fact]
        public async Task UnOrdineDallePagineArrivaAlServerEIlCarrelloSiSvuota()
        {
            // A server of its own, so its Store holds only this test's order; await using stops it
            // at the end.
            await using var server = ServerPrivato();
            var listino = await ApriListino(Indirizzo(server));
            await Aggiungi(listino, "Shampoo rinforzante", piu: 2);
            var profilo = await ApriProfilo(listino);
            // Chooses payment on delivery, then saves.
            Tocca(profilo, T("PagamentoAllaConsegna"));
            Tocca(profilo, T("Salva"));
            var fine = await Pagina<FineOrdine>();
            // The e-mail hint appears only when the order went through.
            await Attendi(() => Testi(fine).ToList(), t => t.Contains(T("InvioEmailAncheInSpam")));

            var store = server.Services.GetRequiredService<Store>();
            var ordine = store.Ordini.Single();
            // An order of shop 1 for this install's customer.
            Assert.Equal((1, Settings.IdCliente), (ordine.IdNegozio, ordine.IdCliente));
            // One line: article 4, quantity 3, price 9.9, discount 10. The amount is quantity ×
            // price, 3 × 9.9 = 29.7; the discount is recorded beside the price, not applied again.
            Assert.Equal((4, 3, 9.9m, 10m, 29.7m), ordine.Righe.Select(r => (r.IdArticolo, r.Quantita, r.Prezzo, r.Sconto, r.Importo)).Single());
            Assert.Equal(29.7m, ordine.TotaleDocumento);
            // One outgoing message was queued, naming the payment choice.
            Assert.Contains("Pagamento alla consegna", store.Outbox.Single());
            // A successful order empties the stored cart.
            Assert.Empty(new CarrelloService().Righe);

            // Closing returns to the shop's MainPage.
            Tocca(fine, T("Chiudi"));
            await Pagina<MainPage>();
        }

        [Fact]
        public async Task IlDestinatarioEVuotoOCompletoEIlPagamentoEScelto()
        {
            var listino = await ApriListino();
            await Aggiungi(listino, "Olio da barba");
            var profilo = await ApriProfilo(listino);
            var vm = Vm<ProfiloDestinatarioViewModel>(profilo);
            // Fills a recipient, clears the recorded messages and saves. Exactly one message must
            // follow: the translation of errore.
            void Salva(string comune, string cap, string provincia, string errore)
            {
                (vm.Destinatario, vm.DestinatarioIndirizzo, vm.DestinatarioComune, vm.DestinatarioCAP, vm.DestinatarioProvincia) = ("Anna Neri", "Via Roma 1", comune, cap, provincia);
                Telefono.Dialoghi.Messaggi.Clear();
                vm.SaveCommand.Execute();
                Assert.Equal(new[] { T(errore) }, Telefono.Dialoghi.Messaggi);
            }

            // A valid address without a payment choice: the payment error comes first.
            Salva("Milano", "20100", "MI", "ScegliPagamento");
            Tocca(profilo, T("PagamentoInNegozio"));
            // An empty town is rejected.
            Salva("", "20100", "MI", "CompilaIlDestinatario");
            // A four-digit CAP is rejected.
            Salva("Milano", "2010", "MI", "CAPNonValido");
            // A digit in the province is rejected.
            Salva("Milano", "20100", "M1", "ProvinciaNonValida");
            // Every failed save stays on the profile page.
            Assert.IsType<ProfiloDestinatario>(PaginaInCima);

            // A lowercase province is accepted; the save reaches FineOrdine and the e-mail is
            // sent.
            vm.DestinatarioProvincia = "mi";
            vm.SaveCommand.Execute();
            var fine = await Pagina<FineOrdine>();
            await Attendi(() => Vm<FineOrdineViewModel>(fine).EmailSent, inviata => inviata);
        }

        [Fact]
        public async Task LeRigheHannoIlPrezzoInOffertaELoScontoEUnCarrelloVuotoERifiutato()
        {
            await using var server = ServerPrivato();
            var http = new HttpClient { BaseAddress = new Uri(Indirizzo(server)) };
            // Lines carry only article and quantity; the server fills price, discount and amount.
            var righe = new[] { new { idArticolo = 1, quantita = 2 }, new { idArticolo = 3, quantita = 1 } };
            var risposta = await http.PostAsJsonAsync("api/negozi/1/ordini", new { idCliente = 7, righe, pagamento = "Pagamento in negozio" });
            Assert.Equal(HttpStatusCode.OK, risposta.StatusCode);
            var ordine = server.Services.GetRequiredService<Store>().Ordini.Single();
            // Article 1 at 12 with 20 discount: 2 × 12 = 24. Article 3 at 18.5 with no discount.
            // Total 24 + 18.5 = 42.5.
            Assert.Equal(new[] { (1, 12m, 20m, 24m), (3, 18.5m, 0m, 18.5m) }, ordine.Righe.Select(r => (r.IdArticolo, r.Prezzo, r.Sconto, r.Importo)));
            Assert.Equal(42.5m, ordine.TotaleDocumento);

            // An order with no lines gets 400, and nothing more is stored.
            risposta = await http.PostAsJsonAsync("api/negozi/1/ordini", new { idCliente = 7, righe = new object[0], pagamento = "Pagamento in negozio" });
            Assert.Equal(HttpStatusCode.BadRequest, risposta.StatusCode);
            Assert.Single(server.Services.GetRequiredService<Store>().Ordini);
        }

        [Fact]
        public async Task SeIlServerNonRispondeFineOrdineDiceCheLOrdineEFallito()
        {
            await using var server = ServerPrivato();
            var listino = await ApriListino(Indirizzo(server));
            await Aggiungi(listino, "Olio da barba");
            var profilo = await ApriProfilo(listino);
            Tocca(profilo, T("PagamentoInNegozio"));
            // The server stops after the profile is open, so only the save fails.
            await server.StopAsync();
            Tocca(profilo, T("Salva"));
            var fine = await Pagina<FineOrdine>();
            // EmailSent stays false; the failure text shows and the e-mail hint does not.
            Assert.False(Vm<FineOrdineViewModel>(fine).EmailSent);
            Assert.Equal("Fine ordine", Testi(fine).First());
            Assert.Contains(T("OrdineFallito"), Testi(fine));
            Assert.DoesNotContain(T("InvioEmailAncheInSpam"), Testi(fine));
            // The cart is kept when the order fails.
            Assert.Single(new CarrelloService().Righe);
        }

        /// <summary>
        /// The translated text for a key, as the pages show it.
        /// </summary>
        static string T(string chiave) => Helpers.Traduzioni.Get(chiave);

        /// <summary>
        /// Formats in the current culture, like the labels.
        /// </summary>
        static string Euro(decimal importo) => importo.ToString("0.00");

        /// <summary>
        /// Casts the page's BindingContext; throws InvalidCastException if it holds another type.
        /// </summary>
        static T Vm<T>(Page pagina) => (T)pagina.BindingContext;

        static string[] Descrizioni(ListinoArticoliViewModel vm) => vm.ListaDaVisualizzare.Select(a => a.Descrizione).ToArray();

        /// <summary>A fresh install (on that server, else the shared one) that opens the products of the shop.</summary>
        static async Task<ListinoArticoli> ApriListino(string server = null) => await Listino(await Avvia(server), "Barberia Navigli");

        /// <summary>
        /// Waits for the shop on Capital, enters it and opens the products list by its named
        /// element. Returns once the view model's list is loaded.
        /// </summary>
        static async Task<ListinoArticoli> Listino(Page capital, string negozio)
        {
            await Attendi(() => Testi(capital).ToList(), t => t.Contains(negozio));
            Tocca(capital, negozio);
            Tocca((await Pagina<MainPage>()).FindByName<View>("ImageCommand3IsEnabled"));
            var listino = await Pagina<ListinoArticoli>();
            await Attendi(() => Vm<ListinoArticoliViewModel>(listino).ListaDaVisualizzare, l => l != null);
            return listino;
        }

        /// <summary>Opens the product from its row, taps + so many times and puts it into the cart.</summary>
        static async Task Aggiungi(Page pagina, string articolo, int piu = 0)
        {
            Tocca(pagina, articolo);
            var scheda = await Pagina<ArticoloSuggerito>();
            await Attendi(() => Vm<ArticoloSuggeritoViewModel>(scheda).Articolo, a => a != null);
            for (var i = 0; i < piu; i++)
                Tocca(scheda, "+");
            Tocca(scheda, T("AggiungiAlCarrello"));
            // Returns only when pagina is on top again, so the next tap reaches it.
            await Attendi(() => PaginaInCima, p => p == pagina);
        }

        static async Task<ProfiloDestinatario> ApriProfilo(ListinoArticoli listino)
        {
            // Opens the cart, then Avanti leads to the recipient profile.
            Vm<ListinoArticoliViewModel>(listino).CarrelloCommand.Execute();
            Tocca(await Pagina<Carrello>(), T("Avanti"));
            return await Pagina<ProfiloDestinatario>();
        }
    }
}
