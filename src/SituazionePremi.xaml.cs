/*
 * Page that passes the hardware back button to its bound view model's GoBack instead of using
 * default navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SituazionePremi : ContentPage
    {
        public SituazionePremi()
        {
            InitializeComponent();
        }  

        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is ViewModels.SituazionePremiViewModel vm)
            {
                vm.GoBack();
            }

            // Returning true stops the platform from popping the page, even when no such view
            // model is bound.
            return true;
        }
    }
}
