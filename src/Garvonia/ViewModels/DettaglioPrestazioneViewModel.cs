using System.Collections.Generic;
using System.Linq;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>One service of the price list, with its photos.</summary>
    public class DettaglioPrestazioneViewModel : ViewModelBase
    {
        Prestazione _prestazione;

        public DettaglioPrestazioneViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
        }

        public string Immagine => _prestazione?.Immagine;
        public string Descrizione => _prestazione?.Descrizione;

        /// <summary>As on the price list: "da X € a Y" for a range, "da X" for a starting price, else the price; the page adds "€".</summary>
        public string Prezzo
        {
            get
            {
                if (_prestazione == null)
                    return null;
                var prezzo = _prestazione.Prezzo.ToString("N2", Traduzioni.Italiano);
                if (_prestazione.IsVisiblePrezzoIntervallo)
                    return $"{Traduzioni.Get("Da")} {prezzo} € {Traduzioni.Get("A")} {_prestazione.PrezzoMax.ToString("N2", Traduzioni.Italiano)}";
                return _prestazione.IsVisiblePrezzoApartireDa ? $"{Traduzioni.Get("Da")} {prezzo}" : prezzo;
            }
        }

        public int NMinuti => _prestazione?.NMinuti ?? 0;
        public string DescrizioneLunga => _prestazione?.DescrizioneLunga;
        public List<PrestazioneFoto> ListaFoto { get; private set; }
        public bool IsVisibleListaFoto => ListaFoto?.Count > 0;

        /// <summary>The service comes from the price list as the parameter "Prestazione".</summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (!parameters.ContainsKey("Prestazione"))
                return;
            _prestazione = parameters.GetValue<Prestazione>("Prestazione");
            ListaFoto = _prestazione.Foto.Select(f => new PrestazioneFoto(f)).ToList();
            RaisePropertyChanged(string.Empty);
        }
    }
}
