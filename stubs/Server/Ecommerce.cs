// Stand-in for the shops' back end: the products a shop sells online and the orders for them (the
// order document is stored; the confirmation e-mail goes to the outbox, which is logged).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Garvonia.Server
{
    public static class Ecommerce
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/negozi/{id:int}/articoli", (int id) => store.Negozio(id) is Negozio n ? Results.Ok(n.Articoli) : Results.NotFound());

            app.MapPost("/api/negozi/{id:int}/ordini", (int id, RichiestaOrdine richiesta) =>
            {
                if (!(store.Negozio(id) is Negozio negozio))
                    return Results.NotFound();
                var righe = (richiesta.Righe ?? new List<RigaRichiesta>())
                    .Select(r => (r.Quantita, Articolo: negozio.Articoli.Find(a => a.Id == r.IdArticolo))).ToList();
                if (righe.Count == 0 || righe.Any(r => r.Articolo == null || r.Quantita < 1))
                    return Results.BadRequest();
                var ordine = new Ordine
                {
                    IdNegozio = id,
                    IdCliente = richiesta.IdCliente,
                    Data = DateTimeOffset.Now,
                    Righe = righe.Select(r => Riga(r.Articolo, r.Quantita)).ToList()
                };
                ordine.TotaleDocumento = ordine.Righe.Sum(r => r.Importo);
                lock (store.Ordini)
                {
                    ordine.Id = store.Ordini.Count + 1;
                    store.Ordini.Add(ordine);
                }
                var email = Email(negozio, ordine, richiesta);
                lock (store.Outbox)
                    store.Outbox.Add(email);
                app.Logger.LogInformation("Outbox:\n{Email}", email);
                return Results.Ok(new { ordine.Id, EmailInviata = true });
            });
        }

        /// <summary>The offer price when on offer, with its percent off; the amount is price x quantity.</summary>
        static RigaOrdine Riga(Articolo articolo, int quantita)
        {
            var prezzo = articolo.InOfferta ? articolo.PrezzoVenditaInOfferta : articolo.PrezzoVendita;
            var sconto = articolo.InOfferta ? Math.Round((articolo.PrezzoVendita - prezzo) * 100 / articolo.PrezzoVendita, 2) : 0;
            return new RigaOrdine(articolo.Id, quantita, articolo.Descrizione, prezzo, sconto, prezzo * quantita);
        }

        static string Email(Negozio negozio, Ordine ordine, RichiestaOrdine richiesta)
        {
            var d = richiesta.Destinatario;
            return $"A: cliente {ordine.IdCliente}\nOggetto: {negozio.Nome}, ordine n. {ordine.Id} del {ordine.Data:dd/MM/yyyy}\n"
                + string.Concat(ordine.Righe.Select(r => $"{r.Quantita} x {r.Descrizione} a {r.Prezzo:0.00} € (sconto {r.Sconto}%) = {r.Importo:0.00} €\n"))
                + $"Totale: {ordine.TotaleDocumento:0.00} €\n"
                + $"Destinatario: {(d == null ? "il cliente" : $"{d.Nome}, {d.Indirizzo}, {d.Cap} {d.Comune} ({d.Provincia})")}\n"
                + $"Pagamento: {richiesta.Pagamento}\n";
        }
    }

    public record RichiestaOrdine(int IdCliente, List<RigaRichiesta> Righe, Destinatario Destinatario, string Pagamento);

    public record RigaRichiesta(int IdArticolo, int Quantita);

    /// <summary>Who receives the goods; none when it is the customer.</summary>
    public record Destinatario(string Nome, string Indirizzo, string Comune, string Cap, string Provincia);
}
