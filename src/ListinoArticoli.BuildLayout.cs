/*
 * Builds the product-list page's view tree in code and sets it as the page's Content. Each control
 * takes its values and commands from bindings to ListinoArticoliViewModel members, which resolve
 * only once the page's BindingContext holds an object with those members. The layout is a five-row
 * grid: a header with back and cart controls, two search bars sharing one text, a filter row, and
 * a body that overlays the list, an empty-state panel and a busy indicator.
 */
using Garvonia.Converters;
using Garvonia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListinoArticoli : ContentPage {

		/// <summary>
		/// Each call builds a fresh tree and replaces Content, dropping the controls from any
		/// earlier call.
		/// </summary>
		private void BuildLayout() {
			var backButton = new ImageButton();
			backButton.SetBinding(ImageButton.CommandProperty, nameof(ListinoArticoliViewModel.BackCommand));

			var titolo = new Label();
			var backTap = new TapGestureRecognizer();
			// Tapping the title runs the same BackCommand as the back button.
			backTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ListinoArticoliViewModel.BackCommand));
			titolo.GestureRecognizers.Add(backTap);

			var carrello = new Grid();
			// The cart area needs both IsVisibleCarrello here and IsVisibleNRighe on the button
			// and badge to be true before anything inside it shows.
			carrello.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsVisibleCarrello));

			var badgeLabel = new Label();
			badgeLabel.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsVisibleNRighe));
			badgeLabel.SetBinding(Label.TextProperty, nameof(ListinoArticoliViewModel.NRigheCarrello));

			var badgeFrame = new Frame { Content = badgeLabel };
			badgeFrame.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsVisibleNRighe));
			var badgeTap = new TapGestureRecognizer();
			badgeTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ListinoArticoliViewModel.CarrelloCommand));
			badgeFrame.GestureRecognizers.Add(badgeTap);

			var cartButton = new ImageButton();
			cartButton.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsVisibleNRighe));
			cartButton.SetBinding(ImageButton.CommandProperty, nameof(ListinoArticoliViewModel.CarrelloCommand));

			// Children added without a row or column share one cell, so the badge frame, added
			// second, draws over the cart button.
			carrello.Children.Add(cartButton);
			carrello.Children.Add(badgeFrame);

			var header = new StackLayout { Orientation = StackOrientation.Horizontal };
			header.Children.Add(backButton);
			header.Children.Add(titolo);
			header.Children.Add(carrello);

			var searchBarIos = new SearchBar();
			searchBarIos.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsVisibleSearchBarForiOS));
			// Both search bars bind TestoRicerca two-way, so text typed in either one is pushed to
			// the view model and appears in the other.
			searchBarIos.SetBinding(SearchBar.TextProperty, nameof(ListinoArticoliViewModel.TestoRicerca), BindingMode.TwoWay);
			searchBarIos.SetBinding(SearchBar.SearchCommandProperty, nameof(ListinoArticoliViewModel.FiltroCommand));

			var searchBar = new SearchBar();
			// Visibility runs the same flag as the bar above through NotBooleanConverter instead
			// of binding it directly.
			searchBar.SetBinding(IsVisibleProperty, new Binding(nameof(ListinoArticoliViewModel.IsVisibleSearchBarForiOS), converter: new NotBooleanConverter()));
			searchBar.SetBinding(SearchBar.TextProperty, nameof(ListinoArticoliViewModel.TestoRicerca), BindingMode.TwoWay);
			searchBar.SetBinding(SearchBar.SearchCommandProperty, nameof(ListinoArticoliViewModel.FiltroCommand));

			var onSaleButton = new ImageButton();
			onSaleButton.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.OnSaleIsVisible));
			onSaleButton.SetBinding(ImageButton.CommandProperty, nameof(ListinoArticoliViewModel.OnSaleCommand));

			var onSaleLabel = new Label();
			onSaleLabel.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.OnSaleIsVisible));
			var onSaleTap = new TapGestureRecognizer();
			onSaleTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ListinoArticoliViewModel.OnSaleCommand));
			// Tapping the label runs the same OnSaleCommand as the button beside it.
			onSaleLabel.GestureRecognizers.Add(onSaleTap);

			var filtri = new StackLayout { Orientation = StackOrientation.Horizontal };
			filtri.Children.Add(onSaleButton);
			filtri.Children.Add(onSaleLabel);

			var lista = new CollectionView();
			// While IsEmptyList is true the trigger hides the list; when it turns false the setter
			// is undone and IsVisible returns to its default of true.
			var listaVuotaTrigger = new DataTrigger(typeof(CollectionView)) {
				Binding = new Binding(nameof(ListinoArticoliViewModel.IsEmptyList)),
				Value = true
			};
			listaVuotaTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
			lista.Triggers.Add(listaVuotaTrigger);
			lista.SetBinding(ItemsView.ItemsSourceProperty, nameof(ListinoArticoliViewModel.ListaDaVisualizzare));

			var refreshView = new RefreshView { Content = lista };
			// Two-way, so a pull gesture writes true into IsRefreshing and the spinner keeps
			// turning until the view model sets it back to false.
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(ListinoArticoliViewModel.IsRefreshing), BindingMode.TwoWay);
			refreshView.SetBinding(RefreshView.CommandProperty, nameof(ListinoArticoliViewModel.RefreshCommand));

			var vuoto = new StackLayout();
			vuoto.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsEmptyList));
			var riprova = new Button();
			// The retry button runs RefreshCommand, reloading without a pull gesture.
			riprova.SetBinding(Button.CommandProperty, nameof(ListinoArticoliViewModel.RefreshCommand));
			var vuotoImmagine = new Image();
			vuotoImmagine.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsEmptyList));
			var vuotoTesto = new Label();
			vuotoTesto.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsEmptyList));
			vuoto.Children.Add(vuotoImmagine);
			vuoto.Children.Add(vuotoTesto);
			vuoto.Children.Add(riprova);

			var attesa = new ActivityIndicator();
			attesa.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ListinoArticoliViewModel.IsWaiting));
			attesa.SetBinding(IsVisibleProperty, nameof(ListinoArticoliViewModel.IsWaiting));

			// All three children share the single cell; the indicator, added last, draws over the
			// list and the empty panel.
			var corpo = new Grid();
			corpo.Children.Add(refreshView);
			corpo.Children.Add(vuoto);
			corpo.Children.Add(attesa);

			var pagina = new Grid();
			// The four Auto rows size to their content, and a hidden child takes no height. For
			// example, when IsVisibleSearchBarForiOS is true, the bar in row 2 is hidden and that
			// row collapses to zero. The Star row then gives all remaining height to the body.
			pagina.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			pagina.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			pagina.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			pagina.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			pagina.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			pagina.Children.Add(header, 0, 0);
			pagina.Children.Add(searchBarIos, 0, 1);
			pagina.Children.Add(searchBar, 0, 2);
			pagina.Children.Add(filtri, 0, 3);
			pagina.Children.Add(corpo, 0, 4);

			Content = pagina;
		}
	}
}
