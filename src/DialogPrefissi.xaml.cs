/*
 * Grid-based view whose content comes from its paired XAML markup.
 */
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class DialogPrefissi : Grid
    {
        public DialogPrefissi()
        {
            // Loads and builds the elements declared in that XAML.
            InitializeComponent();
        }
    }
}
