/*
 * Builds the recurring-booking summary page entirely in code and hands its data and actions to a
 * Prism view model found by the locator. The back icon and the confirm label send taps through
 * ViewTappedButtonBehavior to BackCommand and ConfermaCommand. The four caption and value pairs,
 * the steps bar and the waiting animation all get their content from view model bindings.
 * StepsTemplate creates each step cell on demand and finds its static resources through the
 * ancestor chain it receives from the page.
 */
using System;
using Garvonia.Behaviors;
using Garvonia.Helpers;
using FFImageLoading.Svg.Forms;
using Lottie.Forms;
using Prism.Mvvm;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
namespace Garvonia.Views {
    public partial class PrenotazionePeriodicaConferma : ContentPage {

        /// <summary>
        /// The whole view tree, including the view model autowiring, is set up during construction.
        /// </summary>
        public PrenotazionePeriodicaConferma() {
            InitializeComponent();
        }

        /// <summary>
        /// The summary of a recurring booking: header with back, the steps bar (StepsTemplate), the
        /// services, frequency, weekday and time, and the button that confirms.
        /// </summary>
        private void InitializeComponent() {
            BackgroundColor = (Color)Risorsa("Nero");
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetHasNavigationBar(this, false);

            Grid grigliaPagina = new Grid { Margin = new Thickness(0, -1, 0, 0), BackgroundColor = (Color)Risorsa("ColoreBgPagina") };
            grigliaPagina.Children.Add(new SvgCachedImage { Style = (Style)Risorsa("Sfumatura"), Margin = new Thickness(0, -2, 0, 0) });

            Grid grigliaContenuto = new Grid {
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(100) },
                    new RowDefinition { Height = new GridLength(80) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            Grid intestazione = new Grid {
                ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(50) }
                }
            };
            Grid pulsanteIndietro = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
            pulsanteIndietro.Behaviors.Add(Tap("BackCommand"));
            SvgCachedImage iconaIndietro = new SvgCachedImage { Style = (Style)Risorsa("Back") };
            iconaIndietro.SetValue(SvgCachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.back.svg"));
            pulsanteIndietro.Children.Add(iconaIndietro);
            intestazione.Children.Add(pulsanteIndietro);
            Label titolo = new Label { Style = (Style)Risorsa("Titolo"), Text = Traduzioni.Get("Riepilogo") };
            Grid.SetColumn(titolo, 1);
            intestazione.Children.Add(titolo);
            grigliaContenuto.Children.Add(intestazione);

            StackLayout listaSteps = new StackLayout {
                HeightRequest = 2,
                Margin = new Thickness(10, 30, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(listaSteps, 1);
            listaSteps.SetBinding(BindableLayout.ItemsSourceProperty, "ListaStepsDaVisualizzare");
            DataTemplate templateSteps = new DataTemplate();
            StepsTemplate caricaSteps = new StepsTemplate { parentValues = new object[] { templateSteps, listaSteps, grigliaContenuto, grigliaPagina, this } };
            ((IDataTemplate)templateSteps).LoadTemplate = caricaSteps.LoadDataTemplate;
            BindableLayout.SetItemTemplate(listaSteps, templateSteps);
            grigliaContenuto.Children.Add(listaSteps);

            // Riepilogo: una didascalia e il suo valore per riga
            StackLayout riepilogo = new StackLayout { Margin = new Thickness(30, 30, 30, 0), Spacing = 5 };
            Grid.SetRow(riepilogo, 2);
            foreach (var (chiave, proprieta) in new[] { ("Servizi", "TestoPrestazioni"), ("Frequenza", "TestoFrequenza"), ("Giorno", "TestoGiorno"), ("Ora", "TestoOra") }) {
                riepilogo.Children.Add(new Label {
                    Margin = new Thickness(0, 10, 0, 0),
                    FontFamily = (string)Risorsa("HelveticaNeue"),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = (Color)Risorsa("Giallo"),
                    Text = Traduzioni.Get(chiave)
                });
                Label valore = new Label {
                    FontFamily = (string)Risorsa("HelveticaNeue"),
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = (Color)Risorsa("ColoreTesto")
                };
                valore.SetBinding(Label.TextProperty, proprieta);
                riepilogo.Children.Add(valore);
            }
            grigliaContenuto.Children.Add(riepilogo);

            Label etichettaConferma = new Label {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                FontFamily = (string)Risorsa("HelveticaNeue"),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = (Color)Risorsa("Giallo"),
                Text = Traduzioni.Get("ConfermaPeriodica")
            };
            etichettaConferma.Behaviors.Add(Tap("ConfermaCommand"));
            SfBorder pulsanteConferma = new SfBorder {
                HeightRequest = 70,
                Margin = new Thickness(20, 10, 20, 20),
                BackgroundColor = Color.Transparent,
                BorderColor = (Color)Risorsa("Giallo"),
                BorderWidth = 0.5,
                Content = etichettaConferma
            };
            Grid.SetRow(pulsanteConferma, 3);
            grigliaContenuto.Children.Add(pulsanteConferma);

            AnimationView attesa = new AnimationView { Style = (Style)Risorsa("Waiting") };
            Grid.SetRowSpan(attesa, 4);
            attesa.SetBinding(IsVisibleProperty, "IsWaiting");
            attesa.SetBinding(IsEnabledProperty, "IsWaiting");
            grigliaContenuto.Children.Add(attesa);

            grigliaPagina.Children.Add(grigliaContenuto);
            Content = grigliaPagina;
        }

        /// <summary>
        /// Looks only in the application-wide dictionary, and its indexer throws if the key is
        /// missing; callers cast the result, so a resource of the wrong type throws too.
        /// </summary>
        private static object Risorsa(string chiave) {
            return Application.Current.Resources[chiave];
        }

        /// <summary>
        /// Returns a new behavior on each call, so no two elements share one; the command is bound
        /// by path name.
        /// </summary>
        private static ViewTappedButtonBehavior Tap(string comando) {
            ViewTappedButtonBehavior comportamento = new ViewTappedButtonBehavior { AnimationType = Garvonia.Behaviors.AnimationType.Scale };
            comportamento.SetBinding(ViewTappedButtonBehavior.CommandProperty, comando);
            return comportamento;
        }

        private sealed partial class StepsTemplate {

            /// <summary>
            /// Ancestor chain of the template, steps list, content grid, page grid and page, set
            /// before any item loads.
            /// </summary>
            internal object[] parentValues;
            
            /// <summary>
            /// Called once per item of ListaStepsDaVisualizzare; each cell gets its own grid and
            /// name scope, and its bindings resolve against that step item.
            /// </summary>
            internal object LoadDataTemplate() {
                Grid grid = new Grid();
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                grid.RowSpacing = 0d;
                grid.ColumnSpacing = 0d;
                grid.WidthRequest = 100d;
                grid.Margin = new Thickness(0d, 0d, 0d, 0d);
                // Row 0 fits the 2-unit bar and row 1 takes the rest for the caption.
                grid.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, *");

                BoxView stepBar = new BoxView();
                Grid.SetRow(stepBar, 0);
                stepBar.HeightRequest = 2d;
                // Opacity and colour come from the item, so the view model decides how each step
                // appears.
                stepBar.SetBinding(VisualElement.OpacityProperty, "Opacity");
                stepBar.SetBinding(BoxView.ColorProperty, "Colore");
                grid.Children.Add(stepBar);

                Label description = new Label();
                Grid.SetRow(description, 1);
                description.Margin = new Thickness(0d, 5d, 0d, 0d);
                description.HorizontalTextAlignment = TextAlignment.Center;
                description.FontFamily = (string)ProvideStaticResource("HelveticaNeue", description, grid, Label.FontFamilyProperty, nameScope, 73, 36);
                description.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
                description.LineBreakMode = LineBreakMode.TailTruncation;
                description.MaxLines = 2;
                description.TextColor = (Color)ProvideStaticResource("Giallo", description, grid, Label.TextColorProperty, nameScope, 77, 36);
                description.SetBinding(Label.TextProperty, "Descrizione");
                grid.Children.Add(description);

                return grid;
            }

            /// <summary>
            /// Puts the target and root in front of parentValues, so five ancestors give seven
            /// parents. StaticResourceExtension searches these for the key before application
            /// resources, and throws if the key is not found.
            /// </summary>
            private object ProvideStaticResource(string key, BindableObject target, Grid root, BindableProperty property, INameScope nameScope, int line, int position) {
                object[] parents = new object[parentValues.Length + 2];
                Array.Copy(parentValues, 0, parents, 2, parentValues.Length);
                parents[0] = target;
                parents[1] = root;
                SimpleValueTargetProvider valueTarget = new SimpleValueTargetProvider(parents, property, nameScope);
                XamlServiceProvider serviceProvider = new XamlServiceProvider();
                serviceProvider.Add(typeof(IProvideValueTarget), valueTarget);
                serviceProvider.Add(typeof(IReferenceProvider), valueTarget);
                // Any lookup failure then reports these coordinates.
                serviceProvider.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(new XmlLineInfo(line, position)));
                return new StaticResourceExtension { Key = key }.ProvideValue(serviceProvider);
            }
        }
    }
}
