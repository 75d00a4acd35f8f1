/*
 * Drives the recurring-booking flow end to end through the app pages. ApriConferma taps from the
 * shop page through the service, the weekday, an optional frequency and the first free time until
 * it reaches the summary page. Each test then confirms and checks the resulting list on
 * GestionePrenotazioni and the last dialog in Messaggi. The page helpers come in through the
 * static imports of Telefono and PrenotazioniTests, so these tests share that phone and server.
 * PrimoGiorno derives the expected first date from today, so the asserted dates move with the
 * clock.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Garvonia.ViewModels;
using Garvonia.Views;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.PrenotazioniTests;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    public class PrenotazioniPeriodicheTests
    {
        [Fact]
        public async Task LaPrenotazionePeriodicaPrenotaLeProssimeOttoSettimaneDallePagine()
        {
            var conferma = await ApriConferma("Giovedì");
            var vm = (PrenotazionePeriodicaConfermaViewModel)conferma.BindingContext;
            var testi = await Attendi(() => Testi(conferma).ToList(), t => t.Contains("Giovedì"));
            // Subset holds the three listed texts (service, the weekly default frequency and the
            // chosen time) as part of everything the summary shows, so it passes however many
            // other texts the page has.
            Assert.Subset(testi.ToHashSet(), new[] { "Taglio", "Ogni settimana", vm.TestoOra }.ToHashSet());
            // The current step of the wizard is the fully opaque one, so Conferma must be at
            // opacity 1.
            Assert.Equal(1.0, vm.ListaStepsDaVisualizzare.Single(s => s.Descrizione == "Conferma").Opacity);

            Tocca(conferma, "Conferma le prenotazioni");
            var mie = (GestionePrenotazioniViewModel)(await Pagina<GestionePrenotazioni>()).BindingContext;
            Assert.Equal("Prenotati 8 appuntamenti.", Messaggi.Last());
            // PrimoGiorno starts from tomorrow, so if today is a Thursday the series begins seven
            // days out. The eight expected dates then step by 7 days from that Thursday, each at
            // the chosen time.
            var primo = PrimoGiorno(DayOfWeek.Thursday) + TimeSpan.Parse(vm.TestoOra);
            await Attendi(() => mie.ListaDaVisualizzare.Select(p => p.DataOra.DateTime).ToList(),
                d => d.SequenceEqual(Enumerable.Range(0, 8).Select(i => primo.AddDays(7 * i))));
        }

        [Fact]
        public async Task UnaDataOccupataVieneSaltataEDetta()
        {
            var conferma = await ApriConferma("Sabato");
            var vm = (PrenotazionePeriodicaConfermaViewModel)conferma.BindingContext;
            // The third Saturday of the series (first Saturday plus 14 days) at the same time is
            // booked beforehand through the API by customer 9999, so the confirmation must skip
            // it.
            var occupata = PrimoGiorno(DayOfWeek.Saturday).AddDays(14) + TimeSpan.Parse(vm.TestoOra);
            (await PrenotazioniTests.Prenota(Sito, 3, 9999, occupata, 21)).EnsureSuccessStatusCode();

            Tocca(conferma, "Conferma le prenotazioni");
            var mie = (GestionePrenotazioniViewModel)(await Pagina<GestionePrenotazioni>()).BindingContext;
            // The dialog counts 7 of the 8 and names the skipped day in dd/MM/yyyy.
            Assert.Equal($"Prenotati 7 appuntamenti. Già occupati, quindi saltati: {occupata:dd/MM/yyyy}.", Messaggi.Last());
            await Attendi(() => mie.ListaDaVisualizzare.Count, n => n == 7);
            Assert.DoesNotContain(occupata, mie.ListaDaVisualizzare.Select(p => p.DataOra.DateTime));
        }

        [Fact]
        public async Task LaFrequenzaSceltaCambiaLeDate()
        {
            var conferma = await ApriConferma("Martedì", "Ogni 4 settimane");
            // The weekday page is still on the navigation stack under the summary, so its view
            // model can be read after the flow has moved on.
            var giorno = (PrenotazionePeriodicaGiornoViewModel)conferma.Navigation.NavigationStack.OfType<PrenotazionePeriodicaGiorno>().Single().BindingContext;
            Assert.Equal(new[] { "Martedì", "Giovedì", "Sabato" }, giorno.ListaGiorniDaVisualizzare.Select(g => g.Descrizione));
            // Only the chosen third frequency is at full opacity; the other two are dimmed to 0.3.
            Assert.Equal(new[] { 0.3, 0.3, 1 }, giorno.ListaFrequenze.Select(f => f.Opacity));
            Assert.Equal("Ogni 4 settimane", ((PrenotazionePeriodicaConfermaViewModel)conferma.BindingContext).TestoFrequenza);

            Tocca(conferma, "Conferma le prenotazioni");
            var mie = (GestionePrenotazioniViewModel)(await Pagina<GestionePrenotazioni>()).BindingContext;
            var date = await Attendi(() => mie.ListaDaVisualizzare.Select(p => p.DataOra.Date).ToList(), d => d.Count == 8);
            Assert.Equal(PrimoGiorno(DayOfWeek.Tuesday), date[0]);
            // Zip pairs each date with the one before it, so every gap in the series must be
            // exactly 28 days.
            Assert.All(date.Skip(1).Zip(date), d => Assert.Equal(28, (d.First - d.Second).Days));
        }

        /// <summary>Through the pages to the summary of a recurring Taglio at Barbiere del Po, on the first free time.</summary>
        static async Task<PrenotazionePeriodicaConferma> ApriConferma(string giorno, string frequenza = null)
        {
            Tocca(await ApriNegozio("Barbiere del Po"), "Prenotazione periodica");
            var prenota = await Pagina<Prenota>();
            await Attendi(() => Testi(prenota).ToList(), t => t.Contains("Taglio"));
            Tocca(prenota, "Taglio");
            Tocca(prenota, "Avanti");
            var giorni = await Pagina<PrenotazionePeriodicaGiorno>();
            await Attendi(() => Testi(giorni).ToList(), t => t.Contains(giorno));
            if (frequenza != null)
                Tocca(giorni, frequenza);
            Tocca(giorni, giorno);
            (await Orari(await Pagina<PrenotazionePeriodicaOra>())).First().SendClicked();
            return await Pagina<PrenotazionePeriodicaConferma>();
        }

        /// <summary>
        /// Returns the first date with that weekday strictly after today, which can be tomorrow;
        /// Prossimo instead starts two days out by default.
        /// </summary>
        static DateTime PrimoGiorno(DayOfWeek giorno)
        {
            var data = DateTime.Today.AddDays(1);
            while (data.DayOfWeek != giorno)
                data = data.AddDays(1);
            return data;
        }
    }
}
