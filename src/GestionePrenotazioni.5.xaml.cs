using Garvonia.Models;
using Garvonia.ViewModels;
using Prism.Navigation;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.SegmentedControl;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestionePrenotazioni : ContentPage
    {
        /// <summary>
        /// Not initialized here, so it holds the type's default value until something assigns it.
        /// </summary>
        ListActionMode ViewMode;
    }
}
