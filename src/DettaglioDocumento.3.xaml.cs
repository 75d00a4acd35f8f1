using Garvonia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DettaglioDocumento : ContentPage
    {
        public DettaglioDocumento()
        {
            // Builds the controls from the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
