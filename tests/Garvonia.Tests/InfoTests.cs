/*
 * Tests the About and terms pages, the notifications popup and the country-prefix dialog through
 * the headless app. The About test also checks that its version row starts over: only Capital is
 * left, the chosen shop is cleared and a new customer id arrives. The popup test clears
 * UsaSenzaNotifiche so that entering a shop shows PopUpAttivaNotifiche once, and checks that
 * declining stores the preference. The prefix tests drive DialogPrefissiViewModel both through the
 * app's dialog service and directly, checking the filter and the value the dialog returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garvonia.Models;
using Garvonia.ViewModels;
using Garvonia.Views;
using Garvonia.Views.Capital;
using Prism.Services.Dialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    public class InfoTests
    {
        [Fact]
        public async Task AboutMostraStaffECreditsEIlLogoutRicominciaDaCapo()
        {
            var main = await ApriNegozio("Barberia Navigli");
            // Kept to check that starting over yields a different customer.
            var cliente = Preferences.Get("IdCliente", 0);
            Tocca(main, "Info app");
            var about = await Pagina<About>();
            // Waits for the staff loaded from the server before checking the role, the credits and
            // the shop's name.
            var testi = await Attendi(() => Testi(about).ToList(), t => t.Contains("Sara Verdi"));
            Assert.Contains("Receptionist", testi);
            Assert.Contains("Foto di Giulia Neri", testi);
            Assert.Contains("Navigli Barber", testi);

            // Tapping the version row starts over.
            Tocca(about, "Versione 1.0.0");
            var capital = await Pagina<Capital>();
            var navigazione = Application.Current.MainPage.Navigation;
            // No modal pages remain, and the navigation stack holds only the new Capital page.
            Assert.Empty(navigazione.ModalStack);
            Assert.Equal(new Page[] { capital }, navigazione.NavigationStack);
            // Get returns 0 here, its default, so no shop is chosen any more.
            Assert.Equal(0, Preferences.Get("IdNegozio", 0));
            // The new customer id arrives asynchronously, so the test waits for a non-zero id
            // before comparing.
            Assert.NotEqual(cliente, await Attendi(() => Preferences.Get("IdCliente", 0), id => id != 0));
        }

        [Fact]
        public async Task CondizioniMostraIlTestoDelNegozio()
        {
            var main = await ApriNegozio("Forbici d'Oro");
            // The terms entry is found by its x:Name rather than by its text.
            Tocca(main.FindByName<View>("Condizioni_"));
            var condizioni = await Pagina<Condizioni>();
            var web = Elementi(condizioni).OfType<WebView>().Single();
            // Until the shop's HTML is loaded, the cast yields null and the wait goes on.
            await Attendi(() => (web.Source as HtmlWebViewSource)?.Html, h => h == "<p>Condizioni d'uso di Forbici d'Oro.</p>");
            ((CondizioniViewModel)condizioni.BindingContext).BackCommand.Execute();
            // Back from Condizioni returns to the shop's MainPage.
            await Pagina<MainPage>();
        }

        [Fact]
        public async Task IlPopupDelleNotificheSiApreFinoAUsaSenzaNotifiche()
        {
            // Avvia gives a fresh install showing Capital.
            await Avvia();
            // Removed after start-up so that choosing a shop asks about notifications.
            Preferences.Remove("UsaSenzaNotifiche");
            var capital = await Pagina<Capital>();
            await Attendi(() => Testi(capital).ToList(), t => t.Contains("Barbiere del Po"));
            Tocca(capital, "Barbiere del Po");
            // Without UsaSenzaNotifiche, choosing a shop shows the popup first.
            var popup = await Pagina<PopUpAttivaNotifiche>();
            Tocca(popup, "Continua senza notifiche");
            var main = await Pagina<MainPage>();
            // Declining stores the preference that later shop entries read.
            Assert.True(Preferences.Get("UsaSenzaNotifiche", false));

            // Back to the shops and into the shop again: a new MainPage, and no popup this time.
            ((MainPageViewModel)main.BindingContext).GoBack();
            // Back on Capital, the same shop is chosen again.
            capital = await Pagina<Capital>();
            await Attendi(() => Testi(capital).ToList(), t => t.Contains("Barbiere del Po"));
            Tocca(capital, "Barbiere del Po");
            var nuova = await Pagina<MainPage>();
            await Attendi(() => Testi(nuova).ToList(), t => t.Contains("Barbiere del Po"));
            // A short pause, so that a popup about to be pushed would already be on top at the
            // check.
            await Task.Delay(200);
            // No popup this time: the new MainPage is still on top.
            Assert.Same(nuova, PaginaInCima);
        }

        [Fact]
        public async Task IlDialogoDeiPrefissiFiltraERestituisceLaScelta()
        {
            await Avvia();
            // Set by the dialog's close callback.
            IDialogResult risultato = null;
            ((App)Application.Current).Container.Resolve<IDialogService>().ShowDialog("DialogPrefissi", null, r => risultato = r);
            // The dialog shows as a page whose content is the DialogPrefissi view; Content reads
            // it.
            var dialogo = await Attendi(() => PaginaInCima.Content(), d => d is DialogPrefissi);
            var vm = (DialogPrefissiViewModel)dialogo.BindingContext;

            var ricerca = Elementi(dialogo).OfType<Garvonia.CustomControls.SearchBarWithoutBorders>().Single();
            // Setting the search bar's text filters at once. The string matches the country name
            // regardless of case.
            ricerca.Text = "ita";
            Assert.Equal(new[] { "Italia" }, vm.ListaPrefissi.Select(p => p.Nazione));
            // With one row left the list's height is 60.
            Assert.Equal(60, vm.HeightCollectionView);

            // Tapping the prefix closes the dialog and passes the choice to the callback.
            Tocca(dialogo, "+39");
            await Attendi(() => risultato, r => r != null);
            Assert.Equal("+39", risultato.Parameters.GetValue<Prefisso>("Prefisso").Valore);
            // After closing, Capital is on top again.
            Assert.IsType<Capital>(PaginaInCima);
        }

        [Fact]
        public void IlFiltroVuotoMostraTuttoENessunaCorrispondenzaNiente()
        {
            // Built with null arguments; filtering works without them in this test.
            var vm = new DialogPrefissiViewModel(null, null);
            var tutti = vm.ListaPrefissi.Count;
            // The unfiltered list holds at least 27 prefixes.
            Assert.True(tutti >= 27);
            // Text starting with + matches the prefix values: every remaining one starts with +4.
            vm.TestoRicerca = "+4";
            vm.FiltroCommand.Execute();
            Assert.All(vm.ListaPrefissi, p => Assert.StartsWith("+4", p.Valore));
            // No match empties the list instead of keeping the previous result.
            vm.TestoRicerca = "zzz";
            vm.FiltroCommand.Execute();
            Assert.Empty(vm.ListaPrefissi);
            // An empty filter brings back the whole list.
            vm.TestoRicerca = "";
            vm.FiltroCommand.Execute();
            Assert.Equal(tutti, vm.ListaPrefissi.Count);
        }
    }

    /// <summary>
    /// Reads a page's content for the dialog test; null for pages that are not ContentPage.
    /// </summary>
    static class PaginaExtensions
    {
        public static View Content(this Page page) => (page as ContentPage)?.Content;
    }
}
