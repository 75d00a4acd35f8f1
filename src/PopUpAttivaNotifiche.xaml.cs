/*
 * Page whose back button picks the view model's no-notifications option instead of navigating
 * back.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class PopUpAttivaNotifiche : ContentPage
    {
        public PopUpAttivaNotifiche()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as PopUpAttivaNotificheViewModel).UsaSenzaNotifiche();
            // Returning true consumes the press, so the default back navigation does not happen.
            return true;
        }
    }
}
