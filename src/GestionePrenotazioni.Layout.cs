/*
 * Builds the bookings management page in code. The layout has a header with a back button and
 * translated title, either the bookings list or an empty-list message, an add button, and a
 * waiting animation over everything. Visibility, refresh and commands are bound by name to the
 * autowired view model. Risorsa reads application resources, ContestoValore gives markup
 * extensions the target and parents they need, and Traduci uses both to turn a translation key
 * into a binding.
 */
using System;
using System.Windows.Input;
using Garvonia.Behaviors;
using Garvonia.Converters;
using Garvonia.Helpers;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Mvvm;
using Prism.Navigation.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Garvonia.Views
{
    public partial class GestionePrenotazioni : ContentPage
    {
        /// <summary>
        /// Builds the page in code instead of loading XAML. Children are added after their
        /// properties and bindings are set, and the list and empty-list stacks share row 2, so only
        /// the ListaVuota binding keeps them from overlapping.
        /// </summary>
        private void InitializeComponent()
        {
            var sfondo = new SvgCachedImage();
            var swipeIndietro = new SwipeGestureRecognizer();
            var comportamentoIndietro = new ViewTappedButtonBehavior();
            var iconaIndietro = new SvgCachedImage();
            var pulsanteIndietro = new Grid();
            var titolo = new Label();
            var intestazione = new Grid();
            var sottotitolo = new Label();
            var messaggioCancellazione = new Label();
            var templatePrenotazione = new DataTemplate();
            var listaPrenotazioni = new CollectionView();
            var aggiorna = new RefreshView();
            var stackLista = new StackLayout();
            var messaggioListaVuota = new Label();
            var stackListaVuota = new StackLayout();
            var comportamentoNuova = new ViewTappedButtonBehavior();
            var tapNuova = new TapGestureRecognizer();
            var nuovaPrenotazione = new SvgCachedImage();
            var attesa = new AnimationView();
            var contenuto = new Grid();
            var radice = new Grid();

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("NuovaPrenotazioneDaGestionePrenotazioni", nuovaPrenotazione);
            if (nuovaPrenotazione.StyleId == null)
            {
                nuovaPrenotazione.StyleId = "NuovaPrenotazioneDaGestionePrenotazioni";
            }
            NuovaPrenotazioneDaGestionePrenotazioni = nuovaPrenotazione;

            Resources = new ResourceDictionary
            {
                { "DateTimeOffsetToWeekDayString", new DateTimeOffsetToWeekDayStringShortConverter() },
                { "DateTimeOffsetToDayString", new DateTimeOffsetToDayStringConverter() },
                { "DateTimeOffsetToMonthString", new DateTimeOffsetToMonthStringConverter() },
                { "DateTimeOffsetToTimeString", new DateTimeOffsetToTimeStringConverter() }
            };
            BackgroundColor = Risorsa<Color>("Nero");
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);
            SetValue(NavigationPage.HasNavigationBarProperty, false);

            radice.BackgroundColor = Risorsa<Color>("ColoreBgPagina");

            sfondo.Style = Risorsa<Style>("Sfumatura");
            radice.Children.Add(sfondo);

            contenuto.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star }
            };
            contenuto.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(100) },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            };

            swipeIndietro.Direction = SwipeDirection.Right;
            var vaiAllaHome = new NavigateToExtension();
            vaiAllaHome.SetValue(NavigateToExtension.NameProperty, "MainPage");
            swipeIndietro.Command = vaiAllaHome.ProvideValue(
                ContestoValore(SwipeGestureRecognizer.CommandProperty, swipeIndietro, contenuto, radice, this));
            contenuto.GestureRecognizers.Add(swipeIndietro);

            intestazione.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(50) },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(50) }
            };

            pulsanteIndietro.HorizontalOptions = LayoutOptions.EndAndExpand;
            comportamentoIndietro.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
            comportamentoIndietro.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding("BackCommand"));
            pulsanteIndietro.Behaviors.Add(comportamentoIndietro);

            iconaIndietro.Style = Risorsa<Style>("Back");
            iconaIndietro.SetValue(CachedImage.SourceProperty,
                new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.back.svg"));
            pulsanteIndietro.Children.Add(iconaIndietro);
            intestazione.Children.Add(pulsanteIndietro);

            Grid.SetColumn(titolo, 1);
            titolo.Style = Risorsa<Style>("Titolo");
            titolo.SetBinding(Label.TextProperty,
                Traduci("LeMie", Label.TextProperty, titolo, intestazione, contenuto, radice, this));
            intestazione.Children.Add(titolo);
            contenuto.Children.Add(intestazione);

            Grid.SetRow(sottotitolo, 1);
            sottotitolo.Style = Risorsa<Style>("Titolo");
            sottotitolo.Margin = new Thickness(0, -17, 0, 0);
            sottotitolo.SetBinding(Label.TextProperty,
                Traduci("Prenotazioni", Label.TextProperty, sottotitolo, contenuto, radice, this));
            contenuto.Children.Add(sottotitolo);

            Grid.SetRow(stackLista, 2);
            stackLista.SetBinding(VisualElement.IsVisibleProperty, new Binding("ListaVuota", converter: new NotBooleanConverter()));
            stackLista.Margin = new Thickness(5, 0, 5, 0);

            messaggioCancellazione.Margin = new Thickness(0, 15, 0, 0);
            messaggioCancellazione.HorizontalOptions = LayoutOptions.CenterAndExpand;
            messaggioCancellazione.VerticalOptions = LayoutOptions.Start;
            messaggioCancellazione.HorizontalTextAlignment = TextAlignment.Center;
            messaggioCancellazione.FontFamily = Risorsa<string>("HelveticaNeue");
            messaggioCancellazione.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            messaggioCancellazione.TextColor = Risorsa<Color>("ColoreTesto");
            messaggioCancellazione.SetBinding(Label.TextProperty,
                Traduci("CancellaPrenotazioneMsg", Label.TextProperty, messaggioCancellazione, stackLista, contenuto, radice, this));
            stackLista.Children.Add(messaggioCancellazione);

            aggiorna.Margin = new Thickness(25, 25, 0, 0);
            aggiorna.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsWaiting"));
            aggiorna.RefreshColor = Risorsa<Color>("Giallo");
            aggiorna.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));

            listaPrenotazioni.BackgroundColor = Color.Transparent;
            listaPrenotazioni.SelectionMode = SelectionMode.None;
            listaPrenotazioni.SetBinding(ItemsView.ItemsSourceProperty, new Binding("ListaDaVisualizzare"));
            var caricatoreTemplate = new TemplatePrenotazione
            {
                parentValues = new object[] { templatePrenotazione, listaPrenotazioni, aggiorna, stackLista, contenuto, radice, this },
                root = this
            };
            ((IDataTemplate)templatePrenotazione).LoadTemplate = caricatoreTemplate.LoadDataTemplate;
            listaPrenotazioni.ItemTemplate = templatePrenotazione;
            aggiorna.Content = listaPrenotazioni;
            stackLista.Children.Add(aggiorna);
            contenuto.Children.Add(stackLista);

            Grid.SetRow(stackListaVuota, 2);
            stackListaVuota.SetBinding(VisualElement.IsVisibleProperty, new Binding("ListaVuota"));
            stackListaVuota.Margin = new Thickness(5, 0, 0, 0);

            messaggioListaVuota.HorizontalOptions = LayoutOptions.FillAndExpand;
            messaggioListaVuota.VerticalOptions = LayoutOptions.FillAndExpand;
            messaggioListaVuota.HorizontalTextAlignment = TextAlignment.Center;
            messaggioListaVuota.VerticalTextAlignment = TextAlignment.Center;
            messaggioListaVuota.FontFamily = Risorsa<string>("HelveticaNeue");
            messaggioListaVuota.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            messaggioListaVuota.TextColor = Risorsa<Color>("Giallo");
            messaggioListaVuota.SetBinding(Label.TextProperty,
                Traduci("NessunaPrenotazione", Label.TextProperty, messaggioListaVuota, stackListaVuota, contenuto, radice, this));
            stackListaVuota.Children.Add(messaggioListaVuota);
            contenuto.Children.Add(stackListaVuota);

            Grid.SetRow(nuovaPrenotazione, 2);
            nuovaPrenotazione.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisiblePrenota"));
            nuovaPrenotazione.Style = Risorsa<Style>("Plus");
            nuovaPrenotazione.Margin = new Thickness(0, 0, 20, 20);
            nuovaPrenotazione.HorizontalOptions = LayoutOptions.End;
            nuovaPrenotazione.VerticalOptions = LayoutOptions.End;
            nuovaPrenotazione.SetValue(CachedImage.SourceProperty,
                new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.plus.svg"));
            comportamentoNuova.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, AnimationType.Scale);
            nuovaPrenotazione.Behaviors.Add(comportamentoNuova);
            tapNuova.NumberOfTapsRequired = 1;
            tapNuova.Tapped += NuovaPrenotazioneDaGestionePrenotazioni_Tapped;
            tapNuova.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("AddCommand"));
            nuovaPrenotazione.GestureRecognizers.Add(tapNuova);
            contenuto.Children.Add(nuovaPrenotazione);

            Grid.SetRowSpan(attesa, 3);
            attesa.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaiting"));
            attesa.Style = Risorsa<Style>("Waiting");
            attesa.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsWaiting"));
            contenuto.Children.Add(attesa);

            radice.Children.Add(contenuto);
            Content = radice;
        }

        private static T Risorsa<T>(string chiave)
        {
            // Throws if the key is missing from application resources or holds another type.
            return (T)Application.Current.Resources[chiave];
        }

        /// <summary>
        /// Lets NavigateToExtension and TranslateExtension run outside markup. One provider answers
        /// both as value target and as reference provider, and both resolve names in this page's
        /// scope.
        /// </summary>
        private IServiceProvider ContestoValore(object proprieta, params object[] elementi)
        {
            var serviceProvider = new XamlServiceProvider();
            // Ancestors are passed innermost first, as the markup extensions expect for resolving
            // the target and parent chain.
            var valueTarget = new SimpleValueTargetProvider(elementi, proprieta, NameScope.GetNameScope(this));
            serviceProvider.Add(typeof(IProvideValueTarget), valueTarget);
            serviceProvider.Add(typeof(IReferenceProvider), valueTarget);
            return serviceProvider;
        }

        /// <summary>
        /// testo is the translation key, such as "LeMie" for the title. The returned binding is
        /// meant for proprieta on the first element passed.
        /// </summary>
        private BindingBase Traduci(string testo, BindableProperty proprieta, params object[] elementi)
        {
            return new TranslateExtension { Text = testo }.ProvideValue(ContestoValore(proprieta, elementi));
        }
    }
}
