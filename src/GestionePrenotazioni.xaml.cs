/*
 * Page code-behind that keeps the new-reservation control enabled whenever the page is shown,
 * disables it once tapped, and passes hardware back presses to the view model's GoBack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestionePrenotazioni : ContentPage
    {
        public GestionePrenotazioni()
        {
            InitializeComponent();
            NuovaPrenotazioneDaGestionePrenotazioni.IsEnabled = true;
        }
        private void NuovaPrenotazioneDaGestionePrenotazioni_Tapped(object sender, EventArgs e)
        {
            // OnAppearing enables it again when the customer comes back to the page.
            this.NuovaPrenotazioneDaGestionePrenotazioni.IsEnabled = false;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            NuovaPrenotazioneDaGestionePrenotazioni.IsEnabled = true;
        }
        protected override bool OnBackButtonPressed()
        {
            (this.BindingContext as ViewModels.GestionePrenotazioniViewModel).GoBack();
            // Returning true marks the back press as handled, so Xamarin.Forms skips its default
            // page pop and navigation is left to the view model.
            return true;
        }
    }
}
