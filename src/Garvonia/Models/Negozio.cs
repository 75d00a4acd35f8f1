/*
 * Defines the shop as the server's JSON describes it: its identity and links, the HTML for its
 * board and terms, the chat address, whether it sells online, its staff, its credits and its
 * weekly hours. The properties are filled by deserialization and read by view models. The lists
 * have no initializer, so they stay null when the JSON leaves them out.
 */
using System;
using System.Collections.Generic;

namespace Garvonia.Models
{
    public class Negozio
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public string NomeApp { get; set; }
        public string Citta { get; set; }
        public string Indirizzo { get; set; }
        public string Immagine { get; set; }
        public string Sito { get; set; }
        public string Facebook { get; set; }
        public string Instagram { get; set; }
        public string BachecaHtml { get; set; }
        public DateTimeOffset BachecaAggiornata { get; set; }
        public string CondizioniHtml { get; set; }
        public string ChatBotUrl { get; set; }
        public bool ConEcommerce { get; set; }
        public List<Persona> Staff { get; set; }
        public List<string> Credits { get; set; }
        public List<Orario> Orari { get; set; }
    }

    public class Persona
    {
        public string Nome { get; set; }
        public string Ruolo { get; set; }
    }

    /// <summary>Opening hours of one weekday.</summary>
    public class Orario
    {
        public DayOfWeek Giorno { get; set; }
        public TimeSpan Apertura { get; set; }
        public TimeSpan Chiusura { get; set; }
    }
}
