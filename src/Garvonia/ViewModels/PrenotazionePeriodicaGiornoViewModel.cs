/*
 * Second step of a recurring booking: the customer picks a frequency, then a weekday. Tapping a
 * day moves on to the time page. The services come from the first page on navigation, the
 * frequency is held in _frequenza, and both are forwarded together with the tapped day.
 */
using System.Collections.Generic;
using System.Linq;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>A recurring booking: how often, and on which of the shop's open weekdays.</summary>
    public class PrenotazionePeriodicaGiornoViewModel : ViewModelBase
    {
        List<Prestazione> _prestazioni;
        Frequenza _frequenza;
        List<Giorno> _listaGiorni = new List<Giorno>();

        public PrenotazionePeriodicaGiornoViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            // Each frequency pairs a translated label with its week count: 1, 2 or 4.
            ListaFrequenze = new[] { ("OgniSettimana", 1), ("Ogni2Settimane", 2), ("Ogni4Settimane", 4) }
                .Select(f => new Frequenza { descrizione = Traduzioni.Get(f.Item1), Settimane = f.Item2 }).ToList();
            FrequenzaCommand = new DelegateCommand<Frequenza>(f =>
            {
                _frequenza = f;
                // Marks the chosen frequency in the list, using the same helper as the sort
                // options on the services page.
                Ordinamento.Scegli(ListaFrequenze, f);
            });
            // Preselects the weekly option, so _frequenza already holds a value if a day is tapped
            // before any frequency is touched.
            FrequenzaCommand.Execute(ListaFrequenze[0]);
            SelectItemCommand = new DelegateCommand<Giorno>(g => NavigationService.NavigateAsync("PrenotazionePeriodicaOra",
                new NavigationParameters { { "Prestazioni", _prestazioni }, { "Frequenza", _frequenza }, { "Giorno", g } }));
        }

        public List<Step> ListaStepsDaVisualizzare { get; } = Step.Passi(true, 1);

        public List<Frequenza> ListaFrequenze { get; }

        public List<Giorno> ListaGiorniDaVisualizzare
        {
            get => _listaGiorni;
            set => SetProperty(ref _listaGiorni, value);
        }

        public DelegateCommand<Frequenza> FrequenzaCommand { get; }

        public DelegateCommand<Giorno> SelectItemCommand { get; }

        /// <summary>The shop's open weekdays, from Monday: "Lunedì", "Martedì"...</summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only the first page sends Prestazioni, so coming back from the time page keeps the
            // loaded days and the chosen frequency.
            if (!parameters.ContainsKey("Prestazioni"))
                return;
            _prestazioni = parameters.GetValue<List<Prestazione>>("Prestazioni");
            // Each opening-hours entry becomes one Giorno. The sort key moves Sunday to the end:
            // Monday (1) gives 0, Saturday (6) gives 5 and Sunday (0) gives 6. The lower-case
            // Italian day names are title-cased for display.
            await Esegui(async () => ListaGiorniDaVisualizzare = (await Api.GetNegozio(Settings.IdNegozio)).Orari
                .OrderBy(o => ((int)o.Giorno + 6) % 7)
                .Select(o => new Giorno { Valore = o.Giorno, Descrizione = Traduzioni.Italiano.TextInfo.ToTitleCase(Traduzioni.Italiano.DateTimeFormat.GetDayName(o.Giorno)) })
                .ToList());
        }
    }
}
