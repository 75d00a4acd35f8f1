/*
 * Builds the booking-time page entirely in code, with every element bound by name to the view
 * model that Prism auto-wires as the BindingContext. InitializeComponent lays out a header, a row
 * of steps, the day-part tiles over the available times (or an empty state) and the action
 * buttons. The two nested template classes supply LoadTemplate delegates that build one cell per
 * item of the bound lists. The helper methods build bordered buttons, tap behaviours, translated
 * bindings, SVG sources and resource lookups.
 */
using Garvonia.Behaviors;
using Garvonia.Converters;
using Garvonia.Helpers;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Mvvm;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class PrenotaOra : ContentPage
    {
        public PrenotaOra()
        {
            InitializeComponent();
        }

        /// <summary>The step cell: a thin bar over its caption, bound to a Step.</summary>
        private sealed class StepsTemplate
        {
            internal object[] parentValues;
            internal PrenotaOra root;

            /// <summary>
            /// The DataTemplate calls this once per item of ListaStepsDaVisualizzare and binds each
            /// returned grid to that item, so no view is shared between steps. Row 0 (Auto) holds
            /// the thin bar and row 1 (Star) holds the caption under it.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var griglia = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    WidthRequest = 100,
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Star } }
                };
                var barra = new BoxView { HeightRequest = 2 };
                // Opacity and colour come from the item, so each step's bar can look different
                // without another template.
                barra.SetBinding(OpacityProperty, "Opacity");
                barra.SetBinding(BoxView.ColorProperty, "Colore");
                griglia.Children.Add(barra);

                var descrizione = new Label
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2
                };
                Grid.SetRow(descrizione, 1);
                // Dynamic resources follow later changes to the resource, unlike values read once
                // through Risorsa.
                descrizione.SetDynamicResource(Label.FontFamilyProperty, "HelveticaNeue");
                descrizione.SetDynamicResource(Label.TextColorProperty, "Giallo");
                descrizione.SetBinding(Label.TextProperty, "Descrizione");
                griglia.Children.Add(descrizione);
                return griglia;
            }
        }

        /// <summary>The tile of a part of the day (Mattina, Pomeriggio, Sera): a tap filters the times by it.</summary>
        private sealed class FasceTemplate
        {
            internal object[] parentValues;
            internal PrenotaOra root;

            /// <summary>
            /// Builds one tile per item of ListaFasceGiorno in three columns, Auto, Star and Auto.
            /// The dot and the label sit in the middle column, and the outer columns hold only the
            /// separators.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var griglia = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    WidthRequest = 120,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Star } }
                };
                var tap = new TapGestureRecognizer();
                // The tile's own BindingContext is the day-part item, so the command is looked up
                // on the nearest ancestor whose BindingContext is a PrenotaOraViewModel; the "."
                // path passes the tapped item as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("FasciaCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModels.PrenotaOraViewModel))));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                griglia.GestureRecognizers.Add(tap);

                var sfera = new BoxView { WidthRequest = 5, HeightRequest = 5, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, CornerRadius = new CornerRadius(2.5) };
                Grid.SetColumn(sfera, 1);
                sfera.SetBinding(BackgroundColorProperty, "ColoreSfera");
                griglia.Children.Add(sfera);

                var descrizione = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                Grid.SetRow(descrizione, 1);
                descrizione.SetDynamicResource(Label.FontFamilyProperty, "HelveticaNeue");
                Grid.SetColumn(descrizione, 1);
                descrizione.SetBinding(Label.TextColorProperty, "ColorePeriodo");
                descrizione.SetBinding(Label.TextProperty, "descrizione");
                griglia.Children.Add(descrizione);

                // The loop runs only for columns 0 and 2, giving a 0.3-wide left separator and a
                // 0.6-wide right one, each spanning both rows.
                for (var colonna = 0; colonna <= 2; colonna += 2)
                {
                    var separatore = new BoxView { WidthRequest = colonna == 0 ? 0.3 : 0.6, Margin = new Thickness(0, 2, 0, 2) };
                    separatore.SetDynamicResource(BoxView.ColorProperty, "ColoreStanghetta");
                    Grid.SetRowSpan(separatore, 2);
                    Grid.SetColumn(separatore, colonna);
                    separatore.SetBinding(OpacityProperty, "Opacity");
                    griglia.Children.Add(separatore);
                }
                return griglia;
            }
        }

        /// <summary>
        /// Builds the tree from the top down and sets Content last. The rows are a 100 header, an
        /// 80 step bar, a star row for the times, and three auto rows for buttons. The time list
        /// and the empty state share row 2, and the Rileggi and SeSiLibera buttons share row 4, so
        /// bound flags decide which one shows. Each connection dot and clock icon is paired with a
        /// NotBooleanConverter twin, so only one of each pair is visible. The waiting animation
        /// spans all six rows and is added last, so it draws over them.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Risorsa<Color>("Nero");
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetHasNavigationBar(this, false);

            var grigliaPagina = new Grid
            {
                Margin = new Thickness(0, -1, 0, 0),
                BackgroundColor = Risorsa<Color>("ColoreBgPagina")
            };

            var sfumatura = new SvgCachedImage
            {
                Style = Risorsa<Style>("Sfumatura"),
                Margin = new Thickness(0, -2, 0, 0)
            };
            grigliaPagina.Children.Add(sfumatura);

            var grigliaContenuto = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(100) },
                    new RowDefinition { Height = new GridLength(80) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Intestazione: indietro, titolo, stato connessione e timer
            var intestazione = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(50) }
                }
            };
            Grid.SetColumnSpan(intestazione, 5);

            var pulsanteIndietro = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
            pulsanteIndietro.Behaviors.Add(ComportamentoTap("BackCommand"));
            var iconaIndietro = new SvgCachedImage
            {
                Style = Risorsa<Style>("Back"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            iconaIndietro.SetValue(SvgCachedImage.SourceProperty, ImmagineRisorsa("resource://Garvonia.Resources.back.svg"));
            pulsanteIndietro.Children.Add(iconaIndietro);
            intestazione.Children.Add(pulsanteIndietro);

            var titolo = new Label { Style = Risorsa<Style>("Titolo") };
            Grid.SetColumn(titolo, 1);
            titolo.SetBinding(Label.TextProperty, Traduci("ACheOra"));
            intestazione.Children.Add(titolo);

            var indicatoreConnessioneBasso = new BoxView
            {
                WidthRequest = 4,
                HeightRequest = 4,
                Margin = new Thickness(0, 4, 2, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = new CornerRadius(2)
            };
            Grid.SetColumn(indicatoreConnessioneBasso, 2);
            indicatoreConnessioneBasso.SetBinding(IsVisibleProperty, new Binding("IsVisibleConnessioneSignalR", converter: new NotBooleanConverter()));
            indicatoreConnessioneBasso.SetBinding(BackgroundColorProperty, "ConnessioneSignalRColor");
            intestazione.Children.Add(indicatoreConnessioneBasso);

            var indicatoreConnessioneAlto = new BoxView
            {
                WidthRequest = 4,
                HeightRequest = 4,
                Margin = new Thickness(0, 2, 2, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                CornerRadius = new CornerRadius(2)
            };
            Grid.SetColumn(indicatoreConnessioneAlto, 2);
            indicatoreConnessioneAlto.SetBinding(IsVisibleProperty, "IsVisibleConnessioneSignalR");
            indicatoreConnessioneAlto.SetBinding(BackgroundColorProperty, "ConnessioneSignalRColor");
            intestazione.Children.Add(indicatoreConnessioneAlto);

            var timer = new StackLayout
            {
                WidthRequest = 45,
                HeightRequest = 40,
                Margin = new Thickness(0, 0, 15, 0),
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(timer, 2);
            timer.SetBinding(IsVisibleProperty, "TimerIsActive");
            timer.SetBinding(BackgroundColorProperty, "ColoreSfondoTimer");

            var orologioNero = new SvgCachedImage
            {
                WidthRequest = 15,
                HeightRequest = 15,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            orologioNero.SetBinding(IsVisibleProperty, "IsVisibleClockBlack");
            orologioNero.SetValue(SvgCachedImage.SourceProperty, ImmagineRisorsa("resource://Garvonia.Resources.clockblack.svg"));
            timer.Children.Add(orologioNero);

            var orologio = new SvgCachedImage
            {
                WidthRequest = 15,
                HeightRequest = 15,
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            orologio.SetBinding(IsVisibleProperty, new Binding("IsVisibleClockBlack", converter: new NotBooleanConverter()));
            orologio.SetValue(SvgCachedImage.SourceProperty, ImmagineRisorsa("resource://Garvonia.Resources.clock.svg"));
            timer.Children.Add(orologio);

            var tempo = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = Risorsa<string>("HelveticaNeue")
            };
            tempo.FontSize = Device.GetNamedSize(NamedSize.Small, tempo);
            tempo.SetBinding(Label.TextColorProperty, "ColoreTestoTimer");
            tempo.SetBinding(Label.TextProperty, new Binding("Time", BindingMode.TwoWay, stringFormat: "{0}\""));
            timer.Children.Add(tempo);

            intestazione.Children.Add(timer);
            grigliaContenuto.Children.Add(intestazione);

            // Passi della prenotazione
            var listaSteps = new StackLayout
            {
                HeightRequest = 2,
                Margin = new Thickness(10, 30, 10, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(listaSteps, 1);
            Grid.SetColumnSpan(listaSteps, 5);
            listaSteps.SetBinding(BindableLayout.ItemsSourceProperty, "ListaStepsDaVisualizzare");
            var templateSteps = new DataTemplate();
            var caricaSteps = new StepsTemplate
            {
                parentValues = new object[] { templateSteps, listaSteps, grigliaContenuto, grigliaPagina, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)templateSteps).LoadTemplate = caricaSteps.LoadDataTemplate;
            BindableLayout.SetItemTemplate(listaSteps, templateSteps);
            grigliaContenuto.Children.Add(listaSteps);

            // Fasce del giorno e orari disponibili
            var scrollLista = new ScrollView
            {
                Margin = new Thickness(20, 30, 20, 0),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(scrollLista, 2);
            Grid.SetColumnSpan(scrollLista, 5);
            scrollLista.SetBinding(IsVisibleProperty, "IsVisibleList");

            var contenutoLista = new StackLayout { Margin = new Thickness(0) };

            var scrollFasce = new ScrollView
            {
                HeightRequest = 50,
                Margin = new Thickness(0, 15, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Orientation = ScrollOrientation.Horizontal,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            scrollFasce.SetBinding(IsVisibleProperty, "IsVisibleFasceGiorno");

            var fasceGiorno = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            fasceGiorno.SetBinding(BindableLayout.ItemsSourceProperty, "ListaFasceGiorno");
            var templateFasce = new DataTemplate();
            var caricaFasce = new FasceTemplate
            {
                parentValues = new object[] { templateFasce, fasceGiorno, scrollFasce, contenutoLista, scrollLista, grigliaContenuto, grigliaPagina, this },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)templateFasce).LoadTemplate = caricaFasce.LoadDataTemplate;
            BindableLayout.SetItemTemplate(fasceGiorno, templateFasce);
            scrollFasce.Content = fasceGiorno;
            contenutoLista.Children.Add(scrollFasce);

            var disponibili = new SfChipGroup
            {
                ChipBackgroundColor = Color.Transparent,
                ChipPadding = new Thickness(5, 20, 0, 0),
                ChipTextColor = Risorsa<Color>("ColoreTesto"),
                DisplayMemberPath = "Descrizione",
                Type = SfChipsType.Action
            };
            disponibili.ChipTextSize = Device.GetNamedSize(NamedSize.Medium, disponibili);
            disponibili.SetBinding(SfChipGroup.CommandProperty, "ChipsCommand");
            disponibili.SetBinding(SfChipGroup.ItemsSourceProperty, "ListaDisponibili");
            disponibili.ChipLayout = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                AlignContent = FlexAlignContent.Start,
                AlignItems = FlexAlignItems.Start,
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.Start,
                Wrap = FlexWrap.Wrap
            };
            contenutoLista.Children.Add(disponibili);

            scrollLista.Content = contenutoLista;
            grigliaContenuto.Children.Add(scrollLista);

            // Nessuna disponibilità
            var scrollVuoto = new ScrollView { Margin = new Thickness(20, 0, 20, 20) };
            Grid.SetRow(scrollVuoto, 2);
            Grid.SetColumnSpan(scrollVuoto, 5);
            scrollVuoto.SetBinding(IsVisibleProperty, "IsEmptyList");

            var contenutoVuoto = new StackLayout();

            var animazioneVuoto = new AnimationView { Style = Risorsa<Style>("Waiting") };
            animazioneVuoto.SetValue(AnimationView.AnimationProperty, "empty.json");
            animazioneVuoto.IsEnabled = true;
            contenutoVuoto.Children.Add(animazioneVuoto);

            var messaggioVuoto = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = Risorsa<string>("HelveticaNeue")
            };
            messaggioVuoto.FontSize = Device.GetNamedSize(NamedSize.Large, messaggioVuoto);
            messaggioVuoto.TextColor = Risorsa<Color>("Giallo");
            messaggioVuoto.SetBinding(Label.TextProperty, Traduci("NessunaDisponibilita"));
            contenutoVuoto.Children.Add(messaggioVuoto);

            scrollVuoto.Content = contenutoVuoto;
            grigliaContenuto.Children.Add(scrollVuoto);

            // Pulsanti
            var pulsanteAltraData = CreaPulsante("ScegliUnAltraData", "BackCommand");
            Grid.SetRow(pulsanteAltraData, 3);
            Grid.SetColumnSpan(pulsanteAltraData, 5);
            pulsanteAltraData.Margin = new Thickness(20, 0, 20, 0);
            grigliaContenuto.Children.Add(pulsanteAltraData);

            var pulsanteRileggi = CreaPulsante("RileggiOrariDisponibili", "RileggiCommand");
            Grid.SetRow(pulsanteRileggi, 4);
            Grid.SetColumnSpan(pulsanteRileggi, 5);
            pulsanteRileggi.SetBinding(IsVisibleProperty, "IsVisibleRileggi");
            pulsanteRileggi.Margin = new Thickness(20, 10, 20, 0);
            grigliaContenuto.Children.Add(pulsanteRileggi);

            var pulsanteSeSiLibera = CreaPulsante("NonTroviLOra", "SeSiLiberaCommand");
            Grid.SetRow(pulsanteSeSiLibera, 4);
            Grid.SetColumnSpan(pulsanteSeSiLibera, 5);
            pulsanteSeSiLibera.SetBinding(IsVisibleProperty, "IsVisibleSeSiLibera");
            pulsanteSeSiLibera.Margin = new Thickness(20, 10, 20, 20);
            grigliaContenuto.Children.Add(pulsanteSeSiLibera);

            // Attesa
            var attesa = new AnimationView();
            Grid.SetRowSpan(attesa, 6);
            Grid.SetColumnSpan(attesa, 5);
            attesa.SetBinding(IsVisibleProperty, "IsWaiting");
            attesa.Style = Risorsa<Style>("Waiting");
            attesa.SetBinding(IsEnabledProperty, "IsWaiting");
            attesa.SetValue(AnimationView.RepeatModeProperty, RepeatMode.Reverse);
            grigliaContenuto.Children.Add(attesa);

            grigliaPagina.Children.Add(grigliaContenuto);
            Content = grigliaPagina;
        }

        /// <summary>
        /// The tap behaviour is attached to the label, not the border, so the label's area receives
        /// the tap; the border gives the fixed 70 height and the yellow outline.
        /// </summary>
        private SfBorder CreaPulsante(string testo, string comando)
        {
            var etichetta = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent,
                FontAttributes = FontAttributes.Bold,
                FontFamily = Risorsa<string>("HelveticaNeue")
            };
            etichetta.FontSize = Device.GetNamedSize(NamedSize.Medium, etichetta);
            etichetta.TextColor = Risorsa<Color>("Giallo");
            etichetta.SetBinding(Label.TextProperty, Traduci(testo));
            etichetta.Behaviors.Add(ComportamentoTap(comando));

            var bordo = new SfBorder { HeightRequest = 70 };
            bordo.SetValue(SfBorder.BackgroundColorProperty, Color.Transparent);
            bordo.BorderColor = Risorsa<Color>("Giallo");
            bordo.BorderWidth = 0.5;
            bordo.Content = etichetta;
            return bordo;
        }

        /// <summary>
        /// Binds the behaviour's Command by path, so it resolves against the inherited
        /// BindingContext; a tap plays a scale animation.
        /// </summary>
        private static ViewTappedButtonBehavior ComportamentoTap(string comando)
        {
            var comportamento = new ViewTappedButtonBehavior();
            comportamento.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, Garvonia.Behaviors.AnimationType.Scale);
            comportamento.SetBinding(ViewTappedButtonBehavior.CommandProperty, comando);
            return comportamento;
        }

        /// <summary>
        /// Gets the text binding for a translation key, as the title, the empty message and each
        /// button label use it.
        /// </summary>
        private static BindingBase Traduci(string chiave)
        {
            return new TranslateExtension { Text = chiave }.ProvideValue(null);
        }

        private static object ImmagineRisorsa(string percorso)
        {
            return new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(percorso);
        }

        private T Risorsa<T>(string chiave)
        {
            object valore;
            // Looks in the page's own resources first, then falls back to the application
            // dictionary, whose indexer throws if the key is in neither.
            if (Resources == null || !Resources.TryGetValue(chiave, out valore))
                valore = Application.Current.Resources[chiave];

            // OnPlatform<T> converts implicitly to T, so a platform-specific resource yields the
            // value for the current platform.
            if (valore is OnPlatform<T> perPiattaforma)
            {
                return perPiattaforma;
            }

            // Any other value is cast directly, so a resource of the wrong type throws
            // InvalidCastException.
            return (T)valore;
        }
    }
}
