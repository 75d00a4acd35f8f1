using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace Garvonia.ViewModels
{
    /// <summary>Asks to turn the notifications on, or to go on without them.</summary>
    public class PopUpAttivaNotificheViewModel : ViewModelBase
    {
        public PopUpAttivaNotificheViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            VaiAImpostazioniCommand = new DelegateCommand(() =>
            {
                AppInfo.ShowSettingsUI();
                GoBack();
            });
            UsaSenzaNotificheCommand = new DelegateCommand(UsaSenzaNotifiche);
        }

        public DelegateCommand VaiAImpostazioniCommand { get; }

        public DelegateCommand UsaSenzaNotificheCommand { get; }

        /// <summary>Remembers the choice, so the popup does not open again.</summary>
        public void UsaSenzaNotifiche()
        {
            Preferences.Set("UsaSenzaNotifiche", true);
            GoBack();
        }
    }
}
