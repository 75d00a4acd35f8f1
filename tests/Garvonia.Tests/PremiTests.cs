/*
 * Tests points and prizes: the points summary, the prize catalogue, and the dot on the tab bar for
 * a prize won but not yet delivered. All tests share one private server and add orders, bookings
 * and deliveries to its Store for the current install's customer, each under the list's lock.
 * After adding data, the tests reopen tabs or the shop so the pages ask the server again. Punti
 * and MieiPremi open a tab, wait for an expected text, read the page and go back to MainPage, so
 * calls can follow each other on the same MainPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Svg.Forms;
using Garvonia.Server;
using Garvonia.Services;
using Garvonia.ViewModels;
using Garvonia.Views;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    /// <summary>Points and prizes, on a server of their own whose store the tests give orders, bookings and deliveries.</summary>
    public class PremiTests
    {
        /// <summary>
        /// Started once, when the class is first used; every test adds to its same Store.
        /// </summary>
        static readonly WebApplication Privato = ServerPrivato();

        /// <summary>
        /// Resolved from the server's container on each access.
        /// </summary>
        static Store Store => Privato.Services.GetRequiredService<Store>();

        [Fact]
        public async Task IPuntiSeguonoOrdiniEPrenotazioniEIlProssimoPremioAvanza()
        {
            // A fresh install: 0 points, with 30 needed for the first prize.
            var main = await ApriNegozio("Barberia Navigli");
            Assert.Equal(new[] { "Situazione punti", "Punti raggiunti", "0", "Punti per il prossimo premio", "30", "Prossimo premio", "Lavaggio omaggio" },
                await Punti(main, "Lavaggio omaggio", (0, 30)));

            // Orders of shops 1 and 2 and two bookings, one past and one to come.
            Ordine(1, 45.70m, 3);
            Prenotazione(1, -2);
            Prenotazione(1, 2);
            Ordine(2, 100m, 1);
            // Numbers and prize names only: 55 points, 60 for the next prize. The 100 of shop 2
            // alone would exceed 55, so it does not count here.
            Assert.Equal(new[] { "55", "60", "Barba omaggio" }, (await Punti(main, "Barba omaggio", (55, 60))).Where(t => char.IsDigit(t[0]) || t.EndsWith("omaggio")));

            // With this order, shop 1's orders total 45.70 + 49.30 = 95 and the points reach 105.
            // Past the last prize the bar reads 105 of 0.
            Ordine(1, 49.30m, 1);
            Assert.Equal(new[] { "105", "0" }, (await Punti(main, "105", (105, 0))).Where(t => char.IsDigit(t[0]) || t.EndsWith("omaggio")));
        }

        [Fact]
        public async Task IlCatalogoMostraDOroIPremiGiaRaggiungibili()
        {
            var main = await ApriNegozio("Barberia Navigli");
            // After this order, two of the three prizes show as reachable.
            Ordine(1, 64.99m, 1);
            Tocca(main, "Catalogo premi");
            var elenco = await Pagina<ElencoPremi>();
            var lista = Elementi(elenco).OfType<CollectionView>().Single();
            // Three prizes, two texts each.
            await Attendi(() => Testi(lista).Count(), n => n == 6);
            Assert.True(lista.IsVisible);
            Assert.Equal(new[] { "Lavaggio omaggio", "30 punti", "Barba omaggio", "60 punti", "Taglio omaggio", "100 punti" }, Testi(lista));
            // The bars of width 5 are gold for prizes within reach and gray for the one still out
            // of reach.
            var oro = (Color)Application.Current.Resources["Giallo"];
            Assert.Equal(new[] { oro, oro, Color.Gray }, Elementi(lista).OfType<BoxView>().Where(b => b.WidthRequest == 5).Select(b => b.BackgroundColor));
        }

        [Fact]
        public async Task IlPallinoCompareSoloQuandoUnPremioVintoAttendeLaConsegna()
        {
            // Shop 2, on the same server.
            var main = await ApriNegozio("Forbici d'Oro");
            await Pallino(main, false);
            Assert.Equal(new[] { "I miei premi", "Non hai ancora vinto premi" }, (await MieiPremi(main, "Non hai ancora vinto premi")).Testi);

            // This order alone leaves the prize unwon: no dot, even after reopening.
            Ordine(2, 49.99m, 4);
            main = await Riapri(main, "Forbici d'Oro");
            await Pallino(main, false);

            // A past booking for shop 2 wins the prize and lights the dot.
            Prenotazione(2, -2);
            main = await Riapri(main, "Forbici d'Oro");
            await Pallino(main, true);
            // The prize is dated two days ago, the booking's date, in the page's format.
            var vinto = DateTimeOffset.Now.AddDays(-2).ToString("dd/MM/yyyy");
            var (testi, spunte) = await MieiPremi(main, "Rasatura omaggio");
            Assert.Equal(new[] { "I miei premi", vinto, "Rasatura omaggio", "50 punti" }, testi);
            // For the single row: the first image in column 3 is hidden and the second shown.
            Assert.Equal(new[] { false, true }, spunte);

            // Recording the delivery turns the dot off and swaps the two images.
            lock (Store.Consegne)
                Store.Consegne.Add(new Consegna(2, Settings.IdCliente, "Rasatura omaggio"));
            main = await Riapri(main, "Forbici d'Oro");
            await Pallino(main, false);
            Assert.Equal(new[] { true, false }, (await MieiPremi(main, "Rasatura omaggio")).Spunte);
        }

        /// <summary>A fresh install that talks to the private server, with the shop chosen on Capital.</summary>
        static Task<MainPage> ApriNegozio(string negozio) => Telefono.ApriNegozio(negozio, Indirizzo(Privato));

        /// <summary>Back to Capital and into the shop again: a new MainPage with a new tab bar.</summary>
        static Task<MainPage> Riapri(MainPage main, string negozio)
        {
            ((MainPageViewModel)main.BindingContext).BackCommand.Execute();
            // Scegli picks the shop on Capital again and returns the new MainPage.
            return Scegli(negozio);
        }

        /// <summary>
        /// An order with no lines, dated giorniFa days ago; shop, customer and total are what these
        /// tests vary.
        /// </summary>
        static void Ordine(int negozio, decimal totale, int giorniFa)
        {
            lock (Store.Ordini)
                Store.Ordini.Add(new Ordine { IdNegozio = negozio, IdCliente = Settings.IdCliente, Data = DateTimeOffset.Now.AddDays(-giorniFa), Righe = new List<RigaOrdine>(), TotaleDocumento = totale });
        }

        /// <summary>
        /// A 30-minute booking of service 1, traGiorni days from now; negative means in the past.
        /// </summary>
        static void Prenotazione(int negozio, int traGiorni)
        {
            lock (Store.Prenotazioni)
                Store.Prenotazioni.Add(new Prenotazione { IdNegozio = negozio, IdCliente = Settings.IdCliente, DataOra = DateTimeOffset.Now.AddDays(traGiorni), NMinuti = 30, Prestazioni = new List<int> { 1 } });
        }

        /// <summary>The Punti tab: what SituazionePremi shows once it shows atteso, with the progress bar checked; then back.</summary>
        static async Task<List<string>> Punti(MainPage main, string atteso, (double Progress, double Maximum) barra)
        {
            // Opens the points page from the tab bar.
            Tocca(main, "Punti");
            var pagina = await Pagina<SituazionePremi>();
            var testi = await Attendi(() => Testi(pagina).ToList(), t => t.Contains(atteso));
            var progresso = Elementi(pagina).OfType<SfCircularProgressBar>().Single();
            // Progress and maximum are compared together as one tuple.
            Assert.Equal(barra, (progresso.Progress, progresso.Maximum));
            ((SituazionePremiViewModel)pagina.BindingContext).BackCommand.Execute();
            // Waiting for MainPage lets the caller tap its tabs again.
            await Pagina<MainPage>();
            return testi;
        }

        /// <summary>The Premi tab: the texts of MieiPremi and, row by row, whether the tick or the grey one shows; then back.</summary>
        static async Task<(List<string> Testi, List<bool> Spunte)> MieiPremi(MainPage main, string atteso)
        {
            Tocca(main, "Premi");
            var pagina = await Pagina<MieiPremi>();
            var testi = await Attendi(() => Testi(pagina).ToList(), t => t.Contains(atteso));
            // In each row, column 3 of the grid holds the two images; their IsVisible values, in
            // order.
            var spunte = Elementi(pagina).OfType<SvgCachedImage>().Where(i => Grid.GetColumn(i) == 3).Select(i => i.IsVisible).ToList();
            ((MieiPremiViewModel)pagina.BindingContext).BackCommand.Execute();
            await Pagina<MainPage>();
            return (testi, spunte);
        }

        /// <summary>Waits until the tab bar has asked the server and shows the prize dot or not, as expected
        /// (the bar's two loads share IsWaiting, so it may turn false before the prize answer is in).</summary>
        static async Task Pallino(MainPage main, bool acceso)
        {
            // The tab bar's view model, found through its named view.
            var barra = (TabbedNavigationBarViewModel)main.FindByName<View>("BarraNavigazione").BindingContext;
            await Attendi(() => !barra.IsWaiting && barra.ProfiloNotificaActive == acceso, pronto => pronto);
        }
    }
}
