using Garvonia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class DettaglioDocumento : ContentPage
    {
    }
}
