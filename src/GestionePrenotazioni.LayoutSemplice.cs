/*
 * Builds the bookings page in code as a two-row grid: the back button sits in the top row, and the
 * lower row stacks the bookings list, two empty-list labels, a new-booking image and a spinner in
 * a single cell. Every binding names a GestionePrenotazioniViewModel property through nameof, so
 * each one resolves against the page's BindingContext and a renamed property stops the build.
 */
using Garvonia.ViewModels;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class GestionePrenotazioni : ContentPage
    {
        /// <summary>
        /// Held in a field rather than a local so it can be reached outside this method; it stays
        /// null until InitializeComponentSemplice runs.
        /// </summary>
        private SvgCachedImage NuovaPrenotazioneDaGestionePrenotazioni;

        /// <summary>
        /// A simpler layout, not used (InitializeComponent builds the page). Later Grid children
        /// draw on top, so the button and spinner overlay the list.
        /// </summary>
        private void InitializeComponentSemplice()
        {
            var backButton = new Button
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // This binding has only a path, so the command stays unset until the page gets a
            // BindingContext.
            backButton.SetBinding(Button.CommandProperty, nameof(GestionePrenotazioniViewModel.BackCommand));

            var listaVuotaLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // IsVisibleProperty is the VisualElement static inherited by the page, so this binding
            // targets the label's own visibility.
            listaVuotaLabel.SetBinding(IsVisibleProperty, nameof(GestionePrenotazioniViewModel.ListaVuota));

            var listaPrenotazioni = new ListView
            {
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true
            };
            // The same IsWaiting value also drives the spinner below, so a refresh and the spinner
            // share one flag.
            listaPrenotazioni.SetBinding(ListView.IsRefreshingProperty, nameof(GestionePrenotazioniViewModel.IsWaiting));
            listaPrenotazioni.SetBinding(ListView.RefreshCommandProperty, nameof(GestionePrenotazioniViewModel.RefreshCommand));
            listaPrenotazioni.SetBinding(ListView.ItemsSourceProperty, nameof(GestionePrenotazioniViewModel.ListaDaVisualizzare));

            var listaVuotaHint = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End
            };
            // Bound to the same ListaVuota value as the label above, so the two appear and hide
            // together.
            listaVuotaHint.SetBinding(IsVisibleProperty, nameof(GestionePrenotazioniViewModel.ListaVuota));

            // The End/End options and the 20-unit right and bottom margins pin the 60×60 image
            // near the bottom-right corner of the list cell.
            NuovaPrenotazioneDaGestionePrenotazioni = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 60,
                HeightRequest = 60,
                Margin = new Thickness(0, 0, 20, 20)
            };
            NuovaPrenotazioneDaGestionePrenotazioni.SetBinding(IsVisibleProperty, nameof(GestionePrenotazioniViewModel.IsVisiblePrenota));
            // The image is not a button, so a tap recognizer carries AddCommand instead.
            var nuovaPrenotazioneTap = new TapGestureRecognizer();
            nuovaPrenotazioneTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(GestionePrenotazioniViewModel.AddCommand));
            NuovaPrenotazioneDaGestionePrenotazioni.GestureRecognizers.Add(nuovaPrenotazioneTap);

            var waitingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            waitingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(GestionePrenotazioniViewModel.IsWaiting));
            waitingIndicator.SetBinding(IsVisibleProperty, nameof(GestionePrenotazioniViewModel.IsWaiting));

            // The grid has no row or column definitions, so all five children share one cell that
            // fills the lower page row.
            var contenuto = new Grid();
            contenuto.Children.Add(listaVuotaLabel);
            contenuto.Children.Add(listaPrenotazioni);
            contenuto.Children.Add(listaVuotaHint);
            contenuto.Children.Add(NuovaPrenotazioneDaGestionePrenotazioni);
            contenuto.Children.Add(waitingIndicator);

            // The Auto row takes only the back button's height, and the Star row gives the rest to
            // the content grid.
            var pagina = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            pagina.Children.Add(backButton, 0, 0);
            pagina.Children.Add(contenuto, 0, 1);

            Content = pagina;
        }
    }
}
