/*
 * Page that hands the hardware back button to its view model's GoBack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class ListinoPrestazioni : ContentPage
    {
        public ListinoPrestazioni()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as ViewModels.ListinoPrestazioniViewModel).GoBack();
            // Returning true marks the press handled, so default back navigation is skipped.
            return true;
        }
    }
}
