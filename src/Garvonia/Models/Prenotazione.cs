using System;
using System.Collections.Generic;

namespace Garvonia.Models
{
    /// <summary>A booking of the customer; Locked when it is less than 24 hours away or past.</summary>
    public class Prenotazione
    {
        public int Id { get; set; }
        public int IdNegozio { get; set; }
        public DateTimeOffset DataOra { get; set; }
        public int NMinuti { get; set; }
        public string Prestazione { get; set; }
        public string Note { get; set; }
        public string Postazione { get; set; }
        public string Immagine { get; set; }
        public bool Locked { get; set; }
    }

    /// <summary>A free start time, with its part of the day (Mattina, Pomeriggio, Sera).</summary>
    public class Disponibilita
    {
        public DateTimeOffset DataOra { get; set; }
        public string Fascia { get; set; }

        public string Descrizione => DataOra.ToString("HH:mm");
    }

    /// <summary>What a recurring booking made, and the dates it skipped because they were busy.</summary>
    public class EsitoPeriodica
    {
        public List<Prenotazione> Prenotazioni { get; set; }
        public List<DateTimeOffset> Saltate { get; set; }
    }
}
