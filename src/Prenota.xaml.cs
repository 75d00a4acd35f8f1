/*
 * Page that sends the hardware back button to its bound view model's GoBack instead of default
 * navigation.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class Prenota : ContentPage
    {
        public Prenota()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as PrenotaViewModel).GoBack();
            // Returning true marks the press as handled, so the platform skips its own back
            // navigation.
            return true;
        }
    }
}
