using System;
using Xamarin.Forms;

namespace Garvonia.Models
{
    /// <summary>A prize of the shop's catalogue; Colore is gold when the customer's points already reach it.</summary>
    public class Premio
    {
        public string Descrizione { get; set; }
        public int NPunti { get; set; }
        public Color Colore { get; set; }
    }

    /// <summary>A prize the customer has won: when, and whether the shop has handed it over.</summary>
    public class PremioCliente
    {
        public DateTimeOffset Data { get; set; }
        public string DescrizionePremio { get; set; }
        public int NPunti { get; set; }
        public bool Consegnato { get; set; }
    }

    /// <summary>The customer's points at a shop, and the cheapest prize still to reach (0 and empty when none is left).</summary>
    public class Punti
    {
        public int NPunti { get; set; }
        public int NPuntiProssimo { get; set; }
        public string DescrizioneProssimo { get; set; }
    }
}
