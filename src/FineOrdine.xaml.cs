/*
 * Code-behind for a Xamarin.Forms page that hands the back button to its bound
 * FineOrdineViewModel's DoClose.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FineOrdine : ContentPage
    {
        public FineOrdine()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as FineOrdineViewModel).DoClose();
            // Returning true marks the press as handled, so the platform does not pop the page
            // itself.
            return true;
        }
    }
}
