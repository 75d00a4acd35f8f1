using System.Collections.Generic;

namespace Garvonia.Models
{
    /// <summary>A product the shop sells online, with the ids of the products suggested with it.</summary>
    public class Articolo
    {
        public int Id { get; set; }
        public string Descrizione { get; set; }
        public decimal PrezzoVendita { get; set; }
        public decimal PrezzoVenditaInOfferta { get; set; }
        public bool InOfferta { get; set; }
        public string Immagine { get; set; }
        public List<int> Suggeriti { get; set; } = new List<int>();

        /// <summary>What it costs now: the offer price when it is on offer.</summary>
        public decimal Prezzo => InOfferta ? PrezzoVenditaInOfferta : PrezzoVendita;

        /// <summary>The row's spinner while its picture loads: the picture comes with the row, so it is off once shown.</summary>
        public bool IsVisibleActivityIndicator => false;
    }
}
