/*
 * Each time the page is navigated to, loads the shop named by Settings.IdNegozio through Esegui
 * and points the bound web view at the shop's ChatBotUrl. HtmlSource changes only after the shop
 * has arrived.
 */
using Garvonia.Services;
using Prism.Navigation;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>The shop's chat: the page its server serves with the shop's questions and answers.</summary>
    public class ChatBotViewModel : ViewModelBase
    {
        UrlWebViewSource _htmlSource;

        public ChatBotViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
        }

        public UrlWebViewSource HtmlSource
        {
            get => _htmlSource;
            set => SetProperty(ref _htmlSource, value);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters) =>
            await Esegui(async () => HtmlSource = new UrlWebViewSource { Url = (await Api.GetNegozio(Settings.IdNegozio)).ChatBotUrl });
    }
}
