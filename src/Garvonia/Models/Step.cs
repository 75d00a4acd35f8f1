using System.Collections.Generic;
using System.Linq;
using Garvonia.Helpers;
using Xamarin.Forms;

namespace Garvonia.Models
{
    /// <summary>One step of the booking, in the bar over the page; the current one stands out.</summary>
    public class Step
    {
        public string Descrizione { get; set; }
        public double Opacity { get; set; }
        public Color Colore { get; set; }

        /// <summary>The steps of a single booking (Servizi, Data, Ora) or a recurring one (Servizi, Giorno, Ora, Conferma).</summary>
        public static List<Step> Passi(bool periodica, int corrente)
        {
            var chiavi = periodica ? new[] { "Servizi", "Giorno", "Ora", "Conferma" } : new[] { "Servizi", "Data", "Ora" };
            return chiavi.Select((chiave, i) => new Step
            {
                Descrizione = Traduzioni.Get(chiave),
                Opacity = i == corrente ? 1 : 0.3,
                Colore = i == corrente ? (Color)Application.Current.Resources["Giallo"] : Color.White
            }).ToList();
        }
    }
}
