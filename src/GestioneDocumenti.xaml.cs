/*
 * Page that hands the hardware back button to its bound view model's GoBack.
 */
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

using Garvonia.ViewModels;

namespace Garvonia.Views

{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class GestioneDocumenti : ContentPage

    {

        public GestioneDocumenti()

        {

            InitializeComponent();

        }

        protected override bool OnBackButtonPressed()

        {

            (BindingContext as GestioneDocumentiViewModel).GoBack();

            // True marks the press handled, so the platform skips its own back navigation.
            return true;

        }

    }

}
