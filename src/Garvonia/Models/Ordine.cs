using System.Collections.Generic;

namespace Garvonia.Models
{
    /// <summary>A line of the cart: the product, its price when it was put in, and how many.</summary>
    public class RigaCarrello
    {
        public int IdArticolo { get; set; }
        public string Descrizione { get; set; }
        public string Immagine { get; set; }
        public decimal Prezzo { get; set; }
        public int Quantita { get; set; }

        public decimal Importo => Prezzo * Quantita;
    }

    /// <summary>What is sent to the shop: the cart's lines, who receives them (none: the customer) and how they are paid.</summary>
    public class Ordine
    {
        public int IdCliente { get; set; }
        public List<RigaCarrello> Righe { get; set; }
        public Destinatario Destinatario { get; set; }
        public string Pagamento { get; set; }
    }

    public class Destinatario
    {
        public string Nome { get; set; }
        public string Indirizzo { get; set; }
        public string Comune { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
    }
}
