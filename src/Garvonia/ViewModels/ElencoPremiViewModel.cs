/*
 * Loads the shop's prizes and the customer's point balance, colours each prize by whether the
 * balance reaches it, and only then publishes the list. ListaPremiIsVisible follows the list and
 * stays false until a non-empty list arrives.
 */
using System.Collections.Generic;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Navigation;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>The shop's prize catalogue: gold the prizes the customer's points already reach, grey the others.</summary>
    public class ElencoPremiViewModel : ViewModelBase
    {
        List<Premio> _listaPremi;

        public ElencoPremiViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
        }

        public List<Premio> ListaPremi
        {
            get => _listaPremi;
            set
            {
                SetProperty(ref _listaPremi, value);
                RaisePropertyChanged(nameof(ListaPremiIsVisible));
            }
        }

        public bool ListaPremiIsVisible => ListaPremi?.Count > 0;

        public override async void OnNavigatedTo(INavigationParameters parameters) => await Esegui(async () =>
        {
            var premi = await Api.GetPremi(Settings.IdNegozio);
            var punti = (await Api.GetPunti(Settings.IdCliente, Settings.IdNegozio)).NPunti;
            var oro = (Color)Application.Current.Resources["Giallo"];
            foreach (var premio in premi)
                premio.Colore = premio.NPunti <= punti ? oro : Color.Gray;
            // Assigned after the colouring loop, so the view only ever receives finished items.
            ListaPremi = premi;
        });
    }
}
