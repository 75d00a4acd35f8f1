/*
 * Page code-behind that sends hardware back presses to the bound view model's GoBack.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class ListinoArticoli : ContentPage
    {
        public ListinoArticoli()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as ListinoArticoliViewModel).GoBack();
            // True marks the press as handled, which stops the default page pop.
            return true;
        }
    }
}
