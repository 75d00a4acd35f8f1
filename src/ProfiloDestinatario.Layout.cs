/*
 * Builds the whole page in code: page resources and background, then a three-row grid holding a
 * header, a scrolling form and a waiting animation that spans every row. The form puts captions
 * and bordered entries in a grid, adds a horizontal payment list filled from ListaPagamentoMerce
 * through a template, and ends with a save button. The helpers below resolve style and colour
 * keys, turn translation keys into bindings, load SVG sources and attach tap behaviours. Resources
 * is assigned first, so only DateTimeOffsetToDateString is found on the page and every other key
 * must already be in the application's resources, or construction throws.
 */
using System.Collections.Generic;
using Garvonia.Behaviors;
using Garvonia.Converters;
using Garvonia.CustomControls;
using Garvonia.Helpers;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Mvvm;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views {
    public partial class ProfiloDestinatario : ContentPage {
        /// <summary>
        /// Rows: 100-unit header, scrolling form, auto-sized bottom; the waiting animation spans
        /// all three.
        /// </summary>
        private void InitializeComponent() {
            Resources = new ResourceDictionary {
                { "DateTimeOffsetToDateString", new DateTimeOffsetToDateStringConverter() }
            };
            BackgroundColor = (Color)GetStaticResource("Nero");
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetHasNavigationBar(this, false);

            var backgroundGrid = new Grid {
                Margin = new Thickness(0, -1, 0, 0),
                BackgroundColor = (Color)GetStaticResource("ColoreBgPagina")
            };
            backgroundGrid.Children.Add(new SvgCachedImage {
                Style = (Style)GetStaticResource("Sfumatura")
            });

            var mainGrid = new Grid {
                Margin = new Thickness(0),
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(100) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var swipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipe.SetBinding(SwipeGestureRecognizer.CommandProperty, new Binding("BackCommand"));
            mainGrid.GestureRecognizers.Add(swipe);

            var headerGrid = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(50) }
                }
            };

            var backGrid = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
            backGrid.Behaviors.Add(CreateTappedBehavior("BackCommand"));
            backGrid.Children.Add(new SvgCachedImage {
                Style = (Style)GetStaticResource("Back"),
                Source = LoadImageSource("resource://Garvonia.Resources.back.svg")
            });
            headerGrid.Children.Add(backGrid);

            var titleLabel = new Label { Style = (Style)GetStaticResource("Titolo") };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, Translate("DestinatarioMerce"));
            headerGrid.Children.Add(titleLabel);

            var infoImage = new SvgCachedImage {
                WidthRequest = 25,
                HeightRequest = 25,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = LoadImageSource("resource://Garvonia.Resources.info2.svg")
            };
            Grid.SetColumn(infoImage, 2);
            infoImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleConferma", converter: new NotBooleanConverter()));
            infoImage.Behaviors.Add(CreateTappedBehavior("AboutCommand"));
            headerGrid.Children.Add(infoImage);

            mainGrid.Children.Add(headerGrid);

            var contentScroll = new ScrollView {
                Margin = new Thickness(20, 0, 20, 0),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            Grid.SetRow(contentScroll, 1);

            var contentLayout = new StackLayout {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Start
            };

            var infoLabel = new Label {
                Style = (Style)GetStaticResource("StandarLabel"),
                Margin = new Thickness(5, 10, 5, 5),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = (Color)GetStaticResource("Giallo")
            };
            infoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisibleConferma"));
            infoLabel.SetBinding(Label.TextProperty, Translate("CampiVuoitiSeDestinatarioCorrispondeAOrdinante"));
            contentLayout.Children.Add(infoLabel);

            var fieldsGrid = new Grid {
                Margin = new Thickness(5, 10, 5, 5),
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            fieldsGrid.Children.Add(CreateFieldLabel("Destinatario"), 0, 0);
            fieldsGrid.Children.Add(CreateEntryBorder(CreateEntry("Destinatario", 50)), 1, 0);

            fieldsGrid.Children.Add(CreateFieldLabel("Indirizzo"), 0, 1);
            fieldsGrid.Children.Add(CreateEntryBorder(CreateEntry("DestinatarioIndirizzo", 25)), 1, 1);

            fieldsGrid.Children.Add(CreateFieldLabel("Comune"), 0, 2);
            var comuneEntry = CreateEntry("DestinatarioComune", 20);
            comuneEntry.Behaviors.Add(new NoNumbers());
            fieldsGrid.Children.Add(CreateEntryBorder(comuneEntry), 1, 2);

            fieldsGrid.Children.Add(CreateFieldLabel("CAPEProvincia"), 0, 3);
            var capProvinciaGrid = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            var capEntry = CreateEntry("DestinatarioCAP", 5);
            capEntry.Keyboard = Keyboard.Numeric;
            capEntry.Behaviors.Add(new PlainNumericEntryBehavior());
            capProvinciaGrid.Children.Add(CreateEntryBorder(capEntry), 0, 0);
            capProvinciaGrid.Children.Add(CreateEntryBorder(CreateEntry("DestinatarioProvincia", 2)), 1, 0);
            fieldsGrid.Children.Add(capProvinciaGrid, 1, 3);

            contentLayout.Children.Add(fieldsGrid);

            var pagamentiScroll = new ScrollView {
                HeightRequest = 50,
                Margin = new Thickness(10, 15, 10, 15),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = ScrollOrientation.Horizontal,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never
            };
            var pagamentiLayout = new StackLayout {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            pagamentiLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ListaPagamentoMerce"));

            var pagamentoTemplate = new DataTemplate();
            var templateLoader = new ListaPagamentoMerceTemplate {
                parentValues = new object[] {
                    pagamentoTemplate,
                    pagamentiLayout,
                    pagamentiScroll,
                    contentLayout,
                    contentScroll,
                    mainGrid,
                    backgroundGrid,
                    this
                },
                root = this
            };
            ((Xamarin.Forms.Internals.IDataTemplate)pagamentoTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(pagamentiLayout, pagamentoTemplate);
            pagamentiScroll.Content = pagamentiLayout;
            contentLayout.Children.Add(pagamentiScroll);

            var saveLabel = new Label {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.Transparent,
                FontAttributes = FontAttributes.Bold,
                FontFamily = (string)GetStaticResource("HelveticaNeue"),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = (Color)GetStaticResource("Giallo")
            };
            saveLabel.SetBinding(Label.TextProperty, Translate("Salva"));
            saveLabel.Behaviors.Add(CreateTappedBehavior("SaveCommand"));

            var saveBorder = new SfBorder {
                HeightRequest = 70,
                Margin = new Thickness(0, 20, 0, 30),
                BorderColor = (Color)GetStaticResource("Giallo"),
                BorderWidth = 0.5,
                Content = saveLabel
            };
            saveBorder.SetValue(SfBorder.BackgroundColorProperty, Color.Transparent);
            contentLayout.Children.Add(saveBorder);

            contentScroll.Content = contentLayout;
            mainGrid.Children.Add(contentScroll);

            var waitingAnimation = new AnimationView();
            Grid.SetRowSpan(waitingAnimation, 3);
            waitingAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaiting"));
            waitingAnimation.Style = (Style)GetStaticResource("Waiting");
            waitingAnimation.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsWaiting"));
            mainGrid.Children.Add(waitingAnimation);

            backgroundGrid.Children.Add(mainGrid);
            Content = backgroundGrid;
        }

        private object GetStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out object value)) {
                return value;
            }
            // Page resources are checked first, so a key defined on this page overrides the
            // application-wide one; a key found in neither throws instead of returning null.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private static BindingBase Translate(string text, string stringFormat = null) {
            // Text is a translation key such as "Salva" or "DestinatarioMerce", not the shown
            // text.
            var extension = new TranslateExtension { Text = text };
            if (stringFormat != null) {
                extension.StringFormat = stringFormat;
            }
            // The markup extension is evaluated in code with no service provider, so it must not
            // depend on one.
            return extension.ProvideValue(null);
        }

        private static ImageSource LoadImageSource(string source) {
            return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(source);
        }

        private static ViewTappedButtonBehavior CreateTappedBehavior(string commandPath) {
            var behavior = new ViewTappedButtonBehavior();
            // Every tappable view here uses the scale animation and takes its command from the
            // binding context by path.
            behavior.SetValue(ViewTappedButtonBehavior.AnimationTypeProperty, Garvonia.Behaviors.AnimationType.Scale);
            // The path is a plain string, so a misspelt command name binds to nothing and the tap
            // does nothing, with no error.
            behavior.SetBinding(ViewTappedButtonBehavior.CommandProperty, new Binding(commandPath));
            return behavior;
        }

        private Label CreateFieldLabel(string textKey) {
            var label = new Label {
                Style = (Style)GetStaticResource("StandarLabel"),
                Margin = new Thickness(0, 15, 0, 0)
            };
            // Field captions get a trailing colon through the format, e.g. "Comune" is shown
            // followed by ":".
            label.SetBinding(Label.TextProperty, Translate(textKey, "{0}:"));
            return label;
        }

        /// <summary>
        /// The 15-unit top margin matches the caption's in CreateFieldLabel, so each caption lines
        /// up with its bordered field in the same grid row.
        /// </summary>
        private SfBorder CreateEntryBorder(EntryWithoutBorders entry) {
            return new SfBorder {
                Style = (Style)GetStaticResource("StileBorderEntry"),
                Margin = new Thickness(0, 15, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BorderWidth = 0.5,
                Content = entry
            };
        }

        private EntryWithoutBorders CreateEntry(string path, int maxLength) {
            // MaxLength caps typed input per field, e.g. 5 for the postal code and 2 for the
            // province.
            var entry = new EntryWithoutBorders {
                Style = (Style)GetStaticResource("StileEntry"),
                MaxLength = maxLength
            };
            // Entry.Text binds two-way by default, so edits go straight to the view-model property
            // named by path, for example DestinatarioCAP.
            entry.SetBinding(Entry.TextProperty, new Binding(path));
            return entry;
        }
    }
}
