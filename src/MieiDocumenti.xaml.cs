/*
 * Backs a Xamarin.Forms page whose constructor only builds its XAML-declared layout.
 */
using Garvonia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class MieiDocumenti : ContentPage
    {
        public MieiDocumenti()
        {
            InitializeComponent();
        }
    }
}
