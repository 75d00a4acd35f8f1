/*
 * Builds the page in code: a back button and date header, a refreshable row list, and empty and
 * waiting overlays bound to the view model.
 */
using Garvonia.Behaviors;
using Garvonia.Converters;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Mvvm;
using Prism.Navigation.Xaml;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class DettaglioDocumento : ContentPage
    {
        /// <summary>
        /// Each row's cells are loaded by RigaDocumentoTemplate, which is given the enclosing views
        /// from the template up to this page.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.Add("StringToColor", new StringToColorConverter());
            resources.Add("DescriptionToInitial", new DescriptionToInitialConverter());

            var focusedTrigger = new Trigger(typeof(Entry))
            {
                Property = VisualElement.IsFocusedProperty,
                Value = true
            };
            focusedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Yellow });
            var entryStyle = new Style(typeof(Entry));
            entryStyle.Triggers.Add(focusedTrigger);
            resources.Add(entryStyle);

            Resources = resources;
            BackgroundColor = (Color)Application.Current.Resources["Nero"];
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid
            {
                Margin = new Thickness(0, -1, 0, 0),
                BackgroundColor = (Color)Application.Current.Resources["ColoreBgPagina"]
            };
            rootGrid.Children.Add(new SvgCachedImage
            {
                Margin = new Thickness(0),
                Aspect = Aspect.AspectFill,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.sfumatura.svg")
            });

            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 100 },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            var backSwipe = new SwipeGestureRecognizer
            {
                Direction = SwipeDirection.Right,
                Command = new GoBackExtension { SourcePage = this }
            };
            contentGrid.GestureRecognizers.Add(backSwipe);

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 50 }
                }
            };
            var backButton = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
            var backBehavior = new ViewTappedButtonBehavior();
            backBehavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
            backBehavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("BackCommand"));
            backButton.Behaviors.Add(backBehavior);
            backButton.Children.Add(new SvgCachedImage { Style = (Style)Application.Current.Resources["Back"] });
            headerGrid.Children.Add(backButton);

            var dataLabel = new Label { Style = (Style)Application.Current.Resources["Titolo"] };
            Grid.SetColumn(dataLabel, 1);
            dataLabel.SetBinding(Label.TextProperty, new Binding("Data", stringFormat: "{0:dd/MM/yy}"));
            headerGrid.Children.Add(dataLabel);
            contentGrid.Children.Add(headerGrid);

            var refreshView = new RefreshView();
            Grid.SetRow(refreshView, 1);
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsWaiting"));
            refreshView.SetDynamicResource(RefreshView.RefreshColorProperty, "PrimaryColor");
            refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));

            var righeView = new CollectionView();
            righeView.SetBinding(VisualElement.IsVisibleProperty, new Binding("ListaVuota", converter: new NotBooleanConverter()));
            righeView.Margin = new Thickness(20, 20, 0, 0);
            righeView.BackgroundColor = Color.Transparent;
            righeView.SelectionMode = SelectionMode.None;
            righeView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ListaDaVisualizzare"));

            var itemTemplate = new DataTemplate();
            var templateLoader = new RigaDocumentoTemplate
            {
                parentValues = new object[] { itemTemplate, righeView, refreshView, contentGrid, rootGrid, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            righeView.ItemTemplate = itemTemplate;
            refreshView.Content = righeView;
            contentGrid.Children.Add(refreshView);

            var listaVuotaLayout = new StackLayout();
            Grid.SetRow(listaVuotaLayout, 2);
            listaVuotaLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ListaVuota"));
            listaVuotaLayout.Margin = new Thickness(0);
            var refreshSwipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Down };
            refreshSwipe.SetBinding(SwipeGestureRecognizer.CommandProperty, new Binding("RefreshCommand"));
            listaVuotaLayout.GestureRecognizers.Add(refreshSwipe);
            listaVuotaLayout.Children.Add(new Label
            {
                Style = (Style)Application.Current.Resources["StandarLabel"],
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "Nessun Documento"
            });

            var listaVuotaAnimation = new AnimationView();
            listaVuotaAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("ListaVuota"));
            listaVuotaAnimation.Style = (Style)Application.Current.Resources["Waiting"];
            listaVuotaAnimation.SetValue(AnimationView.AnimationProperty, "empty.json");
            listaVuotaAnimation.SetBinding(VisualElement.IsEnabledProperty, new Binding("ListaVuota"));
            listaVuotaLayout.Children.Add(listaVuotaAnimation);
            contentGrid.Children.Add(listaVuotaLayout);

            var waitingAnimation = new AnimationView();
            Grid.SetRowSpan(waitingAnimation, 3);
            waitingAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaiting"));
            waitingAnimation.Style = (Style)Application.Current.Resources["Waiting"];
            waitingAnimation.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsWaiting"));
            contentGrid.Children.Add(waitingAnimation);

            rootGrid.Children.Add(contentGrid);
            Content = rootGrid;
        }
    }
}
