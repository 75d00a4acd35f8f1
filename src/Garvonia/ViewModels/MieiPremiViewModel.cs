/*
 * Loads the prizes the customer has won at the current shop on every visit.
 * ListaMieiPremiIsVisible stays false until a non-empty list arrives, and turns false again if a
 * later load returns none.
 */
using System.Collections.Generic;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The prizes the customer has won at the shop, each ticked once handed over.</summary>
    public class MieiPremiViewModel : ViewModelBase
    {
        List<PremioCliente> _listaPremiCliente;

        public MieiPremiViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
        }

        public List<PremioCliente> ListaPremiCliente
        {
            get => _listaPremiCliente;
            set
            {
                SetProperty(ref _listaPremiCliente, value);
                RaisePropertyChanged(nameof(ListaMieiPremiIsVisible));
            }
        }

        public bool ListaMieiPremiIsVisible => ListaPremiCliente?.Count > 0;

        public override async void OnNavigatedTo(INavigationParameters parameters) =>
            await Esegui(async () => ListaPremiCliente = await Api.GetPremiCliente(Settings.IdCliente, Settings.IdNegozio));
    }
}
