/*
 * Tests the services price list (ListinoPrestazioni), its sorting and refresh, the service detail
 * page and the photo gallery, all on the shared server. A price shows as a fixed amount, a "da"
 * (from) amount or a "da … a" range, depending on the service. Every check reads the labels as
 * rendered. Visibili keeps only labels whose containers are all visible, so hidden alternatives in
 * a template do not enter the expected sequences. Foto turns image sources back into paths
 * relative to the shared server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Garvonia.ViewModels;
using Garvonia.Views;
using Syncfusion.SfCarousel.XForms;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    public class ListinoTests
    {
        [Fact]
        public async Task IlListinoMostraLePrestazioniColPrezzoDelLoroTipo()
        {
            var listino = await ApriListino();
            // Default order is by name. Each row shows name, minutes and description, then the
            // price: a range with both "da" and "a", a from-price with "da" only, a fixed price as
            // the bare amount.
            Assert.Equal(new[]
            {
                "Barba", "15", "Rifinitura della barba con panno caldo.", "da 12,00 €", "a 18,00 €",
                "Colore", "45", "Colorazione su misura, il prezzo dipende dalla lunghezza.", "da 35,00 €",
                "Taglio", "30", "Taglio con forbici e macchinetta, lavaggio incluso.", "20,00 €",
                "Taglio e barba", "45", "Il pacchetto completo.", "28,00 €"
            }, Visibili(Lista(listino)));
        }

        [Fact]
        public async Task OgniOrdinamentoOrdinaIlListinoEUnAggiornamentoLoMantiene()
        {
            var listino = await ApriListino();
            var vm = (ListinoPrestazioniViewModel)listino.BindingContext;
            // By price, ascending on the lowest amount: 12, 20, 28, 35.
            Tocca(listino, "Prezzo");
            Assert.Equal(new[] { "Barba", "Taglio", "Taglio e barba", "Colore" }, Nomi(vm));
            // The chosen option is at full opacity and the others at 0.3; the options are listed
            // as Nome, Prezzo, Durata.
            Assert.Equal(new[] { 0.3, 1, 0.3 }, vm.ListaOrdinamenti.Select(o => o.Opacity));

            var aggiornamento = Elementi(listino).OfType<RefreshView>().Single();
            // Setting IsRefreshing starts a refresh; the wait ends when the view model clears its
            // own flag.
            aggiornamento.IsRefreshing = true;
            await Attendi(() => vm.IsRefreshing, r => !r);
            // The reload keeps the price order.
            Assert.Equal(new[] { "Barba", "Taglio", "Taglio e barba", "Colore" }, Nomi(vm));

            Tocca(listino, "Durata");
            // By duration, ascending minutes: 15, 30, 45, 45.
            Assert.Equal(new[] { "Barba", "Taglio", "Colore", "Taglio e barba" }, Nomi(vm));
            Tocca(listino, "Nome");
            // By name, alphabetical; the opacities follow the new choice.
            Assert.Equal(new[] { "Barba", "Colore", "Taglio", "Taglio e barba" }, Nomi(vm));
            Assert.Equal(new[] { 1, 0.3, 0.3 }, vm.ListaOrdinamenti.Select(o => o.Opacity));
        }

        [Fact]
        public async Task UnTapApreIlDettaglioConLeSueFoto()
        {
            var listino = await ApriListino();
            // Tapping the row's name opens its detail.
            Tocca(Lista(listino), "Taglio");
            var dettaglio = await Pagina<DettaglioPrestazione>();
            // Skip(1) drops the page title. What follows is name, price and currency, minutes and
            // unit, then description.
            await Attendi(() => Visibili(dettaglio).Skip(1), t => t.SequenceEqual(new[] { "Taglio", "20,00", "€", "30", "min.", "Taglio con forbici e macchinetta, lavaggio incluso." }));
            // This service has two photos, served under foto/.
            Assert.Equal(new[] { "foto/taglio1.jpg", "foto/taglio2.jpg" }, Foto(Elementi(dettaglio).OfType<CachedImage>()));

            ((DettaglioPrestazioneViewModel)dettaglio.BindingContext).BackCommand.Execute();
            await Pagina<ListinoPrestazioni>();
            Tocca(Lista(listino), "Colore");
            // Waits until the top page is a detail page showing this service, not the one just
            // closed.
            var senzaFoto = await Attendi(() => PaginaInCima as DettaglioPrestazione, p => p != null && Visibili(p).Contains("Colore"));
            // A service without photos shows no visible carousel.
            Assert.DoesNotContain(Elementi(senzaFoto).OfType<CarouselView>(), c => c.IsVisible);
            // The two texts after the name are the from-price and the currency sign.
            Assert.Equal(new[] { "da 35,00", "€" }, Visibili(senzaFoto).SkipWhile(t => t != "Colore").Skip(1).Take(2));

            ((DettaglioPrestazioneViewModel)senzaFoto.BindingContext).BackCommand.Execute();
            await Pagina<ListinoPrestazioni>();
            Tocca(Lista(listino), "Barba");
            var intervallo = await Attendi(() => PaginaInCima as DettaglioPrestazione, p => p != null && Visibili(p).Contains("Barba"));
            // A range shows as one label joining both ends, with the sign of the upper end in a
            // separate label.
            Assert.Equal(new[] { "da 12,00 € a 18,00", "€" }, Visibili(intervallo).SkipWhile(t => t != "Barba").Skip(1).Take(2));
        }

        [Fact]
        public async Task LaGalleriaHaLeFotoDiTutteLePrestazioni()
        {
            var main = await ApriNegozio("Barberia Navigli");
            // The gallery is reached through two named elements of the main page.
            Tocca(main.FindByName<View>("ImageCommand4IsEnabled"));
            Tocca(main.FindByName<View>("BoxViewCmd4"));
            var galleria = await Pagina<Galleria>();
            var carosello = Elementi(galleria).OfType<SfCarousel>().Single();
            await Attendi(() => carosello.IsVisible, v => v);
            // The carousel's items are not read from the visual tree. Each one is built from
            // ItemTemplate and bound to its item by hand, to read its image source.
            var foto = carosello.ItemsSource.Cast<object>().Select(f =>
            {
                var vista = (View)carosello.ItemTemplate.CreateContent();
                vista.BindingContext = f;
                return (CachedImage)vista;
            });
            // The photos of all services, in the gallery's order.
            Assert.Equal(new[] { "foto/taglio1.jpg", "foto/taglio2.jpg", "foto/barba1.jpg", "foto/completo1.jpg" }, Foto(foto));
        }

        static async Task<ListinoPrestazioni> ApriListino()
        {
            // Opens the shop on the shared server and taps the named entry of the services list.
            Tocca((await ApriNegozio("Barberia Navigli")).FindByName<View>("ImageCommand2IsEnabled"));
            var listino = await Pagina<ListinoPrestazioni>();
            // Waits until rows are visible before the tests read them.
            await Attendi(() => Visibili(Lista(listino)).Count, n => n > 0);
            return listino;
        }

        static CollectionView Lista(Page pagina) => Elementi(pagina).OfType<CollectionView>().Single();

        /// <summary>
        /// Names in the current sort order, read from the view model rather than from the screen.
        /// </summary>
        static List<string> Nomi(ListinoPrestazioniViewModel vm) => vm.ListaDaVisualizzare.Select(p => p.Descrizione).ToList();

        /// <summary>The texts a customer sees: labels whose containers are all visible.</summary>
        static List<string> Visibili(Element root) => Elementi(root).OfType<Label>()
            .Where(l => Antenati(l).OfType<VisualElement>().All(v => v.IsVisible) && !string.IsNullOrEmpty(l.Text))
            .Select(l => l.Text).ToList();

        /// <summary>The photos' addresses on the server.</summary>
        static IEnumerable<string> Foto(IEnumerable<CachedImage> immagini) =>
            immagini.Select(i => i.Source).OfType<UriImageSource>().Select(s => s.Uri.AbsoluteUri.Substring(Telefono.Server.Length));
    }
}
