using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class Condizioni : ContentPage
    {
        public Condizioni()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning true cancels the default pop; the view model closes the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            (BindingContext as CondizioniViewModel).GoBack();
            return true;
        }
    }
}
