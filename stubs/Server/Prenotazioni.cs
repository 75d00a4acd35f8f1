// Stand-in for the shops' back end: free times, bookings (single and recurring), the waiting list
// and the hub that tells the phones when a day's free times change.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;

namespace Garvonia.Server
{
    public class DisponibilitaHub : Hub
    {
    }

    public record RichiestaPrenotazione(int IdCliente, DateTimeOffset DataOra, List<int> Prestazioni, string Note);

    public record RichiestaPeriodica(int IdCliente, int FrequenzaSettimane, DayOfWeek Giorno, TimeSpan Ora, List<int> Prestazioni);

    public record RichiestaAttesa(int IdCliente, DateTime Data, List<int> Prestazioni);

    public static class Prenotazioni
    {
        const int Passo = 15;

        public static void Map(WebApplication app, Store store)
        {
            var hub = app.Services.GetRequiredService<IHubContext<DisponibilitaHub>>();
            void Avvisa(int idNegozio, DateTimeOffset dataOra) =>
                hub.Clients.All.SendAsync("DisponibilitaAggiornata", idNegozio, dataOra.ToString("yyyy-MM-dd"));

            app.MapHub<DisponibilitaHub>("/hubs/disponibilita");

            app.MapGet("/api/negozi/{id:int}/disponibilita", (int id, DateTime data, string prestazioni) =>
            {
                if (store.Negozio(id) is not Negozio negozio)
                    return Results.NotFound();
                var minuti = Durata(negozio, prestazioni.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
                lock (store.Prenotazioni)
                    return Results.Ok(Liberi(store, negozio, data.Date, minuti).Select(t => new { dataOra = t, fascia = Fascia(t) }).ToList());
            });

            app.MapPost("/api/negozi/{id:int}/prenotazioni", (int id, RichiestaPrenotazione r) =>
            {
                if (store.Negozio(id) is not Negozio negozio)
                    return Results.NotFound();
                Prenotazione fatta;
                lock (store.Prenotazioni)
                    fatta = Prenota(store, negozio, r.IdCliente, r.DataOra, r.Prestazioni, r.Note);
                if (fatta == null)
                    return Results.Conflict();
                Avvisa(id, fatta.DataOra);
                return Results.Ok(Vista(store, fatta));
            });

            app.MapPost("/api/negozi/{id:int}/prenotazioni-periodiche", (int id, RichiestaPeriodica r) =>
            {
                if (store.Negozio(id) is not Negozio negozio || r.FrequenzaSettimane < 1)
                    return Results.BadRequest();
                var fatte = new List<Prenotazione>();
                var saltate = new List<DateTimeOffset>();
                var primo = PrimoGiorno(DateTime.Today, r.Giorno);
                for (var i = 0; i < 8; i++)
                {
                    DateTimeOffset dataOra = primo.AddDays(7 * r.FrequenzaSettimane * i) + r.Ora;
                    lock (store.Prenotazioni)
                    {
                        var fatta = Prenota(store, negozio, r.IdCliente, dataOra, r.Prestazioni, null);
                        if (fatta == null)
                            saltate.Add(dataOra);
                        else
                            fatte.Add(fatta);
                    }
                }
                foreach (var fatta in fatte)
                    Avvisa(id, fatta.DataOra);
                return Results.Ok(new { prenotazioni = fatte.Select(p => Vista(store, p)), saltate });
            });

            app.MapGet("/api/clienti/{id:int}/prenotazioni", (int id) =>
            {
                lock (store.Prenotazioni)
                    return store.Prenotazioni.Where(p => p.IdCliente == id).OrderBy(p => p.DataOra).Select(p => Vista(store, p)).ToList();
            });

            app.MapDelete("/api/prenotazioni/{id:int}", (int id) =>
            {
                Prenotazione prenotazione;
                lock (store.Prenotazioni)
                {
                    prenotazione = store.Prenotazioni.Find(p => p.Id == id);
                    if (prenotazione == null)
                        return Results.NotFound();
                    if (Bloccata(prenotazione))
                        return Results.Conflict();
                    store.Prenotazioni.Remove(prenotazione);
                }
                Avvisa(prenotazione.IdNegozio, prenotazione.DataOra);
                return Results.NoContent();
            });

            app.MapPost("/api/negozi/{id:int}/lista-attesa", (int id, RichiestaAttesa r) =>
            {
                if (store.Negozio(id) == null)
                    return Results.NotFound();
                lock (store.ListaAttesa)
                    store.ListaAttesa.Add(new { idNegozio = id, r.IdCliente, r.Data, r.Prestazioni });
                return Results.NoContent();
            });
        }

        /// <summary>The first date after today that falls on that weekday.</summary>
        static DateTime PrimoGiorno(DateTime oggi, DayOfWeek giorno)
        {
            var data = oggi.AddDays(1);
            while (data.DayOfWeek != giorno)
                data = data.AddDays(1);
            return data;
        }

        static int Durata(Negozio negozio, IEnumerable<int> prestazioni) =>
            prestazioni.Sum(id => negozio.Prestazioni.Find(p => p.Id == id)?.NMinuti ?? 0);

        /// <summary>Start times every 15 minutes from opening where the work ends by closing, in the future, over no booking.</summary>
        static IEnumerable<DateTimeOffset> Liberi(Store store, Negozio negozio, DateTime data, int minuti)
        {
            var orario = negozio.Orari.Find(o => o.Giorno == data.DayOfWeek);
            if (orario == null || minuti <= 0)
                yield break;
            for (var t = orario.Apertura; t + TimeSpan.FromMinutes(minuti) <= orario.Chiusura; t += TimeSpan.FromMinutes(Passo))
                if (Libero(store, negozio, data + t, minuti))
                    yield return data + t;
        }

        static bool Libero(Store store, Negozio negozio, DateTimeOffset inizio, int minuti)
        {
            var fine = inizio.AddMinutes(minuti);
            var orario = negozio.Orari.Find(o => o.Giorno == inizio.DayOfWeek);
            return orario != null && minuti > 0 && inizio > DateTimeOffset.Now
                && inizio.TimeOfDay >= orario.Apertura && fine.TimeOfDay <= orario.Chiusura && fine.Date == inizio.Date
                && !store.Prenotazioni.Any(p => p.IdNegozio == negozio.Id && p.DataOra < fine && inizio < p.DataOra.AddMinutes(p.NMinuti));
        }

        /// <summary>The booking, or null when that time is not free (the caller holds the lock).</summary>
        static Prenotazione Prenota(Store store, Negozio negozio, int idCliente, DateTimeOffset dataOra, List<int> prestazioni, string note)
        {
            var minuti = Durata(negozio, prestazioni);
            if (!Libero(store, negozio, dataOra, minuti))
                return null;
            var prenotazione = new Prenotazione
            {
                Id = store.Prenotazioni.Select(p => p.Id).DefaultIfEmpty().Max() + 1,
                IdNegozio = negozio.Id, IdCliente = idCliente, DataOra = dataOra, NMinuti = minuti, Prestazioni = prestazioni, Note = note
            };
            store.Prenotazioni.Add(prenotazione);
            return prenotazione;
        }

        static string Fascia(DateTimeOffset t) => t.Hour < 13 ? "Mattina" : t.Hour < 18 ? "Pomeriggio" : "Sera";

        static bool Bloccata(Prenotazione p) => p.DataOra - DateTimeOffset.Now < TimeSpan.FromHours(24);

        static object Vista(Store store, Prenotazione p)
        {
            var negozio = store.Negozio(p.IdNegozio);
            var prestazioni = p.Prestazioni.Select(id => negozio.Prestazioni.Find(x => x.Id == id)).Where(x => x != null).ToList();
            return new
            {
                p.Id, p.IdNegozio, p.DataOra, p.NMinuti, p.Note,
                Prestazione = string.Join(" + ", prestazioni.Select(x => x.Descrizione)),
                Immagine = prestazioni.FirstOrDefault()?.Immagine,
                Postazione = negozio.Nome,
                Locked = Bloccata(p)
            };
        }
    }
}
