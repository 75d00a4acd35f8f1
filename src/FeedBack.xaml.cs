/*
 * Page that hands hardware back-button presses to its FeedBackViewModel's GoBack method.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedBack : ContentPage
    {
        public FeedBack() => InitializeComponent();

        protected override bool OnBackButtonPressed()
        {
            (BindingContext as ViewModels.FeedBackViewModel).GoBack();
            // Returning true stops the platform's default back navigation.
            return true;
        }
    }
}
