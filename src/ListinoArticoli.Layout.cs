/*
 * Builds the article list page in code, with its controls bound to an autowired view model.
 */
using Garvonia.Behaviors;
using Garvonia.Converters;
using Garvonia.CustomControls;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Behaviors;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class ListinoArticoli : ContentPage
    {
        /// <summary>
        /// Paired visibility bindings, one negated, show exactly one cart icon and one on-sale icon
        /// at a time.
        /// </summary>
        private void InitializeComponent()
        {
            object FromResources(string key) => Application.Current.Resources[key];

            IValueConverter NotBoolean() => new NotBooleanConverter();

            ImageSource SvgResource(string uri) => (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(uri);

            ViewTappedButtonBehavior TappedBehavior(string commandPath)
            {
                var behavior = new ViewTappedButtonBehavior();
                behavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
                behavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, commandPath);
                return behavior;
            }

            Resources = new ResourceDictionary
            {
                { "DecimalToCurrency", new DecimalToCurrencyConverter() },
                { "DecimalToIntPart", new DecimalToIntPartConverter() },
                { "DecimalToDecimalPart", new DecimalToDecimalPartConverter() },
                { "NotEmptyStringToBool", new NotEmptyStringToBoolConverter() },
            };
            BackgroundColor = (Color)FromResources("Nero");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetHasNavigationBar(this, false);

            var shadeImage = new SvgCachedImage { Style = (Style)FromResources("Sfumatura") };

            // Header: back button, title and cart
            var backImage = new SvgCachedImage { Style = (Style)FromResources("Back") };
            backImage.Behaviors.Add(TappedBehavior("BackCommand"));

            var titleLabel = new Label { Style = (Style)FromResources("Titolo") };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, new Helpers.TranslateExtension { Text = "Articoli" }.ProvideValue(null));

            var cartCountLabel = new Label
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = (string)FromResources("HelveticaNeue"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = (Color)FromResources("Giallo"),
            };
            cartCountLabel.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleNRighe");
            cartCountLabel.SetBinding(Label.TextProperty, "NRigheCarrello");

            var emptyCartImage = new SvgCachedImage
            {
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Source = SvgResource("resource://Garvonia.Resources.carrellovuoto.svg"),
            };
            Grid.SetRow(emptyCartImage, 1);
            emptyCartImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleNRighe", converter: NotBoolean()));
            emptyCartImage.Behaviors.Add(TappedBehavior("CarrelloCommand"));

            var fullCartImage = new SvgCachedImage
            {
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                Source = SvgResource("resource://Garvonia.Resources.carrellopieno.svg"),
            };
            Grid.SetRow(fullCartImage, 1);
            fullCartImage.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleNRighe");
            fullCartImage.Behaviors.Add(TappedBehavior("CarrelloCommand"));

            var cartGrid = new Grid
            {
                RowSpacing = 0,
                Margin = new Thickness(0, 20, 0, 20),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                Children = { cartCountLabel, emptyCartImage, fullCartImage },
            };
            cartGrid.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleCarrello");

            var cartContainer = new Grid { Children = { cartGrid } };
            Grid.SetColumn(cartContainer, 2);

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 50 },
                },
                Children = { backImage, titleLabel, cartContainer },
            };

            // Search bar and on-sale filter
            var searchBar = new SearchBarWithoutBorders { Style = (Style)FromResources("BarraDiRicerca") };
            searchBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleSearchBarForiOS", converter: NotBoolean()));
            searchBar.SetBinding(SearchBar.TextProperty, "TestoRicerca");
            var searchBehavior = new EventToCommandBehavior { EventName = "TextChanged" };
            searchBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "FiltroCommand");
            searchBar.Behaviors.Add(searchBehavior);

            var iosSearchBar = new SearchBarWithoutBorders
            {
                Style = (Style)FromResources("BarraDiRicerca"),
                BackgroundColor = Color.Transparent,
                PlaceholderColor = Color.FromRgb(155, 157, 157),
                TextColor = Color.FromRgb(154, 156, 156),
            };
            iosSearchBar.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleSearchBarForiOS");
            iosSearchBar.SetBinding(SearchBar.TextProperty, "TestoRicerca");
            var iosSearchBehavior = new EventToCommandBehavior { EventName = "TextChanged" };
            iosSearchBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "FiltroCommand");
            iosSearchBar.Behaviors.Add(iosSearchBehavior);

            var onSaleWhiteImage = new SvgCachedImage
            {
                WidthRequest = 40,
                HeightRequest = 40,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = SvgResource("resource://Garvonia.Resources.onsalewhite.svg"),
            };
            Grid.SetColumn(onSaleWhiteImage, 1);
            onSaleWhiteImage.SetBinding(VisualElement.IsVisibleProperty, "OnSaleIsVisible");
            onSaleWhiteImage.Behaviors.Add(TappedBehavior("OnSaleCommand"));

            var onSaleYellowImage = new SvgCachedImage
            {
                WidthRequest = 40,
                HeightRequest = 40,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = SvgResource("resource://Garvonia.Resources.onsaleyellow.svg"),
            };
            Grid.SetColumn(onSaleYellowImage, 1);
            onSaleYellowImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("OnSaleIsVisible", converter: NotBoolean()));
            onSaleYellowImage.Behaviors.Add(TappedBehavior("OnSaleCommand"));

            var searchGrid = new Grid
            {
                ColumnSpacing = 10,
                Margin = new Thickness(20),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 40 },
                },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                Children = { searchBar, iosSearchBar, onSaleWhiteImage, onSaleYellowImage },
            };
            Grid.SetRow(searchGrid, 2);

            // Product list
            var articoliView = new CollectionView
            {
                Margin = new Thickness(0),
                SelectionMode = SelectionMode.None,
            };
            articoliView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEmptyList", converter: NotBoolean()));
            articoliView.SetBinding(ItemsView.ItemsSourceProperty, "ListaDaVisualizzare");

            var refreshView = new RefreshView
            {
                Margin = new Thickness(25, 20, 20, 0),
                RefreshColor = (Color)FromResources("Giallo"),
                Content = articoliView,
            };
            Grid.SetRow(refreshView, 3);
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

            // Empty list
            var refreshSwipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Down };
            refreshSwipe.SetBinding(SwipeGestureRecognizer.CommandProperty, "RefreshCommand");

            var emptyLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = (string)FromResources("BodyFontFamily"),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = (Color)FromResources("Giallo"),
                Text = "Nessun Articolo",
            };

            var emptyAnimation = new AnimationView { Style = (Style)FromResources("Waiting") };
            emptyAnimation.SetBinding(VisualElement.IsVisibleProperty, "IsEmptyList");
            emptyAnimation.SetValue(AnimationView.AnimationProperty, "empty.json");
            emptyAnimation.SetBinding(VisualElement.IsEnabledProperty, "IsEmptyList");

            var emptyLayout = new StackLayout { Children = { emptyLabel, emptyAnimation } };
            Grid.SetRow(emptyLayout, 3);
            emptyLayout.SetBinding(VisualElement.IsVisibleProperty, "IsEmptyList");
            emptyLayout.GestureRecognizers.Add(refreshSwipe);

            // Loading
            var waitingAnimation = new AnimationView
            {
                Style = (Style)FromResources("Waiting"),
                WidthRequest = 250,
                HeightRequest = 250,
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetRow(waitingAnimation, 2);
            Grid.SetRowSpan(waitingAnimation, 2);
            waitingAnimation.SetBinding(VisualElement.IsVisibleProperty, "IsWaiting");
            waitingAnimation.SetBinding(VisualElement.IsEnabledProperty, "IsWaiting");

            var backSwipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            backSwipe.SetBinding(SwipeGestureRecognizer.CommandProperty, "BackCommand");

            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 100 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                },
                Children = { headerGrid, searchGrid, refreshView, emptyLayout, waitingAnimation },
            };
            contentGrid.GestureRecognizers.Add(backSwipe);

            var rootGrid = new Grid
            {
                BackgroundColor = (Color)FromResources("ColoreBgPagina"),
                Children = { shadeImage, contentGrid },
            };

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new ArticoliItemTemplate();
            itemTemplateLoader.parentValues = new object[] { itemTemplate, articoliView, refreshView, contentGrid, rootGrid, this };
            itemTemplateLoader.root = this;
            ((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            articoliView.ItemTemplate = itemTemplate;

            Content = rootGrid;
        }
    }
}
