/*
 * Builds in code the item template for the page's "pagamento merce" options. Each item becomes a
 * three-column grid: a small coloured dot sits above a centred description, between two thin
 * vertical bars. Tapping the grid sends the item to a command on the page's view model. Colours
 * and the font are looked up in the page resources first, then the application's.
 */
using Garvonia.Models;
using Garvonia.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
public partial class ProfiloDestinatario : Xamarin.Forms.ContentPage
{
	/// <summary>
	/// Loads one "pagamento merce" option with the template below.
	/// </summary>
	private sealed class ListaPagamentoMerceTemplate
	{
		internal object[] parentValues;
		internal ProfiloDestinatario root;

		/// <summary>
		/// Needs root to be set first. Each call builds a new DataTemplate and returns fresh
		/// content from it.
		/// </summary>
		internal object LoadDataTemplate () => root.CreaTemplateOrdinamento ().CreateContent ();
	}

	private DataTemplate CreaTemplateOrdinamento ()
	{
		return new DataTemplate (() => {
			var grid = new Grid {
				RowSpacing = 0,
				ColumnSpacing = 0,
				WidthRequest = 120,
				HeightRequest = 0,
				Margin = new Thickness (0, 0, 0, 0),
				ColumnDefinitions = {
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto }
				},
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				}
			};

			var tap = new TapGestureRecognizer ();
			// The command is found on the nearest ancestor whose BindingContext is a
			// ProfiloDestinatarioViewModel, not on the item.
			tap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("SelectPagamentoMerceCommand",
				source: new RelativeBindingSource (RelativeBindingSourceMode.FindAncestorBindingContext, typeof (ProfiloDestinatarioViewModel))));
			// The path "." passes the tapped item itself as the command parameter.
			tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
			grid.GestureRecognizers.Add (tap);

			var sfera = new BoxView {
				WidthRequest = 5,
				HeightRequest = 5,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				CornerRadius = new CornerRadius (2.5)
			};
			// The row is left at 0, so the dot sits above the description in row 1.
			Grid.SetColumn (sfera, 1);
			sfera.SetBinding (VisualElement.BackgroundColorProperty, new Binding ("ColoreSfera"));
			grid.Children.Add (sfera);

			// ColoreStanghetta must resolve to a Color, because a null lookup result makes the
			// cast throw.
			var stanghettaSinistra = new BoxView {
				WidthRequest = 0.3,
				Margin = new Thickness (0, 2, 0, 2),
				Color = (Color)TrovaRisorsa ("ColoreStanghetta")
			};
			// With no column set, this bar stays in column 0 and covers both rows.
			Grid.SetRowSpan (stanghettaSinistra, 2);
			stanghettaSinistra.SetBinding (VisualElement.OpacityProperty, new Binding ("Opacity"));
			grid.Children.Add (stanghettaSinistra);

			var descrizione = new Label {
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontFamily = (string)TrovaRisorsa ("HelveticaNeue")
			};
			Grid.SetRow (descrizione, 1);
			Grid.SetColumn (descrizione, 1);
			descrizione.SetBinding (Label.TextColorProperty, new Binding ("ColorePeriodo"));
			descrizione.SetBinding (Label.TextProperty, new Binding ("descrizione"));
			grid.Children.Add (descrizione);

			var stanghettaDestra = new BoxView {
				WidthRequest = 0.6,
				Margin = new Thickness (0, 2, 0, 2),
				Color = (Color)TrovaRisorsa ("ColoreStanghetta")
			};
			Grid.SetRowSpan (stanghettaDestra, 2);
			Grid.SetColumn (stanghettaDestra, 2);
			stanghettaDestra.SetBinding (VisualElement.OpacityProperty, new Binding ("Opacity"));
			grid.Children.Add (stanghettaDestra);

			return grid;
		});
	}

	private object TrovaRisorsa (string chiave)
	{
		// Page resources win over application resources for the same key. Null means neither has
		// it.
		if (Resources != null && Resources.TryGetValue (chiave, out var valore))
			return valore;
		if (Application.Current != null && Application.Current.Resources.TryGetValue (chiave, out valore))
			return valore;
		return null;
	}
}
}
