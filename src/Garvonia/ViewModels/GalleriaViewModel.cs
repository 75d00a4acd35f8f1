/*
 * Gathers the photos of every service the shop offers into one flat list for the gallery.
 */
using System.Collections.Generic;
using System.Linq;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The photos of all the shop's services.</summary>
    public class GalleriaViewModel : ViewModelBase
    {
        List<PrestazioneFoto> _listaFoto;

        public GalleriaViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
        }

        public List<PrestazioneFoto> ListaFoto
        {
            get => _listaFoto;
            set
            {
                SetProperty(ref _listaFoto, value);
                RaisePropertyChanged(nameof(IsVisibleListaFoto));
            }
        }

        public bool IsVisibleListaFoto => ListaFoto?.Count > 0;

        /// <summary>
        /// Wraps each Foto entry of every service in a PrestazioneFoto, keeping service order;
        /// IsVisibleListaFoto turns true only when at least one photo exists.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters) =>
            await Esegui(async () => ListaFoto = (await Api.GetPrestazioni(Settings.IdNegozio))
                .SelectMany(p => p.Foto).Select(f => new PrestazioneFoto(f)).ToList());
    }
}
