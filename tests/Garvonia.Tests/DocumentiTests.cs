/*
 * Runs end-to-end tests of the documents area: the headless app is driven through Telefono's
 * helpers (ApriNegozio, Tocca, Pagina, Attendi, Testi), and the server's API is also called
 * directly. The order-history test adds orders to a private server's Store, then reads them back
 * through GestioneDocumenti and DettaglioDocumento. The folder test walks MieiDocumenti down and
 * back up. It then opens a file and takes the URL the launcher writes to Console. The last test
 * checks the empty order list and the 404 answers of the document and folder endpoints.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Svg.Forms;
using Garvonia.Server;
using Garvonia.ViewModels;
using Garvonia.Views;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    public class DocumentiTests
    {
        /// <summary>A server of these tests, whose store they fill with orders (nothing here makes one).</summary>
        static readonly Lazy<(string Url, Store Store)> Privato = new Lazy<(string, Store)>(() =>
        {
            var server = ServerPrivato();
            // The Store is the instance registered in the server's own container, the one the test
            // adds orders to.
            return (Indirizzo(server), server.Services.GetRequiredService<Store>());
        });

        [Fact]
        public async Task GliOrdiniEIlDettaglioDiUnDocumentoVengonoDalServer()
        {
            var (url, store) = Privato.Value;
            var main = await ApriNegozio("Barberia Navigli", url);
            // The fresh install's customer id; order ids are derived from it (cliente*10, +1, +2),
            // e.g. customer 7 gets orders 70, 71 and 72, so each install's orders get their own
            // ids.
            var cliente = Preferences.Get("IdCliente", 0);
            // Additions take the list's lock, as every writer to the Store's lists in these tests
            // does.
            lock (store.Ordini)
            {
                // First order: its line amounts 25 + 7.2 match the 32.2 total, the second line
                // being 8 less 10% = 7.2.
                store.Ordini.Add(Ordine(cliente * 10, cliente, new DateTime(2026, 1, 10), 32.2m,
                    new RigaOrdine(1, 2, "Cera opaca", 12.5m, 0, 25m), new RigaOrdine(2, 1, "Shampoo", 8m, 10, 7.2m)));
                // A later single-line order for the same customer.
                store.Ordini.Add(Ordine(cliente * 10 + 1, cliente, new DateTime(2026, 3, 5), 12.5m, new RigaOrdine(1, 1, "Cera opaca", 12.5m, 0, 12.5m)));
                // Belongs to cliente + 1, so it must not appear in this customer's list.
                store.Ordini.Add(Ordine(cliente * 10 + 2, cliente + 1, new DateTime(2026, 2, 1), 99m, new RigaOrdine(3, 1, "Altro cliente", 99m, 0, 99m)));
            }

            // Opens the order history by its translated label.
            Tocca(main, Garvonia.Helpers.Traduzioni.Get("AttivitaRecente"));
            var gestione = await Pagina<GestioneDocumenti>();
            var lista = Elementi(gestione).OfType<CollectionView>().Single();
            // Waits until the list has rendered rows before reading them.
            var righe = await Attendi(() => Testi(lista).ToList(), t => t.Count > 0);
            // Only this customer's two orders show, newest first. Each shows as date (with a
            // leading space), caption, currency sign and total, formatted with the current culture
            // like the interpolated values.
            Assert.Equal(new[] { " 05/03/2026", "Totale:", "€", $"{12.5m:0.00}", " 10/01/2026", "Totale:", "€", $"{32.2m:0.00}" }, righe);
            // ListaVuota false means the empty-state text is not shown.
            Assert.False(((GestioneDocumentiViewModel)gestione.BindingContext).ListaVuota);

            // Tapping the older order's date opens its detail.
            Tocca(gestione, " 10/01/2026");
            var dettaglio = await Pagina<DettaglioDocumento>();
            // Waiting for the second line's product makes sure all lines are bound before reading.
            var testi = await Attendi(() => Testi(dettaglio).ToList(), t => t.Contains("Shampoo"));
            // The detail's first text is the date with a two-digit year.
            Assert.Equal("10/01/26", testi.First());
            // Each line renders as quantity, description, then price, discount percent and amount
            // with their captions, in the order's line order.
            Assert.Equal(new[] { "2", "Cera opaca", "Prezzo", "€", $"{12.5m:0.00}", "Sconto", "%", "0", "Importo", "€", $"{25m:0.00}",
                "1", "Shampoo", "Prezzo", "€", $"{8m:0.00}", "Sconto", "%", "10", "Importo", "€", $"{7.2m:0.00}" },
                Testi(Elementi(dettaglio).OfType<CollectionView>().Single()));
        }

        [Fact]
        public async Task SiEntraInUnaCartellaSiTornaSuESiApreUnFile()
        {
            // No URL: the app talks to Telefono's shared server.
            var main = await ApriNegozio("Barberia Navigli");
            Tocca(main, Garvonia.Helpers.Traduzioni.Get("Documenti"));
            var pagina = await Pagina<MieiDocumenti>();
            var lista = Elementi(pagina).OfType<CollectionView>().Single();
            // Cartella waits for exactly these names in this order and checks the shown path. At
            // the root the two folders precede the file.
            await Cartella(pagina, lista, "/", "Privacy", "Schede", "Benvenuto.pdf");

            Tocca(pagina, "Schede");
            await Cartella(pagina, lista, "/Schede", "2026");
            Tocca(pagina, "2026");
            await Cartella(pagina, lista, "/Schede/2026", "Scheda tecnica colore.pdf");
            // The visible arrow goes up one level, from /Schede/2026 back to /Schede.
            Tocca(FrecciaVisibile(pagina));
            await Cartella(pagina, lista, "/Schede", "2026");
            Tocca(FrecciaVisibile(pagina));
            await Cartella(pagina, lista, "/", "Privacy", "Schede", "Benvenuto.pdf");
            // After going back up to the root, the view model's IsVisibleBackHome must be true.
            Assert.True(((MieiDocumentiViewModel)pagina.BindingContext).IsVisibleBackHome);

            // Opening a file goes through the launcher, which here writes its target to Console
            // after "[Launcher] ". Console output is redirected to capture that line.
            var uscita = new StringWriter();
            var console = Console.Out;
            Console.SetOut(uscita);
            try
            {
                Tocca(pagina, "Benvenuto.pdf");
            }
            finally
            {
                // Restored in finally so a failing tap cannot leave Console writing into the
                // StringWriter for later code.
                Console.SetOut(console);
            }
            // The text after the marker is the file's URL. If nothing was launched, indexing [1]
            // throws and the test fails.
            var url = uscita.ToString().Split("[Launcher] ")[1].Trim();
            // Downloads the file from the server and checks that its content starts with the
            // file's name.
            Assert.StartsWith("Benvenuto.pdf", await new HttpClient().GetStringAsync(url));
        }

        [Fact]
        public async Task SenzaOrdiniSiVedeListaVuotaEIlServerNonTrovaCioCheNonCe()
        {
            // A fresh install has no orders, so the empty-state label must show and the list must
            // stay hidden.
            var main = await ApriNegozio("Barberia Navigli");
            Tocca(main, Garvonia.Helpers.Traduzioni.Get("AttivitaRecente"));
            var gestione = await Pagina<GestioneDocumenti>();
            // Single fails if the empty-state label is missing or appears twice.
            var nessuno = Elementi(gestione).OfType<Label>().Single(l => l.Text == Garvonia.Helpers.Traduzioni.Get("NessunOrdine"));
            // Waits until the label and every container above it are visible.
            await Attendi(() => Visibile(nessuno), v => v);
            Assert.False(Visibile(Elementi(gestione).OfType<CollectionView>().Single()));

            // Direct calls to the shared server, without the app.
            var http = new HttpClient { BaseAddress = new Uri(Telefono.Server) };
            // Each call must answer 404: a missing folder, a file used as a folder, a folder used
            // as a file, a missing file and an unknown document.
            foreach (var chiamata in new[] { "api/clienti/1/cartelle?percorso=Nessuna", "api/clienti/1/cartelle?percorso=Benvenuto.pdf",
                "api/clienti/1/file?percorso=Privacy", "api/clienti/1/file?percorso=Privacy/Nessuno.pdf", "api/documenti/999999" })
                Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync(chiamata)).StatusCode);
        }

        /// <summary>
        /// Builds an order of shop 1 with the given lines. The total is stored as passed, not
        /// computed from the lines.
        /// </summary>
        static Ordine Ordine(int id, int cliente, DateTime data, decimal totale, params RigaOrdine[] righe) =>
            new Ordine { Id = id, IdNegozio = 1, IdCliente = cliente, Data = data, TotaleDocumento = totale, Righe = righe.ToList() };

        /// <summary>
        /// Waits for the exact list of names, then checks that the current path is among the page's
        /// texts.
        /// </summary>
        static async Task Cartella(Page pagina, CollectionView lista, string percorso, params string[] nomi)
        {
            await Attendi(() => Testi(lista).ToList(), t => t.SequenceEqual(nomi));
            Assert.Contains(percorso, Testi(pagina));
        }

        /// <summary>
        /// The page holds several SVG images; the back arrow is the one that is both visible and
        /// tappable. Single throws if there are none or more than one.
        /// </summary>
        static View FrecciaVisibile(Page pagina) =>
            Elementi(pagina).OfType<SvgCachedImage>().Single(i => i.IsVisible && i.GestureRecognizers.Count > 0);

        /// <summary>
        /// True only if every VisualElement yielded by Antenati(e) is visible.
        /// </summary>
        static bool Visibile(Element e) => Antenati(e).OfType<VisualElement>().All(v => v.IsVisible);
    }
}
