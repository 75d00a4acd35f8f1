/*
 * Calendar step of a booking. The services chosen earlier arrive as "Prestazioni", and picking a
 * date forwards both the date and the services to the time page. Dates before today are refused
 * with an alert, and the chosen day is passed without its time part.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>The calendar of a single booking: a date from today on opens its free times.</summary>
    public class PopUpSceltaDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts on today, so the calendar opens there.
        /// </summary>
        DateTime? _selectedDate = DateTime.Today;
        List<Prestazione> _prestazioni;

        public PopUpSceltaDataViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            ValueChangedCommand = new DelegateCommand(Scegli);
            NavigateBackCommand = new DelegateCommand(OnNavigateBackCommandExecuted);
        }

        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        public DelegateCommand ValueChangedCommand { get; }

        public DelegateCommand NavigateBackCommand { get; }

        public void OnNavigateBackCommandExecuted() => GoBack();

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("Prestazioni"))
                _prestazioni = parameters.GetValue<List<Prestazione>>("Prestazioni");
        }

        async void Scegli()
        {
            // With no date selected, nothing happens.
            if (SelectedDate is not DateTime data)
                return;
            // Compares whole days only, so today itself is allowed at any hour.
            if (data.Date < DateTime.Today)
            {
                await UserDialogs.Instance.AlertAsync(Traduzioni.Get("DataPassata"), Traduzioni.Get("Prenotazioni"), "OK");
                return;
            }
            await NavigationService.NavigateAsync("PrenotaOra", new NavigationParameters { { "Data", data.Date }, { "Prestazioni", _prestazioni } });
        }
    }
}
