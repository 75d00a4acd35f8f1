/*
 * Tests of a shop's social section, which ApriSocial reaches through the fourth image on MainPage
 * and then a named box. The notice-board test ties reading the board to the dots on the navigation
 * bar. The chat test fetches the page the WebView points at. The feedback test uses a private
 * server and checks what its Store recorded for each form type, and that an empty form is refused.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Garvonia.Server;
using Garvonia.ViewModels;
using Garvonia.Views;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    public class SocialTests
    {
        [Fact]
        public async Task LaBachecaMostraIlTestoDelNegozioESpegneIlPallino()
        {
            var main = await ApriNegozio("Barberia Navigli");
            var barraView = main.FindByName<View>("BarraNavigazione");
            var barra = (TabbedNavigationBarViewModel)barraView.BindingContext;
            await Attendi(() => barra.BachecaNotificaActive, attivo => attivo);
            // The notification dots are the visible CachedImages 7 wide in the bar; four are
            // expected while the board has unread news.
            int Pallini() => Elementi(barraView).OfType<CachedImage>().Count(i => i.IsVisible && i.WidthRequest == 7);
            await Attendi(Pallini, n => n == 4);

            var bacheca = await ApriSocial<Bacheca>(main, "BoxViewCmd1");
            var web = Elementi(bacheca).OfType<WebView>().Single();
            // The board text arrives as HTML in an HtmlWebViewSource; the empty-string fallback
            // keeps Contains working while the source is not set yet.
            await Attendi(() => (web.Source as HtmlWebViewSource)?.Html ?? "", html => html.Contains("Dal 20 dicembre siamo aperti anche la domenica mattina."));
            ((BachecaViewModel)bacheca.BindingContext).BackCommand.Execute();
            // Back on MainPage after reading, every dot and the notification flag must be cleared.
            await Pagina<MainPage>();
            await Attendi(Pallini, n => n == 0);
            Assert.False(barra.BachecaNotificaActive);
        }

        [Fact]
        public async Task LaChatElencaLeRisposteDelNegozio()
        {
            var main = await ApriNegozio("Barbiere del Po");
            var chat = await ApriSocial<ChatBot>(main, "BoxViewCmd2");
            var web = Elementi(chat).OfType<WebView>().Single();
            // The chat is a URL source, and its page is fetched directly.
            var url = await Attendi(() => (web.Source as UrlWebViewSource)?.Url, u => u != null);
            // Decoded so that apostrophes and accented letters compare as plain text.
            var pagina = WebUtility.HtmlDecode(await new HttpClient().GetStringAsync(url));
            Assert.Contains("Dove parcheggio?", pagina);
            Assert.Contains("C'è un parcheggio in piazza Vittorio.", pagina);
        }

        [Fact]
        public async Task OgniTipoDiFeedbackArrivaAlServerEQuelloVuotoERifiutato()
        {
            await using var server = ServerPrivato();
            var main = await ApriNegozio("Forbici d'Oro", Indirizzo(server));
            var etichette = new[] { "Dicci come possiamo migliorare l'app", "Descrivi il problema che hai incontrato", "Chiedici quello che vuoi sapere sull'app" };
            for (var tipo = 0; tipo < 3; tipo++)
            {
                var feedback = await ApriSocial<FeedBack>(main, "BoxViewCmd3");
                // The segment index picks the form type, and the prompt shown must match it.
                Elementi(feedback).OfType<SfSegmentedControl>().Single().SelectedIndex = tipo;
                Assert.Contains(etichette[tipo], Testi(feedback));
                feedback.FindByName<Editor>("Testo").Text = "Messaggio " + tipo;
                Elementi(feedback).OfType<Button>().Single().SendClicked();
                await Pagina<MainPage>();
                Assert.Equal("Grazie, abbiamo ricevuto il tuo messaggio", Telefono.Dialoghi.Messaggi.Last());
            }
            var cliente = Garvonia.Services.Settings.IdCliente;
            // Three entries, one per segment in order 0, 1, 2, stored as Suggerimento, Problema
            // and Domanda with the current customer id and the typed text.
            Assert.Equal(new[] { new Feedback(cliente, "Suggerimento", "Messaggio 0"), new Feedback(cliente, "Problema", "Messaggio 1"), new Feedback(cliente, "Domanda", "Messaggio 2") },
                server.Services.GetRequiredService<Store>().Feedback);

            var vuoto = await ApriSocial<FeedBack>(main, "BoxViewCmd3");
            // Text of spaces only is refused with a dialog; the form stays on top and the Store
            // still holds 3 entries.
            vuoto.FindByName<Editor>("Testo").Text = "   ";
            Elementi(vuoto).OfType<Button>().Single().SendClicked();
            await Attendi(() => Telefono.Dialoghi.Messaggi.Last(), m => m == "Scrivi il testo del messaggio.");
            Assert.Same(vuoto, PaginaInCima);
            Assert.Equal(3, server.Services.GetRequiredService<Store>().Feedback.Count);
        }

        /// <summary>
        /// Taps the social image, then the named box, and returns the page of type T once it is
        /// shown.
        /// </summary>
        static async Task<T> ApriSocial<T>(MainPage main, string box) where T : Page
        {
            Tocca(main.FindByName<View>("ImageCommand4IsEnabled"));
            Tocca(main.FindByName<View>(box));
            return await Pagina<T>();
        }
    }
}
