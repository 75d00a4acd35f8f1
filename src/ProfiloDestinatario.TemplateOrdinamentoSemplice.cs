/*
 * Builds a data template that lays out each bound item as a vertical stack: a BoxView indicator
 * above a Frame holding a Label. Opacity, background colour and text all come from bindings, so
 * the template holds no state of its own.
 */
using Garvonia.Models;
using Xamarin.Forms;

namespace Garvonia.Views
{
	public partial class ProfiloDestinatario : ContentPage
	{
		#region Fields

		#endregion Fields

		#region Properties

		#endregion Properties

		#region Methods

		private static DataTemplate CreaTemplateOrdinamentoSemplice()
		{
			// The lambda runs once for each displayed item, so each row gets its own views.
			return new DataTemplate(() =>
			{
				BoxView indicatore = new BoxView();
				indicatore.SetBinding(VisualElement.OpacityProperty, nameof(Ordinamento.Opacity));

				Frame sfondo = new Frame();
				sfondo.SetBinding(VisualElement.BackgroundColorProperty, nameof(Ordinamento.ColorePeriodo));

				Label etichetta = new Label();
				etichetta.SetBinding(Label.TextProperty, nameof(Ordinamento.descrizione));
				// The indicator and the label share the same Opacity binding, so they fade
				// together.
				etichetta.SetBinding(VisualElement.OpacityProperty, nameof(Ordinamento.Opacity));
				sfondo.Content = etichetta;

				StackLayout riga = new StackLayout();
				riga.Children.Add(indicatore);
				riga.Children.Add(sfondo);
				return riga;
			});
		}

		#endregion Methods
	}
}
