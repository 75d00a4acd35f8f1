using System;
using System.Collections.Generic;
using Garvonia.Helpers;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Garvonia.Models
{
    /// <summary>One option of a row of choices (a sort order, a payment...); the chosen one stands out.</summary>
    public class Ordinamento : BindableBase
    {
        double _opacity = 0.3;
        Color _coloreSfera = Color.Transparent;
        Color _colorePeriodo = Color.White;

        public string descrizione { get; set; }

        public double Opacity
        {
            get => _opacity;
            set => SetProperty(ref _opacity, value);
        }

        public Color ColoreSfera
        {
            get => _coloreSfera;
            set => SetProperty(ref _coloreSfera, value);
        }

        public Color ColorePeriodo
        {
            get => _colorePeriodo;
            set => SetProperty(ref _colorePeriodo, value);
        }

        /// <summary>Highlights the chosen option and dims the others.</summary>
        public static void Scegli<T>(IEnumerable<T> opzioni, T scelta) where T : Ordinamento
        {
            var oro = (Color)Application.Current.Resources["Giallo"];
            foreach (var opzione in opzioni)
            {
                var scelto = ReferenceEquals(opzione, scelta);
                opzione.Opacity = scelto ? 1 : 0.3;
                opzione.ColoreSfera = scelto ? oro : Color.Transparent;
                opzione.ColorePeriodo = scelto ? oro : Color.White;
            }
        }
    }

    /// <summary>A way to sort the shop's services, and the key it sorts by.</summary>
    public class OrdinamentoPrestazioni : Ordinamento
    {
        public Func<Prestazione, object> Chiave { get; set; }

        /// <summary>By name, by price, by duration.</summary>
        public static List<OrdinamentoPrestazioni> Opzioni() => new List<OrdinamentoPrestazioni>
        {
            new OrdinamentoPrestazioni { descrizione = Traduzioni.Get("Nome"), Chiave = p => p.Descrizione },
            new OrdinamentoPrestazioni { descrizione = Traduzioni.Get("Prezzo"), Chiave = p => p.Prezzo },
            new OrdinamentoPrestazioni { descrizione = Traduzioni.Get("Durata"), Chiave = p => p.NMinuti }
        };
    }
}
