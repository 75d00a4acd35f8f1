/*
 * Collects a feedback message and sends it through the API, with a kind chosen by segment index.
 * The selected segment indexes Tipi both for the label's translation key and for the kind sent, so
 * every segment must fall within Tipi's three entries. After a successful send, a thank-you alert
 * shows and the page goes back.
 */
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The customer's feedback to the app's maker: a suggestion, a problem or a question.</summary>
    public class FeedBackViewModel : ViewModelBase
    {
        /// <summary>The kinds, in the order of the page's segments.</summary>
        static readonly string[] Tipi = { "Suggerimento", "Problema", "Domanda" };

        int _selectedSegment;
        string _descrizioneEtichetta;
        string _testo;

        public FeedBackViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            // The key is "Descrizione" followed by the kind; for example, segment 1 reads
            // "DescrizioneProblema".
            SegmentChangedCommand = new DelegateCommand(() => DescrizioneEtichetta = Traduzioni.Get("Descrizione" + Tipi[SelectedSegment]));
            ActionCommand = new DelegateCommand(Invia);
            // Run once here so the label matches the initial segment 0 before any change.
            SegmentChangedCommand.Execute();
        }

        public int SelectedSegment
        {
            get => _selectedSegment;
            set => SetProperty(ref _selectedSegment, value);
        }

        public string DescrizioneEtichetta
        {
            get => _descrizioneEtichetta;
            set => SetProperty(ref _descrizioneEtichetta, value);
        }

        public string Testo
        {
            get => _testo;
            set => SetProperty(ref _testo, value);
        }

        public DelegateCommand SegmentChangedCommand { get; }
        public DelegateCommand ActionCommand { get; }

        async void Invia()
        {
            // When Esegui returns false, the page stays open and the typed text is kept.
            if (!await Esegui(() => Api.InviaFeedback(Settings.IdCliente, Tipi[SelectedSegment], Testo)))
                return;
            await UserDialogs.Instance.AlertAsync(Traduzioni.Get("GrazieFeedback"), Traduzioni.Get("TiAscoltiamo"), "OK");
            GoBack();
        }
    }
}
