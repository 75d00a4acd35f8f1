/*
 * Xamarin.Forms page code-behind that loads its XAML and hands back-button presses to its view
 * model.
 */
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class PrenotazionePeriodicaGiorno : Xamarin.Forms.ContentPage
	{
		public PrenotazionePeriodicaGiorno ()
		{
			InitializeComponent ();
		}

        protected override bool OnBackButtonPressed()
        {
            (this.BindingContext as ViewModels.PrenotazionePeriodicaGiornoViewModel).GoBack();

            // Returning true stops the default back navigation.
            return true;
        }
    }
}
