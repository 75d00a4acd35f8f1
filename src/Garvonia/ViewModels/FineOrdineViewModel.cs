/*
 * Shows the outcome of an order from the "EmailSent" navigation flag and, on close, returns to the
 * main page.
 */
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The end of an order: sent with its e-mail ("EmailSent"), or failed; closing goes home.</summary>
    public class FineOrdineViewModel : ViewModelBase
    {
        bool _emailSent;

        public FineOrdineViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            CloseCommand = new DelegateCommand(DoClose);
        }

        public bool EmailSent
        {
            get => _emailSent;
            set => SetProperty(ref _emailSent, value);
        }

        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// The leading slash makes the navigation absolute, so the order pages leave the stack.
        /// </summary>
        public void DoClose() => NavigationService.NavigateAsync("/NavigationPage/MainPage");

        public override void OnNavigatedTo(INavigationParameters parameters) => EmailSent = parameters.GetValue<bool>("EmailSent");
    }
}
