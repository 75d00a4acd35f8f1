/*
 * Code-behind for a Xamarin.Forms page that loads its XAML and routes the hardware back button to
 * its view model's GoBack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfiloDestinatario : ContentPage
    {
        public ProfiloDestinatario()
        {
            InitializeComponent();
        }

      protected override bool OnBackButtonPressed()
        {
            (BindingContext as Garvonia.ViewModels.ProfiloDestinatarioViewModel).GoBack();
            // Returning true marks the press as handled, so Xamarin.Forms skips its own default
            // back navigation.
            return true;
        }
    }
}
