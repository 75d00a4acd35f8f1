using System;
using Garvonia.Services;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>The shop's board; reading it turns off the board's dot on the tab bar.</summary>
    public class BachecaViewModel : ViewModelBase
    {
        HtmlWebViewSource _testoHtmlWebViewSource;

        public BachecaViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
        }

        public HtmlWebViewSource TestoHtmlWebViewSource
        {
            get => _testoHtmlWebViewSource;
            set => SetProperty(ref _testoHtmlWebViewSource, value);
        }

        /// <summary>The preference that keeps when the customer last read this shop's board.</summary>
        public static string ChiaveLettura => $"BachecaLetta{Settings.IdNegozio}";

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (!await Esegui(async () => TestoHtmlWebViewSource = new HtmlWebViewSource { Html = (await Api.GetNegozio(Settings.IdNegozio)).BachecaHtml }))
                return;
            Preferences.Set(ChiaveLettura, DateTime.UtcNow);
            MessagingCenter.Send(this, "BachecaLetta");
        }
    }
}
