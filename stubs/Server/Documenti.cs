// Stand-in for the shops' back end: the customer's orders (documents) and the folders of documents.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Garvonia.Server
{
    public static class Documenti
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/api/clienti/{id:int}/documenti", (int id) =>
            {
                lock (store.Ordini)
                    return store.Ordini.Where(o => o.IdCliente == id).OrderByDescending(o => o.Data)
                        .Select(o => new { o.Id, o.Data, o.TotaleDocumento }).ToList();
            });
            app.MapGet("/api/documenti/{id:int}", (int id) =>
            {
                lock (store.Ordini)
                    return store.Ordini.Find(o => o.Id == id) is Ordine o
                        ? Results.Ok(new { o.Data, Righe = o.Righe.Select(r => new { r.Quantita, r.Descrizione, r.Prezzo, r.Sconto, r.Importo }) })
                        : Results.NotFound();
            });
            app.MapGet("/api/clienti/{id:int}/cartelle", (int id, string percorso) =>
                Trova(store, percorso) is Elemento { Cartella: true } cartella
                    ? Results.Ok(cartella.Contenuto.Select(e => new { e.Nome, e.Cartella }))
                    : Results.NotFound());
            app.MapGet("/api/clienti/{id:int}/file", (int id, string percorso) =>
                Trova(store, percorso) is Elemento { Cartella: false } file
                    ? Results.Text($"{file.Nome}\nDocumento del cliente {id}: {percorso}\n", "text/plain")
                    : Results.NotFound());
        }

        /// <summary>The entry at that path ("Schede/2026"); the root folder for an empty path; null if there is none.</summary>
        static Elemento Trova(Store store, string percorso)
        {
            var elemento = new Elemento("", true, store.Documenti);
            foreach (var nome in (percorso ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
                elemento = elemento?.Contenuto?.Find(e => e.Nome == nome);
            return elemento;
        }
    }
}
