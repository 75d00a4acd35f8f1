/*
 * Holds one country's dialling prefix, and FlagImg builds the path of its embedded SVG flag from
 * Bandiera.
 */
namespace Garvonia.Models
{
    public class Prefisso
    {
        public string Nazione { get; set; }
        public string Valore { get; set; }
        public string Bandiera { get; set; }

        public string FlagImg => $"resource://Garvonia.Resources.Bandiere.{Bandiera}.svg";
    }
}
