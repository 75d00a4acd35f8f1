/*
 * Builds the booking page in code as a five-row grid of header, steps, sort options, refreshable
 * services list and continue button, under an IsWaiting animation.
 */
using Garvonia.Behaviors;
using Garvonia.Converters;
using Garvonia.Helpers;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Mvvm;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class Prenota : ContentPage
    {
        /// <summary>
        /// Resources is assigned first, so FindStaticResource checks the four converters before the
        /// application dictionary.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("DecimalToCurrency", new DecimalToCurrencyConverter());
            resources.Add("DecimalToIntPart", new DecimalToIntPartConverter());
            resources.Add("DecimalToDecimalPart", new DecimalToDecimalPartConverter());
            resources.Add("NotEmptyStringToBool", new NotEmptyStringToBoolConverter());

            BackgroundColor = (Color)FindStaticResource("Nero");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetHasNavigationBar(this, false);

            var pageGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0, -2, 0, 0),
                BackgroundColor = (Color)FindStaticResource("ColoreBgPagina"),
            };

            var shadeImage = new SvgCachedImage
            {
                Style = (Style)FindStaticResource("Sfumatura"),
                Margin = new Thickness(0, -1, 0, 0),
            };
            pageGrid.Children.Add(shadeImage);

            var contentGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(100) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                },
            };

            // Header: back button and title
            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(50) },
                },
            };

            var backGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
            };
            var backBehavior = new ViewTappedButtonBehavior();
            backBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
            backBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, "BackCommand");
            backGrid.Behaviors.Add(backBehavior);

            var backImage = new SvgCachedImage
            {
                Style = (Style)FindStaticResource("Back"),
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.back.svg"),
            };
            backGrid.Children.Add(backImage);
            headerGrid.Children.Add(backGrid);

            var titleLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
            };
            Grid.SetColumn(titleLayout, 1);

            var titleLabel = new Label
            {
                Style = (Style)FindStaticResource("Titolo"),
            };
            titleLabel.SetBinding(Label.TextProperty, new TranslateExtension { Text = "CosaVuoiFare" }.ProvideValue(null));
            titleLayout.Children.Add(titleLabel);
            headerGrid.Children.Add(titleLayout);
            contentGrid.Children.Add(headerGrid);

            // Steps indicator
            var stepsLayout = new StackLayout
            {
                HeightRequest = 2,
                Margin = new Thickness(10, 30, 10, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
            };
            Grid.SetRow(stepsLayout, 1);
            stepsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ListaStepsDaVisualizzare");
            var stepsTemplateLoader = new StepsTemplate { root = this };
            var stepsTemplate = new DataTemplate(stepsTemplateLoader.LoadDataTemplate);
            stepsTemplateLoader.parentValues = new object[] { stepsTemplate, stepsLayout, contentGrid, pageGrid, this };
            BindableLayout.SetItemTemplate(stepsLayout, stepsTemplate);
            contentGrid.Children.Add(stepsLayout);

            // Sort options
            var sortScrollView = new ScrollView
            {
                HeightRequest = 50,
                Margin = new Thickness(20, 30, 20, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Orientation = ScrollOrientation.Horizontal,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            };
            Grid.SetRow(sortScrollView, 2);
            sortScrollView.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleOrdinamento");

            var sortLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
            };
            sortLayout.SetBinding(BindableLayout.ItemsSourceProperty, "ListaOrdinamenti");
            var sortTemplateLoader = new OrdinamentiTemplate { root = this };
            var sortTemplate = new DataTemplate(sortTemplateLoader.LoadDataTemplate);
            sortTemplateLoader.parentValues = new object[] { sortTemplate, sortLayout, sortScrollView, contentGrid, pageGrid, this };
            BindableLayout.SetItemTemplate(sortLayout, sortTemplate);
            sortScrollView.Content = sortLayout;
            contentGrid.Children.Add(sortScrollView);

            // Services list
            var refreshView = new RefreshView
            {
                Margin = new Thickness(0, 0, 0, 0),
                RefreshColor = (Color)FindStaticResource("Giallo"),
            };
            Grid.SetRow(refreshView, 3);
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

            var servicesView = new CollectionView
            {
                Margin = new Thickness(15, 30, 15, 0),
                BackgroundColor = Color.Transparent,
                SelectionMode = SelectionMode.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            };
            servicesView.SetBinding(ItemsView.ItemsSourceProperty, "ListaDaVisualizzare");
            var servicesTemplateLoader = new PrestazioniTemplate { root = this };
            var servicesTemplate = new DataTemplate(servicesTemplateLoader.LoadDataTemplate);
            servicesTemplateLoader.parentValues = new object[] { servicesTemplate, servicesView, refreshView, contentGrid, pageGrid, this };
            servicesView.ItemTemplate = servicesTemplate;
            refreshView.Content = servicesView;
            contentGrid.Children.Add(refreshView);

            // Continue button
            var continueBorder = new SfBorder
            {
                HeightRequest = 70,
                Margin = new Thickness(20, 20, 20, 15),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderColor = (Color)FindStaticResource("Giallo"),
                BorderWidth = 0.5,
            };
            Grid.SetRow(continueBorder, 4);
            continueBorder.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleAvanti");
            continueBorder.SetValue(SfBorder.BackgroundColorProperty, Color.Transparent);

            var continueLayout = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            var continueBehavior = new ViewTappedButtonBehavior();
            continueBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
            continueBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, "AvantiCommand");
            continueLayout.Behaviors.Add(continueBehavior);

            var continueLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = (string)FindStaticResource("HelveticaNeue"),
                FontSize = 25,
                TextColor = (Color)FindStaticResource("Giallo"),
            };
            continueLabel.SetBinding(Label.TextProperty, "TestoAvanti");
            var continueTrigger = new EventTrigger { Event = "Clicked" };
            continueTrigger.Actions.Add(new ExpandButtonTriggerAction());
            continueLabel.Triggers.Add(continueTrigger);
            continueLayout.Children.Add(continueLabel);

            var continueDetailLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = (string)FindStaticResource("HelveticaNeue"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = (Color)FindStaticResource("GrigioChiarissimo"),
            };
            continueDetailLabel.SetBinding(Label.TextProperty, "TestoAvantiDettaglio");
            var continueDetailTrigger = new EventTrigger { Event = "Clicked" };
            continueDetailTrigger.Actions.Add(new ExpandButtonTriggerAction());
            continueDetailLabel.Triggers.Add(continueDetailTrigger);
            continueLayout.Children.Add(continueDetailLabel);

            continueBorder.Content = continueLayout;
            contentGrid.Children.Add(continueBorder);

            // Waiting animation
            var waitingAnimation = new AnimationView();
            Grid.SetRowSpan(waitingAnimation, 5);
            waitingAnimation.SetBinding(VisualElement.IsVisibleProperty, "IsWaiting");
            waitingAnimation.Style = (Style)FindStaticResource("Waiting");
            waitingAnimation.SetBinding(VisualElement.IsEnabledProperty, "IsWaiting");
            contentGrid.Children.Add(waitingAnimation);

            pageGrid.Children.Add(contentGrid);
            Content = pageGrid;
        }

        private object FindStaticResource(string key)
        {
            // Page resources win over application resources, so a key registered here shadows an
            // application-wide entry of the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The indexer throws when the key is missing here too.
            return Application.Current.Resources[key];
        }
    }
}
