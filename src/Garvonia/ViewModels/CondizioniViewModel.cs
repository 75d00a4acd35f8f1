/*
 * Fetches the shop named by Settings.IdNegozio once, when the view model is built, and puts its
 * CondizioniHtml into an HtmlWebViewSource for the page's web view. The constructor does not wait
 * for the fetch, so the source is null until the reply arrives.
 */
using Garvonia.Services;
using Prism.Navigation;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>The shop's terms of use.</summary>
    public class CondizioniViewModel : ViewModelBase
    {
        HtmlWebViewSource _testoHtmlWebViewSource;

        public CondizioniViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            Carica();
        }

        public HtmlWebViewSource TestoHtmlWebViewSource
        {
            get => _testoHtmlWebViewSource;
            set => SetProperty(ref _testoHtmlWebViewSource, value);
        }

        async void Carica() => await Esegui(async () =>
            TestoHtmlWebViewSource = new HtmlWebViewSource { Html = (await Api.GetNegozio(Settings.IdNegozio)).CondizioniHtml });
    }
}
