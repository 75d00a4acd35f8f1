/*
 * Code-behind for a page with a Syncfusion calendar that draws blackout dates as stripes and hands
 * hardware back presses to its view model.
 */
using Garvonia.ViewModels;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
namespace Garvonia.Views 
{
    public partial class PopUpSceltaData : ContentPage
    {
        public PopUpSceltaData()
        {
            InitializeComponent();
        }

        void calendar_OnMonthCellLoaded(object sender, MonthCellLoadedEventArgs e)
        {
            calendar.BlackoutDatesViewMode = BlackoutDatesViewMode.Stripes;
        }

        protected override bool OnBackButtonPressed()
        {
           (BindingContext as PopUpSceltaDataViewModel).OnNavigateBackCommandExecuted();
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop the
            // page itself; the view model's command decides the navigation.
            return true;
        }
    }
}
