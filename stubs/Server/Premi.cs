// Stand-in for the shops' back end: points and prizes. A customer earns at a shop 1 point per
// whole euro of the orders made there and 10 per past booking there; a prize is won once the
// points reach it, and the store keeps which prizes the shop has handed over.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Garvonia.Server
{
    public static class Premi
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/clienti/{id:int}/punti", (int id, int negozio) =>
            {
                if (store.Negozio(negozio) is not Negozio n)
                    return Results.NotFound();
                var punti = Storia(store, id, negozio).LastOrDefault()?.NPunti ?? 0;
                var prossimo = n.Premi.Where(p => p.NPunti > punti).OrderBy(p => p.NPunti).FirstOrDefault();
                return Results.Ok(new { nPunti = punti, nPuntiProssimo = prossimo?.NPunti ?? 0, descrizioneProssimo = prossimo?.Descrizione ?? "" });
            });
            app.MapGet("/api/negozi/{id:int}/premi", (int id) => store.Negozio(id) is Negozio n ? Results.Ok(n.Premi) : Results.NotFound());
            app.MapGet("/api/clienti/{id:int}/premi", (int id, int negozio) =>
            {
                if (store.Negozio(negozio) is not Negozio n)
                    return Results.NotFound();
                var storia = Storia(store, id, negozio);
                List<Consegna> consegne;
                lock (store.Consegne)
                    consegne = store.Consegne.Where(c => c.IdCliente == id && c.IdNegozio == negozio).ToList();
                return Results.Ok(n.Premi
                    .Select(p => (Premio: p, Raggiunto: storia.Find(t => t.NPunti >= p.NPunti)))
                    .Where(v => v.Raggiunto != null)
                    .OrderBy(v => v.Raggiunto.Data)
                    .Select(v => new
                    {
                        data = v.Raggiunto.Data,
                        descrizionePremio = v.Premio.Descrizione,
                        nPunti = v.Premio.NPunti,
                        consegnato = consegne.Any(c => c.Premio == v.Premio.Descrizione)
                    }));
            });
        }

        record Tappa(DateTimeOffset Data, int NPunti);

        /// <summary>The customer's points at the shop after each order and each past booking, oldest first.</summary>
        static List<Tappa> Storia(Store store, int idCliente, int idNegozio)
        {
            var eventi = new List<(DateTimeOffset Data, decimal Euro, int Prenotazioni)>();
            lock (store.Ordini)
                eventi.AddRange(store.Ordini.Where(o => o.IdCliente == idCliente && o.IdNegozio == idNegozio).Select(o => (o.Data, o.TotaleDocumento, 0)));
            lock (store.Prenotazioni)
                eventi.AddRange(store.Prenotazioni.Where(p => p.IdCliente == idCliente && p.IdNegozio == idNegozio && p.DataOra <= DateTimeOffset.Now).Select(p => (p.DataOra, 0m, 1)));
            var storia = new List<Tappa>();
            decimal euro = 0;
            var prenotazioni = 0;
            foreach (var e in eventi.OrderBy(e => e.Data))
            {
                euro += e.Euro;
                prenotazioni += e.Prenotazioni;
                storia.Add(new Tappa(e.Data, (int)Math.Floor(euro) + 10 * prenotazioni));
            }
            return storia;
        }
    }
}
