/*
 * Page whose back button is routed to its view model's GoBack rather than default navigation.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views
{
	public partial class MieiPremi: ContentPage
	{
		public MieiPremi()
		{
			InitializeComponent();
		}
        protected override bool OnBackButtonPressed()
        {
            (BindingContext as MieiPremiViewModel).GoBack();
            // Returning true marks the press as handled, so Xamarin.Forms skips its own page pop.
            return true;
        }
    }
}
