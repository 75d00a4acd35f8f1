// Stand-in for the shops' back end: a minimal API over the in-memory store (see README's table).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Garvonia.Server
{
    public static class Program
    {
        public static void Main(string[] args) => Create(args).Run();

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.AddSignalR();
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
            // The store is a service too, so a test can read what the calls left in it.
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            var gate = new object();

            app.MapPost("/api/clienti", () =>
            {
                lock (gate)
                    return Results.Ok(new { id = ++store.UltimoCliente });
            });
            app.MapGet("/api/negozi", () => store.Negozi.Select(n => new { n.Id, n.Nome, n.Citta, n.Indirizzo, n.Immagine }));
            app.MapGet("/api/negozi/{id:int}", (int id, HttpRequest request) => store.Negozio(id) is Negozio n
                ? Results.Ok(new
                {
                    n.Id, n.Nome, n.NomeApp, n.Citta, n.Indirizzo, n.Immagine, n.Sito, n.Facebook, n.Instagram,
                    n.BachecaHtml, n.BachecaAggiornata, n.CondizioniHtml, n.ConEcommerce, n.Staff, n.Credits, n.Orari,
                    ChatBotUrl = $"{request.Scheme}://{request.Host}/chatbot/{n.Id}"
                })
                : Results.NotFound());
            // The photos are kept as file names and given as addresses on this server.
            app.MapGet("/api/negozi/{id:int}/prestazioni", (int id, HttpRequest request) => store.Negozio(id) is Negozio n
                ? Results.Ok(n.Prestazioni.Select(p => p with { Foto = p.Foto.Select(f => $"{request.Scheme}://{request.Host}/foto/{f}").ToList() }))
                : Results.NotFound());
            Premi.Map(app, store);
            Ecommerce.Map(app, store);
            Documenti.Map(app, store);
            Social.Map(app, store);
            Prenotazioni.Map(app, store);
            return app;
        }
    }
}
