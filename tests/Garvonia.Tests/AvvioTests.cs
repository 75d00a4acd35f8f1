/*
 * Drives the running app through the Telefono helpers to check start-up and navigation. The first
 * test starts the app and expects a customer id saved in preferences and the shop list grouped by
 * city; it then taps a shop and expects MainPage, with that shop's id stored. The other two tests
 * open a shop's MainPage and check that a tapped tile, or an entry of the tab bar, works again
 * once the user comes back from the page it opened. Each return goes through that page view
 * model's BackCommand. Labels are looked up by key in Garvonia.Helpers.Traduzioni rather than
 * written out.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DLToolkit.Forms.Controls;
using Garvonia.ViewModels;
using Garvonia.Views;
using Garvonia.Views.Capital;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    public class AvvioTests
    {
        [Fact]
        public async Task LAvvioMostraINegoziPerCittaEUnTapApreIlNegozio()
        {
            var capital = (Capital)await Avvia();
            Assert.NotEqual(0, Preferences.Get("IdCliente", 0));
            var lista = Elementi(capital).OfType<FlowListView>().Single();
            var testi = await Attendi(() => Testi(lista).ToList(), t => t.Contains("Via Po 18"));
            // Each city heading is followed by the name and address of each of its shops, Milano's
            // two before Torino's. Waiting for "Via Po 18", the last entry, makes sure the whole
            // list has loaded before it is compared.
            Assert.Equal(new[] { "Milano", "Barberia Navigli", "Alzaia Naviglio Grande 12", "Forbici d'Oro", "Corso Buenos Aires 40", "Torino", "Barbiere del Po", "Via Po 18" }, testi);

            Tocca(lista, "Barbiere del Po");
            var main = await Pagina<MainPage>();
            // The tap must save the chosen shop's id, which is 3 for Barbiere del Po.
            Assert.Equal(3, Preferences.Get("IdNegozio", 0));
            await Attendi(() => Testi(main).ToList(), t => t.Contains("Barbiere del Po"));
        }

        [Fact]
        public async Task UnaTileToccataTornaAttivaQuandoLaPaginaRiappare()
        {
            var main = await ApriNegozio("Barberia Navigli");
            var tile = main.FindByName<View>("ImageCommand4IsEnabled");
            Tocca(tile);
            // Right after the tap the tile is disabled and the social popup is showing. The test
            // then leaves for About and returns, to check that the page reappearing enables the
            // tile again.
            Assert.False(tile.IsEnabled);
            Assert.True(((MainPageViewModel)main.BindingContext).IsVisiblePopupSocial);

            Tocca(main, Traduzioni("InfoApp"));
            var about = await Pagina<About>();
            ((AboutViewModel)about.BindingContext).BackCommand.Execute();
            await Pagina<MainPage>();
            Assert.True(tile.IsEnabled);
        }

        [Fact]
        public async Task UnTabDellaBarraRiapreLaSuaPaginaDopoIlRitorno()
        {
            var main = await ApriNegozio("Barberia Navigli");
            // There are two rounds because the second tap proves the tab still opens its page
            // after the first return.
            for (var volta = 0; volta < 2; volta++)
            {
                Tocca(main, Traduzioni("Documenti"));
                var documenti = await Pagina<MieiDocumenti>();
                ((MieiDocumentiViewModel)documenti.BindingContext).BackCommand.Execute();
                await Pagina<MainPage>();
            }
        }

        static string Traduzioni(string chiave) => Garvonia.Helpers.Traduzioni.Get(chiave);
    }
}
