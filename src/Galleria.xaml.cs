/*
 * A compiled XAML page that sends the back button to its GalleriaViewModel's GoBack instead of
 * default navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Galleria : ContentPage
    {
        public Galleria()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            (this.BindingContext as ViewModels.GalleriaViewModel).GoBack();
            // Returning true marks the press handled, so the default page pop is skipped.
            return true;
        }
    }
}
