/*
 * Xamarin.Forms page whose constructor builds its layout from the paired XAML.
 */
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class DettaglioPrestazione : ContentPage
    {
        public DettaglioPrestazione()
        {
            // Must run before any element named in the XAML is used.
            InitializeComponent();
        }
    }
}
