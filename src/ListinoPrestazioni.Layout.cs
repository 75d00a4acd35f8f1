/*
 * Builds the page in code: header, sort bar, refreshable list and waiting animation, all bound to
 * the Prism-autowired view model.
 */
using Garvonia.Behaviors;
using Garvonia.Converters;
using Garvonia.Helpers;
using Garvonia.ViewModels;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Commands;
using Prism.Mvvm;
using Xamarin.CommunityToolkit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class ListinoPrestazioni : ContentPage
    {
        /// <summary>
        /// Children added later draw on top, so the waiting animation covers rows two and three
        /// over the list.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "DecimalToCurrency", new DecimalToCurrencyConverter() },
                { "DecimalToIntPart", new DecimalToIntPartConverter() },
                { "DecimalToDecimalPart", new DecimalToDecimalPartConverter() },
                { "NotEmptyStringToBool", new NotEmptyStringToBoolConverter() }
            };

            BackgroundColor = (Color)Application.Current.Resources["Nero"];
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);
            SetValue(NavigationPage.HasNavigationBarProperty, false);

            var grigliaPagina = new Grid
            {
                BackgroundColor = (Color)Application.Current.Resources["ColoreBgPagina"]
            };

            var sfumatura = new SvgCachedImage
            {
                Style = (Style)Application.Current.Resources["Sfumatura"],
                Margin = new Thickness(0, -1, 0, 0)
            };
            grigliaPagina.Children.Add(sfumatura);

            var grigliaContenuto = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(100) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Intestazione con pulsante indietro e titolo
            var intestazione = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(50) }
                }
            };

            var pulsanteIndietro = new Grid
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var comportamentoIndietro = new ViewTappedButtonBehavior();
            comportamentoIndietro.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
            comportamentoIndietro.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("BackCommand"));
            pulsanteIndietro.Behaviors.Add(comportamentoIndietro);

            var immagineIndietro = new SvgCachedImage
            {
                Style = (Style)Application.Current.Resources["Back"]
            };
            immagineIndietro.SetValue(FFImageLoading.Forms.CachedImage.SourceProperty,
                new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.back.svg"));
            pulsanteIndietro.Children.Add(immagineIndietro);
            intestazione.Children.Add(pulsanteIndietro);

            var titolo = new Label
            {
                Style = (Style)Application.Current.Resources["Titolo"]
            };
            Grid.SetColumn(titolo, 1);
            titolo.SetBinding(Label.TextProperty,
                new TranslateExtension { Text = "Listino" }.ProvideValue(null));
            intestazione.Children.Add(titolo);
            grigliaContenuto.Children.Add(intestazione);

            // Ordinamenti
            var scorrimentoOrdinamenti = new ScrollView
            {
                HeightRequest = 50,
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Orientation = ScrollOrientation.Horizontal,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(scorrimentoOrdinamenti, 2);

            var listaOrdinamenti = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            listaOrdinamenti.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ListaOrdinamenti"));
            BindableLayout.SetItemTemplate(listaOrdinamenti, CreateOrdinamentoTemplate());
            scorrimentoOrdinamenti.Content = listaOrdinamenti;
            grigliaContenuto.Children.Add(scorrimentoOrdinamenti);

            // Elenco prestazioni
            var aggiornamento = new RefreshView
            {
                Margin = new Thickness(0, 10, 0, 0),
                RefreshColor = (Color)Application.Current.Resources["Giallo"]
            };
            Grid.SetRow(aggiornamento, 3);
            aggiornamento.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing", BindingMode.TwoWay));
            aggiornamento.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));

            var elencoPrestazioni = new CollectionView
            {
                Margin = new Thickness(20, 20, 0, 0),
                SelectionMode = SelectionMode.None,
                ItemTemplate = CreaTemplatePrestazione()
            };
            Grid.SetRow(elencoPrestazioni, 2);
            elencoPrestazioni.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ListaDaVisualizzare"));
            aggiornamento.Content = elencoPrestazioni;
            grigliaContenuto.Children.Add(aggiornamento);

            // Animazione di attesa
            var attesa = new AnimationView
            {
                Style = (Style)Application.Current.Resources["Waiting"],
                WidthRequest = 250,
                HeightRequest = 250,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(attesa, 2);
            Grid.SetRowSpan(attesa, 2);
            attesa.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaiting"));
            attesa.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsWaiting"));
            grigliaContenuto.Children.Add(attesa);

            grigliaPagina.Children.Add(grigliaContenuto);
            Content = grigliaPagina;
        }
    }
}
