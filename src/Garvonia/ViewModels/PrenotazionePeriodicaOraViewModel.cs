/*
 * Third step of a recurring booking: shows the free times on the first date after today that falls
 * on the chosen weekday. A tapped time leads to the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>A recurring booking: the time, among those free on the next date with the chosen weekday.</summary>
    public class PrenotazionePeriodicaOraViewModel : ViewModelBase
    {
        List<Prestazione> _prestazioni;
        Frequenza _frequenza;
        Giorno _giorno;
        List<Disponibilita> _listaDaVisualizzare = new List<Disponibilita>();

        public PrenotazionePeriodicaOraViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            // Only the slot's time of day is passed on; its date is dropped, and the weekday
            // travels as Giorno.
            ChipsCommand = new DelegateCommand<Disponibilita>(d => NavigationService.NavigateAsync("PrenotazionePeriodicaConferma", new NavigationParameters
            {
                { "Prestazioni", _prestazioni }, { "Frequenza", _frequenza }, { "Giorno", _giorno }, { "Ora", d.DataOra.TimeOfDay }
            }));
        }

        public List<Step> ListaStepsDaVisualizzare { get; } = Step.Passi(true, 2);

        public List<Disponibilita> ListaDaVisualizzare
        {
            get => _listaDaVisualizzare;
            set => SetProperty(ref _listaDaVisualizzare, value);
        }

        public DelegateCommand<Disponibilita> ChipsCommand { get; }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only the day page sends Giorno. Coming back from the summary keeps the stored choice
            // and just reloads the times.
            if (parameters.ContainsKey("Giorno"))
            {
                _prestazioni = parameters.GetValue<List<Prestazione>>("Prestazioni");
                _frequenza = parameters.GetValue<Frequenza>("Frequenza");
                _giorno = parameters.GetValue<Giorno>("Giorno");
            }
            // The search starts tomorrow, so today is never used. If Monday is chosen on a Monday,
            // the date lands seven days ahead, which is the longest the loop can run.
            var data = DateTime.Today.AddDays(1);
            while (data.DayOfWeek != _giorno.Valore)
                data = data.AddDays(1);
            // Availability is requested for that one date and for the chosen service ids.
            await Esegui(async () => ListaDaVisualizzare = await Api.GetDisponibilita(Settings.IdNegozio, data, _prestazioni.Select(p => p.Id)));
        }
    }
}
