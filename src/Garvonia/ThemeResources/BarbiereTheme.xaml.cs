/*
 * Code-behind for a XAML-compiled resource dictionary whose resources are defined in its markup.
 */
using Garvonia.CustomControls;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;

namespace Garvonia.ThemeResources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarbiereTheme : ResourceDictionary
    {
        public BarbiereTheme()
        {
            // Generated from the XAML, this call fills the dictionary; without it the theme has no
            // resources.
            InitializeComponent();
        }
    }
}
