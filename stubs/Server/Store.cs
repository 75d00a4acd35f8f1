// Stand-in for the shops' back end: the in-memory store, loaded from data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Garvonia.Server
{
    public class Store
    {
        public List<Negozio> Negozi { get; set; } = new List<Negozio>();
        public List<Elemento> Documenti { get; set; } = new List<Elemento>();

        public int UltimoCliente { get; set; }
        public List<Prenotazione> Prenotazioni { get; } = new List<Prenotazione>();
        public List<Ordine> Ordini { get; } = new List<Ordine>();
        public List<string> Outbox { get; } = new List<string>();
        public List<object> ListaAttesa { get; } = new List<object>();
        public List<Feedback> Feedback { get; } = new List<Feedback>();
        public List<Consegna> Consegne { get; set; } = new List<Consegna>();

        public static Store Load(string path) =>
            JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));

        public Negozio Negozio(int id) => Negozi.Find(n => n.Id == id);
    }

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
        public bool ConEcommerce { get; set; }
        public List<Persona> Staff { get; set; }
        public List<string> Credits { get; set; }
        public List<Orario> Orari { get; set; }
        public List<Prestazione> Prestazioni { get; set; }
        public List<Articolo> Articoli { get; set; }
        public List<Premio> Premi { get; set; }
        public List<Faq> ChatBot { get; set; }
    }

    public record Persona(string Nome, string Ruolo);

    /// <summary>Opening hours of one weekday (0 = Sunday).</summary>
    public record Orario(DayOfWeek Giorno, TimeSpan Apertura, TimeSpan Chiusura);

    public record Prestazione(int Id, string Descrizione, string DescrizioneLunga, decimal Prezzo, decimal PrezzoMax, bool APartireDa, int NMinuti, string Immagine, bool Pacchetto, List<string> Foto);

    public record Articolo(int Id, string Descrizione, decimal PrezzoVendita, decimal PrezzoVenditaInOfferta, bool InOfferta, string Immagine, List<int> Suggeriti);

    public record Premio(string Descrizione, int NPunti);

    /// <summary>A prize (by its description) the shop has handed over to the customer.</summary>
    public record Consegna(int IdNegozio, int IdCliente, string Premio);

    public record Faq(string Domanda, string Risposta);

    public record Feedback(int IdCliente, string Tipo, string Testo);

    /// <summary>An entry of the customer's documents: a folder (with its content) or a file.</summary>
    public record Elemento(string Nome, bool Cartella, List<Elemento> Contenuto);

    public class Prenotazione
    {
        public int Id { get; set; }
        public int IdNegozio { get; set; }
        public int IdCliente { get; set; }
        public DateTimeOffset DataOra { get; set; }
        public int NMinuti { get; set; }
        public List<int> Prestazioni { get; set; }
        public string Note { get; set; }
    }

    public class Ordine
    {
        public int Id { get; set; }
        public int IdNegozio { get; set; }
        public int IdCliente { get; set; }
        public DateTimeOffset Data { get; set; }
        public List<RigaOrdine> Righe { get; set; }
        public decimal TotaleDocumento { get; set; }
    }

    public record RigaOrdine(int IdArticolo, int Quantita, string Descrizione, decimal Prezzo, decimal Sconto, decimal Importo);
}
