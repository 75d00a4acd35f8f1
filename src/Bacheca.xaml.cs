/*
 * Routes the page's hardware back button to its view model's GoBack, replacing default navigation.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class Bacheca : ContentPage
    {
        public Bacheca()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (this.BindingContext as BachecaViewModel).GoBack();
            // Returning true marks the press handled, so Xamarin.Forms does not pop the page
            // itself.
            return true;
        }
    }
}
