/*
 * Shows the customer's points at the current shop and the prize that comes next. The three values
 * are fetched again on every navigation to the page and copied into bindable properties.
 */
using Garvonia.Services;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The customer's points at the shop, and how far the next prize is.</summary>
    public class SituazionePremiViewModel : ViewModelBase
    {
        int _nPunti;
        int _nPuntiProssimo;
        string _descrizioneProssimo;

        public SituazionePremiViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
        }

        public int NPunti
        {
            get => _nPunti;
            set => SetProperty(ref _nPunti, value);
        }

        public int NPuntiProssimo
        {
            get => _nPuntiProssimo;
            set => SetProperty(ref _nPuntiProssimo, value);
        }

        public string DescrizioneProssimo
        {
            get => _descrizioneProssimo;
            set => SetProperty(ref _descrizioneProssimo, value);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters) => await Esegui(async () =>
        {
            // The customer id comes before the shop id here, the reverse of the order in
            // PrenotaPeriodica.
            var punti = await Api.GetPunti(Settings.IdCliente, Settings.IdNegozio);
            NPunti = punti.NPunti;
            NPuntiProssimo = punti.NPuntiProssimo;
            DescrizioneProssimo = punti.DescrizioneProssimo;
        });
    }
}
