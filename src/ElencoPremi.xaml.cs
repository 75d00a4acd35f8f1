/*
 * Code-behind for a Xamarin.Forms page that sends the hardware back button to its view model's
 * GoBack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ElencoPremi : ContentPage
	{

		public ElencoPremi ()
		{
			InitializeComponent();
		}


		protected override bool OnBackButtonPressed()
		{
			(BindingContext as ViewModels.ElencoPremiViewModel).GoBack();

			// Returning true marks the press as handled, so the platform's default back navigation
			// does not also run.
			return true;
		}


	}
}
