using System;

namespace Garvonia.Models
{
    /// <summary>How often a recurring booking comes back.</summary>
    public class Frequenza : Ordinamento
    {
        public int Settimane { get; set; }
    }

    /// <summary>A weekday the shop is open.</summary>
    public class Giorno
    {
        public DayOfWeek Valore { get; set; }
        public string Descrizione { get; set; }
    }
}
