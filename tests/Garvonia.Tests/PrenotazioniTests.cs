/*
 * End-to-end tests of single bookings. Some drive the app pages as a user would; others call the
 * server's REST endpoints directly through Liberi and Prenota on one shared HttpClient. Tests that
 * seed or book data which other tests would notice start a ServerPrivato and address it through
 * Indirizzo, while the rest use the shared Sito. Dates come from Prossimo, so they stay a fixed
 * number of days ahead of today, and dialog texts are read back from Messaggi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Garvonia.Models;
using Garvonia.ViewModels;
using Garvonia.Views;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static Garvonia.Tests.Telefono;

namespace Garvonia.Tests
{
    public class PrenotazioniTests
    {
        [Fact]
        public async Task SiPrenotaUnOrarioLiberoDallePagine()
        {
            var prenota = await ApriPrenota("Barberia Navigli");
            await Attendi(() => Testi(prenota).ToList(), t => t.Contains("Barba"));
            var vm = (PrenotaViewModel)prenota.BindingContext;
            Tocca(prenota, "Taglio");
            Tocca(prenota, "Barba");
            // With Taglio and Barba both chosen, the footer adds up the count, the minutes and the
            // price, in Italian number format.
            Assert.Equal("Servizi: 2 · 45 min. · 32,00 €", vm.TestoAvantiDettaglio);
            Tocca(prenota, "Durata");
            // Durata reorders the services by duration, and its button, the third ordering at
            // index 2, becomes fully opaque.
            Assert.Equal(new[] { "Barba", "Taglio", "Colore", "Taglio e barba" }, vm.ListaDaVisualizzare.Select(p => p.Descrizione));
            Assert.Equal(1.0, vm.ListaOrdinamenti[2].Opacity);
            Tocca(prenota, "Barba");
            Tocca(prenota, "Avanti");

            var calendario = await Pagina<PopUpSceltaData>();
            // A past date is refused with a dialog, and the calendar stays on top.
            ScegliData(calendario, DateTime.Today.AddDays(-1));
            Assert.Contains("Scegli una data da oggi in avanti", Messaggi);
            Assert.Same(calendario, PaginaInCima);
            var giorno = Prossimo(DayOfWeek.Wednesday);
            ScegliData(calendario, giorno);

            var ora = await Caricata(await Pagina<PrenotaOra>());
            // The chip text is the time; TimeSpan.Parse turns it back into an offset that is added
            // to the day to match the stored booking.
            var chip = (await Orari(ora)).First();
            var orario = chip.Text;
            chip.SendClicked();

            var mie = await Pagina<GestionePrenotazioni>();
            await Attendi(() => Testi(mie).ToList(), t => t.Contains("Taglio") && t.Contains(orario));
            Assert.Equal(giorno + TimeSpan.Parse(orario), ((GestionePrenotazioniViewModel)mie.BindingContext).ListaDaVisualizzare.Single().DataOra.DateTime);

            ((GestionePrenotazioniViewModel)mie.BindingContext).BackCommand.Execute();
            Assert.Same(ora, await Pagina<PrenotaOra>());
            await Attendi(() => ((PrenotaOraViewModel)ora.BindingContext).ListaDisponibili.Select(d => d.Descrizione).ToList(), t => t.Count > 0 && !t.Contains(orario));
        }

        [Fact]
        public async Task SiCancellaUnaPrenotazioneEIlPiuTornaAttivo()
        {
            var main = await ApriNegozio("Barberia Navigli");
            // Books the last free time of that Thursday straight through the API, for the customer
            // id kept in Preferences, so the app finds it when the bookings page opens.
            var dataOra = (await Liberi(Sito, 1, Prossimo(DayOfWeek.Thursday), 1)).Last();
            (await Prenota(Sito, 1, Preferences.Get("IdCliente", 0), dataOra, 1)).EnsureSuccessStatusCode();
            Tocca(main.FindByName<View>("ImageCommand1IsEnabled"));
            var mie = await Pagina<GestionePrenotazioni>();
            await Attendi(() => Testi(mie).ToList(), t => t.Contains("Taglio"));

            // The plus button that starts a new booking from the list; after going back from
            // Prenota it must be enabled again.
            var piu = mie.FindByName<View>("NuovaPrenotazioneDaGestionePrenotazioni");
            Tocca(piu);
            ((PrenotaViewModel)(await Pagina<Prenota>()).BindingContext).BackCommand.Execute();
            await Pagina<GestionePrenotazioni>();
            Assert.True(piu.IsEnabled);

            // Tapping the booking cancels it: the dialog starts with the cancel question, the list
            // empties, and the time shows as free on the server again.
            Tocca(mie, "Taglio");
            await Attendi(() => ((GestionePrenotazioniViewModel)mie.BindingContext).ListaVuota, v => v);
            Assert.StartsWith("Cancelli la prenotazione di Taglio", Messaggi.Last());
            Assert.Contains(dataOra, await Liberi(Sito, 1, dataOra.Date, 1));
        }

        [Fact]
        public async Task GliOrariRispettanoAperturaDurataEPrenotazioni()
        {
            // A private server, disposed at the end of the test, so these bookings never reach the
            // shared one.
            await using var server = ServerPrivato();
            var sito = Indirizzo(server);
            var sabato = Prossimo(DayOfWeek.Saturday);
            var trenta = await Liberi(sito, 2, sabato, 11);
            // Shop 2, service 11, on a Saturday: 15 start times every 15 minutes from 9:00, which
            // means 9:00 to 12:30.
            Assert.Equal(Enumerable.Range(0, 15).Select(i => (DateTimeOffset)sabato.AddHours(9).AddMinutes(15 * i)), trenta);
            // Adding service 12 lengthens the visit, so the last two starts drop and 13 remain,
            // from 9:00 to 12:00.
            Assert.Equal(13, (await Liberi(sito, 2, sabato, 11, 12)).Count);
            Assert.Empty(await Liberi(sito, 2, Prossimo(DayOfWeek.Sunday), 11));
            // Prossimo is at most eight days ahead, so 14 days earlier is already past, and a past
            // day gives no times.
            Assert.Empty(await Liberi(sito, 2, sabato.AddDays(-14), 11));

            // The 10:00 booking is accepted. A 10:15 booking for 11 and 12 overlaps it, and 12:45
            // is later than any start listed for service 11, so both get 409 Conflict.
            Assert.Equal(HttpStatusCode.OK, (await Prenota(sito, 2, 1, sabato.AddHours(10), 11)).StatusCode);
            Assert.Equal(HttpStatusCode.Conflict, (await Prenota(sito, 2, 2, sabato.AddHours(10.25), 12)).StatusCode);
            Assert.Equal(HttpStatusCode.Conflict, (await Prenota(sito, 2, 2, sabato.AddHours(12.75), 11)).StatusCode);
            var dopo = (await Liberi(sito, 2, sabato, 11, 12)).Select(t => t.TimeOfDay.TotalHours).ToList();
            // After the 10:00 booking, the 11+12 starts from 9:15 to 10:15 would overlap it and
            // are gone. That leaves 13 minus 5, so 8 starts, and 9:00 still fits before the
            // booking.
            Assert.Equal(new[] { 9.0, 10.5, 10.75, 11, 11.25, 11.5, 11.75, 12 }, dopo);
            // Read raw so the Fascia of each time can be checked. Shop 1 on a Tuesday has all
            // three bands, with the first afternoon time at 13 and the first evening time at 18.
            var fasce = await Http.GetFromJsonAsync<List<Disponibilita>>($"{sito}api/negozi/1/disponibilita?data={Prossimo(DayOfWeek.Tuesday):yyyy-MM-dd}&prestazioni=1");
            Assert.Equal(new[] { "Mattina", "Pomeriggio", "Sera" }, fasce.Select(d => d.Fascia).Distinct());
            Assert.Equal(new[] { 13, 18 }, new[] { "Pomeriggio", "Sera" }.Select(f => fasce.First(d => d.Fascia == f).DataOra.Hour));
        }

        [Fact]
        public async Task LaFasciaFiltraGliOrariEUnGiornoPienoOffreLaListaDAttesa()
        {
            var ora = await ApriOra("Barberia Navigli", Prossimo(DayOfWeek.Friday));
            var vm = (PrenotaOraViewModel)ora.BindingContext;
            // The number of chips before any band filter, compared again once the filter is
            // switched off.
            var tutti = (await Orari(ora)).Count;
            Assert.True(vm.IsVisibleFasceGiorno);
            // Mattina keeps only morning times, one chip each, and lights its button; tapping it a
            // second time restores the full list.
            Tocca(ora, "Mattina");
            Assert.All(vm.ListaDisponibili, d => Assert.Equal("Mattina", d.Fascia));
            Assert.Equal(vm.ListaDisponibili.Count, (await Orari(ora)).Count);
            Assert.Equal(1.0, vm.ListaFasceGiorno[0].Opacity);
            Tocca(ora, "Mattina");
            Assert.Equal(tutti, vm.ListaDisponibili.Count);

            // Back to the calendar to pick a Monday. There the list is empty, so only the
            // wait-list link shows, and tapping it ends with the Ti avviseremo dialog.
            vm.BackCommand.Execute();
            ScegliData(await Pagina<PopUpSceltaData>(), Prossimo(DayOfWeek.Monday));
            ora = await Caricata(await Pagina<PrenotaOra>());
            vm = (PrenotaOraViewModel)ora.BindingContext;
            Assert.True(vm.IsVisibleSeSiLibera && vm.IsEmptyList && !vm.IsVisibleList);
            Tocca(ora, "Non trovi l'ora? Avvisami se si libera");
            await Attendi(() => Messaggi.LastOrDefault(), m => m?.StartsWith("Ti avviseremo") == true);
        }

        [Fact]
        public async Task AlloScadereDelTimerGliOrariVannoRiletti()
        {
            var ora = await ApriOra("Barberia Navigli", Prossimo(DayOfWeek.Friday));
            var vm = (PrenotaOraViewModel)ora.BindingContext;
            Assert.True(vm.TimerIsActive);
            // Loading starts a countdown between 55 and 60. Setting it to 2 switches the clock to
            // its near-expiry colours.
            Assert.InRange(vm.Time, 55, 60);
            Assert.False(vm.IsVisibleClockBlack);
            vm.Time = 2;
            Assert.True(vm.IsVisibleClockBlack);
            Assert.Equal(Color.FromHex("#C19556"), vm.ColoreSfondoTimer);
            Assert.Equal(Color.Black, vm.ColoreTestoTimer);
            // When the countdown runs out, the list hides and the timer stops until the reload
            // button is tapped, which shows the times again and restarts the count above 50.
            await Attendi(() => vm.IsVisibleRileggi, v => v);
            Assert.False(vm.IsVisibleList || vm.TimerIsActive);
            Tocca(ora, "Rileggi gli orari disponibili");
            await Attendi(() => vm.IsVisibleList, v => v);
            Assert.False(vm.IsVisibleRileggi);
            Assert.True(vm.Time > 50);
        }

        [Fact]
        public async Task UnOrarioPresoDaAltriDa409EIlMessaggioDelHubRicaricaLaLista()
        {
            var giorno = Prossimo(DayOfWeek.Tuesday, 3);
            var ora = await ApriOra("Barberia Navigli", giorno);
            var vm = (PrenotaOraViewModel)ora.BindingContext;
            // The page must have a live hub connection, shown green, before the test books behind
            // its back.
            await Attendi(() => vm.IsVisibleConnessioneSignalR, v => v);
            Assert.Equal(Color.Green, vm.ConnessioneSignalRColor);

            var primo = vm.ListaDisponibili[0];
            // Lowered to 30 so that a value above 50 can only come from a reload restarting the
            // timer.
            vm.Time = 30;
            (await Prenota(Sito, 1, 9999, primo.DataOra, 1)).EnsureSuccessStatusCode();
            await Attendi(() => vm.Time, t => t > 50); // reloaded, and the timer started again
            Assert.DoesNotContain(primo.DataOra, vm.ListaDisponibili.Select(d => d.DataOra));

            // Reset again so the reload that follows the refused tap can be seen.
            vm.Time = 30;
            vm.ChipsCommand.Execute(primo); // a tap that came before the reload
            // The server refuses the stale time, so the app shows the taken-time dialog, reloads,
            // and stays on PrenotaOra.
            await Attendi(() => Messaggi.LastOrDefault(), m => m?.StartsWith("Quest'ora è appena stata presa") == true);
            await Attendi(() => vm.Time, t => t > 50);
            Assert.Same(ora, PaginaInCima);
        }

        [Fact]
        public async Task UnaPrenotazioneAMenoDi24OreNonSiCancella()
        {
            await using var server = ServerPrivato();
            var sito = Indirizzo(server);
            // The app runs on the private server, so the seeded booking is the only one this
            // customer has.
            var main = await ApriNegozio("Forbici d'Oro", sito);
            var cliente = Preferences.Get("IdCliente", 0);
            // Two hours from now, every day: from Saturday evening to Sunday no shop has a free time within 24 hours.
            var prenotazioni = server.Services.GetRequiredService<Garvonia.Server.Store>().Prenotazioni;
            // The booking is written straight into the server's Store list, under a lock on that
            // list, bypassing the API's own checks.
            lock (prenotazioni)
                prenotazioni.Add(new Garvonia.Server.Prenotazione { Id = 1, IdNegozio = 2, IdCliente = cliente, DataOra = DateTimeOffset.Now.AddHours(2), NMinuti = 30, Prestazioni = new List<int> { 11 } });
            // Two hours ahead is inside the 24-hour limit, so the API refuses the delete with 409.
            Assert.Equal(HttpStatusCode.Conflict, (await Http.DeleteAsync($"{sito}api/prenotazioni/1")).StatusCode);

            Tocca(main.FindByName<View>("ImageCommand1IsEnabled"));
            var mie = await Pagina<GestionePrenotazioni>();
            var vm = (GestionePrenotazioniViewModel)mie.BindingContext;
            await Attendi(() => vm.ListaDaVisualizzare.Count, c => c == 1);
            // The app marks the booking Locked, and selecting it only shows the 24-hour dialog.
            // The server still lists the booking afterwards.
            Assert.True(vm.ListaDaVisualizzare[0].Locked);
            vm.SelectItemCommand.Execute(vm.ListaDaVisualizzare[0]);
            Assert.Equal("Mancano meno di 24 ore: questa prenotazione non si può più cancellare", Messaggi.Last());
            Assert.Single(await Http.GetFromJsonAsync<List<Prenotazione>>($"{sito}api/clienti/{cliente}/prenotazioni"));
        }

        /// <summary>
        /// One client for every API call in these tests; it has no base address, so each call
        /// builds its full URL from the server string.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();

        internal static string Sito => Telefono.Server;

        internal static List<string> Messaggi => Telefono.Dialoghi.Messaggi;

        static async Task<Prenota> ApriPrenota(string negozio)
        {
            Tocca((await ApriNegozio(negozio)).FindByName<View>("ImageNuovaPrenotazioneIsEnabled"));
            return await Pagina<Prenota>();
        }

        /// <summary>PrenotaOra for a Taglio on that date, its times loaded.</summary>
        static async Task<PrenotaOra> ApriOra(string negozio, DateTime data)
        {
            var prenota = await ApriPrenota(negozio);
            await Attendi(() => Testi(prenota).ToList(), t => t.Contains("Taglio"));
            Tocca(prenota, "Taglio");
            Tocca(prenota, "Avanti");
            ScegliData(await Pagina<PopUpSceltaData>(), data);
            return await Caricata(await Pagina<PrenotaOra>());
        }

        /// <summary>The page once its free times are loaded (the timer starts then).</summary>
        static async Task<PrenotaOra> Caricata(PrenotaOra ora)
        {
            // TimerIsActive turning true is the sign that the free times have loaded.
            await Attendi(() => ((PrenotaOraViewModel)ora.BindingContext).TimerIsActive, v => v);
            return ora;
        }

        /// <summary>A tap on a day of the calendar.</summary>
        static void ScegliData(PopUpSceltaData pagina, DateTime data)
        {
            // Sets the date on the page's single SfCalendar and runs its selection command by
            // hand, as a tap would.
            var calendario = Elementi(pagina).OfType<SfCalendar>().Single();
            calendario.SelectedDate = data;
            calendario.SelectionChangedCommand.Execute(null);
        }

        /// <summary>The chips of the free times, once there are some.</summary>
        internal static Task<List<Button>> Orari(Page pagina) => Attendi(() => Elementi(pagina).OfType<Button>().ToList(), b => b.Count > 0);

        /// <summary>The first date with that weekday at least that many days from today.</summary>
        internal static DateTime Prossimo(DayOfWeek giorno, int almeno = 2)
        {
            // Example: on a Monday with almeno 2, the search starts on Wednesday and stops on
            // Thursday, three days out. Asking for Wednesday on a Monday gives Wednesday itself.
            var data = DateTime.Today.AddDays(almeno);
            while (data.DayOfWeek != giorno)
                data = data.AddDays(1);
            return data;
        }

        /// <summary>
        /// Example: negozio 2 with services 11 and 12 requests
        /// disponibilita?data=yyyy-MM-dd&amp;prestazioni=11,12 and keeps only each DataOra.
        /// </summary>
        internal static async Task<List<DateTimeOffset>> Liberi(string server, int negozio, DateTime data, params int[] prestazioni) =>
            (await Http.GetFromJsonAsync<List<Disponibilita>>($"{server}api/negozi/{negozio}/disponibilita?data={data:yyyy-MM-dd}&prestazioni={string.Join(",", prestazioni)}"))
                .Select(d => d.DataOra).ToList();

        /// <summary>
        /// The anonymous object is posted as JSON with the fields idCliente, dataOra and
        /// prestazioni; the caller reads the status code.
        /// </summary>
        internal static Task<HttpResponseMessage> Prenota(string server, int negozio, int cliente, DateTimeOffset dataOra, params int[] prestazioni) =>
            Http.PostAsJsonAsync($"{server}api/negozi/{negozio}/prenotazioni", new { idCliente = cliente, dataOra, prestazioni });
    }
}
