/*
 * Holds a shop's service as the server sends it, plus a selection flag that views bind to.
 * Changing Attivo also notifies ColoreTesto, whose colour is taken from the app resources.
 */
using System.Collections.Generic;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Garvonia.Models
{
    /// <summary>A service of the shop; Attivo when the customer has chosen it.</summary>
    public class Prestazione : BindableBase
    {
        bool _attivo;

        public int Id { get; set; }
        public string Descrizione { get; set; }
        public string DescrizioneLunga { get; set; }
        public decimal Prezzo { get; set; }
        public decimal PrezzoMax { get; set; }
        /// <summary>The price is where it starts: the final one depends on the work.</summary>
        public bool APartireDa { get; set; }
        public int NMinuti { get; set; }
        public string Immagine { get; set; }
        public bool Pacchetto { get; set; }
        public List<string> Foto { get; set; } = new List<string>();

        public bool Attivo
        {
            get => _attivo;
            set
            {
                SetProperty(ref _attivo, value);
                // ColoreTesto is computed and has no setter, so without this notification the text
                // colour would not refresh when the selection changes.
                RaisePropertyChanged(nameof(ColoreTesto));
            }
        }

        public Color ColoreTesto => Attivo ? (Color)Application.Current.Resources["Giallo"] : (Color)Application.Current.Resources["ColoreTesto"];

        public bool ConFoto => Foto.Count > 0;

        public bool IsVisiblePrezzoApartireDa => APartireDa;

        /// <summary>
        /// With Prezzo 20 and PrezzoMax 30 the range is shown. With PrezzoMax 0 the fixed price is
        /// shown instead.
        /// </summary>
        public bool IsVisiblePrezzoIntervallo => !APartireDa && PrezzoMax > Prezzo;

        public bool IsVisiblePrezzoFisso => !APartireDa && PrezzoMax == 0;
    }
}
