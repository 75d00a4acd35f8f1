// Stand-in for the shops' back end: the shop's chat page (its questions and answers) and the customers' feedback.
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Garvonia.Server
{
    public static class Social
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapGet("/chatbot/{id:int}", (int id) => store.Negozio(id) is Negozio n
                ? Results.Content($"<html><head><meta charset=\"utf-8\"></head><body><h1>{WebUtility.HtmlEncode(n.Nome)}</h1>"
                    + string.Concat(n.ChatBot.Select(f => $"<h3>{WebUtility.HtmlEncode(f.Domanda)}</h3><p>{WebUtility.HtmlEncode(f.Risposta)}</p>"))
                    + "</body></html>", "text/html; charset=utf-8")
                : Results.NotFound());
            app.MapPost("/api/feedback", (Feedback feedback) =>
            {
                if (string.IsNullOrWhiteSpace(feedback.Testo))
                    return Results.Text("Scrivi il testo del messaggio.", statusCode: 400);
                lock (store.Feedback)
                    store.Feedback.Add(feedback);
                return Results.Ok();
            });
        }
    }
}
