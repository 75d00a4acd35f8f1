/*
 * Xamarin.Forms page that hands hardware back-button presses to its view model's GoBack.
 */
using Garvonia.ViewModels;

namespace Garvonia.Views {
    
    
    public partial class PrenotazionePeriodicaOra : Xamarin.Forms.ContentPage {
        
        public PrenotazionePeriodicaOra() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returning true marks the press handled, so Xamarin.Forms skips its default pop.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            (this.BindingContext as PrenotazionePeriodicaOraViewModel).GoBack(); return true;
        }
    }
}
