using System;
using System.Collections.Generic;

namespace Garvonia.Models
{
    /// <summary>An order of the customer, as the list of documents shows it.</summary>
    public class DocumentoPerElenco
    {
        public int Id { get; set; }
        public DateTimeOffset Data { get; set; }
        public decimal TotaleDocumento { get; set; }
    }

    /// <summary>A document with its lines.</summary>
    public class Documento
    {
        public DateTimeOffset Data { get; set; }
        public List<RigaDocumento> Righe { get; set; } = new List<RigaDocumento>();
    }

    public class RigaDocumento
    {
        public int Quantita { get; set; }
        public string Descrizione { get; set; }
        public decimal Prezzo { get; set; }
        /// <summary>Percent.</summary>
        public decimal Sconto { get; set; }
        public decimal Importo { get; set; }
    }
}
