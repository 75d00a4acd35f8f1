/*
 * Builds, in code, the visual tree for one reservation row and returns it as a fresh Grid on each
 * call. Every visible value comes from a binding on the row's binding context: DataOra, Locked,
 * Immagine, Prestazione, Note and Postazione. Fonts, colours and date converters are looked up in
 * Application.Current.Resources while the tree is built, so those keys must already be present and
 * hold values of the cast types. Tapping anywhere on the row runs SelectItemCommand of the
 * enclosing GestionePrenotazioniViewModel and passes it the row's item.
 */
using Garvonia.Converters;
using Garvonia.ViewModels;
using FFImageLoading.Svg.Forms;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class GestionePrenotazioni : ContentPage
    {
        private sealed partial class TemplatePrenotazione
        {
            internal object[] parentValues;
            internal GestionePrenotazioni root;

            /// <summary>
            /// Builds the tree step by step: icon column, date stack, time frame, image, detail
            /// labels, then a separator row. It reads no state of its own and creates new controls
            /// and converters on every call, so returned trees are never shared.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Four star columns share whatever width is left after the fixed 40-unit image
                // column, in ratio 1 : 2 : 2.5 : 5. For a 400-wide row, 360 is split over 10.5
                // stars, giving about 34, 69, 86 and 171. The content spans Auto rows 0 to 2, and
                // row 3 holds only the separator.
                Grid grid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{ Width = GridLength.Star },
                        new ColumnDefinition{ Width = new GridLength(2.0, GridUnitType.Star) },
                        new ColumnDefinition{ Width = new GridLength(2.5, GridUnitType.Star) },
                        new ColumnDefinition{ Width = new GridLength(40.0, GridUnitType.Absolute) },
                        new ColumnDefinition{ Width = new GridLength(5.0, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition{Height = GridLength.Auto},
                        new RowDefinition{Height = GridLength.Auto},
                        new RowDefinition{Height = GridLength.Auto},
                        new RowDefinition{Height = GridLength.Auto}
                    }
                };

                // The recognizer sits on the Grid itself, so a tap on any child that does not
                // handle taps reaches it.
                TapGestureRecognizer tap = new TapGestureRecognizer();
                // FindAncestorBindingContext walks up the visual tree to the first ancestor whose
                // BindingContext is a GestionePrenotazioniViewModel, and binds to that context
                // rather than to the row's item. Without this, the path would be resolved against
                // the item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("SelectItemCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(GestionePrenotazioniViewModel))));
                // The path "." passes the row's own binding context, the item, as the command
                // parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // The lock icon sets no column, so it sits in column 0 with the trash icon
                // declared below.
                SvgCachedImage lucchetto = new SvgCachedImage
                {
                    WidthRequest = 20, HeightRequest = 20,
                    Margin = new Thickness(5, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Source = (ImageSource) new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.lock.svg"),
                };
                // A span of 3 covers the three Auto rows, so the icon is centred against the whole
                // text block and not against one line.
                Grid.SetRowSpan(lucchetto, 3);
                // The lock and the trash icon share one cell. Which one shows depends only on
                // Locked: this icon binds it directly, and the trash icon binds it through
                // NotBooleanConverter.
                lucchetto.SetBinding(VisualElement.IsVisibleProperty, new Binding("Locked"));
                // The tint is stored as a plain Color read once from ColoreIcone, not as a dynamic
                // resource. A later change to that resource does not recolour icons that are
                // already built.
                lucchetto.SetValue(IconTintColorEffect.TintColorProperty, (Color) Application.Current.Resources["ColoreIcone"]);
                grid.Children.Add(lucchetto);

                SvgCachedImage cestino = new SvgCachedImage
                {
                    WidthRequest = 20, HeightRequest = 20,
                    Margin = new Thickness(5, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Source = (ImageSource) new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.garbage.svg"),
                };
                Grid.SetRowSpan(cestino, 3);
                // Binds the same Locked value as the lock icon, passed through
                // NotBooleanConverter.
                cestino.SetBinding(VisualElement.IsVisibleProperty, new Binding("Locked", converter: new NotBooleanConverter()));
                cestino.SetValue(IconTintColorEffect.TintColorProperty, (Color) Application.Current.Resources["ColoreIcone"]);
                grid.Children.Add(cestino);

                StackLayout data = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                };
                // Spans the three content rows in column 1. The weekday, day and month labels
                // stack inside it with no spacing.
                Grid.SetRowSpan(data, 3);
                Grid.SetColumn(data, 1);

                Label giornoSettimana = new Label
                {
                    Margin = new Thickness(5, 0, 2, 0),
                    FontFamily = (string) Application.Current.Resources["HelveticaNeue"],
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = (Color) Application.Current.Resources["ColoreTesto"],
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End,
                };
                // All three date labels bind the same DataOra value. Each one turns it into
                // different text through its own converter from the resources.
                giornoSettimana.SetBinding(Label.TextProperty,
                    new Binding("DataOra", converter: (IValueConverter) Application.Current.Resources["DateTimeOffsetToWeekDayString"]));
                data.Children.Add(giornoSettimana);

                Label giorno = new Label
                {
                    Margin = new Thickness(5, 0, 2, 0),
                    FontFamily = (string) Application.Current.Resources["HelveticaNeue"],
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    TextColor = (Color) Application.Current.Resources["ColoreTesto"],
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.End,
                };
                giorno.SetBinding(Label.TextProperty,
                    new Binding("DataOra", converter: (IValueConverter) Application.Current.Resources["DateTimeOffsetToDayString"]));
                data.Children.Add(giorno);

                Label mese = new Label
                {
                    Margin = new Thickness(5, 0, 2, 0),
                    FontFamily = (string) Application.Current.Resources["HelveticaNeue"],
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = (Color) Application.Current.Resources["ColoreTesto"],
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                };
                mese.SetBinding(Label.TextProperty,
                    new Binding("DataOra", converter: (IValueConverter) Application.Current.Resources["DateTimeOffsetToMonthString"]));
                data.Children.Add(mese);

                grid.Children.Add(data);

                // The transparent Frame has no padding and no shadow. It only wraps and vertically
                // centres the time label in column 2.
                Frame cornice = new Frame
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    HasShadow = false
                };
                Grid.SetRowSpan(cornice, 3);
                Grid.SetColumn(cornice, 2);

                Label ora = new Label
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    FontFamily = (string) Application.Current.Resources["HelveticaNeue"],
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    TextColor = (Color) Application.Current.Resources["ColoreTesto"],
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                };
                // Uses the Large named size, so the time is the most prominent text in the row.
                ora.SetBinding(Label.TextProperty,
                    new Binding("DataOra", converter: (IValueConverter) Application.Current.Resources["DateTimeOffsetToTimeString"]));
                cornice.Content = ora;

                grid.Children.Add(cornice);

                // No static Source is set; the picture comes only from the Immagine binding.
                // DownsampleToViewSize makes the image decode at the 30x30 view size instead of
                // its full size.
                SvgCachedImage immagine = new SvgCachedImage
                {
                    WidthRequest = 30, HeightRequest = 30,
                    Margin = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    DownsampleToViewSize = true,
                };
                Grid.SetRowSpan(immagine, 3);
                // Column 3 is the fixed 40-unit column, so the 30-unit image keeps the same
                // position on every row whatever the text widths.
                Grid.SetColumn(immagine, 3);
                immagine.SetValue(IconTintColorEffect.TintColorProperty, (Color) Application.Current.Resources["ColoreIcone"]);
                immagine.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("Immagine"));
                grid.Children.Add(immagine);

                // The details stack in the widest column, 4, and keeps the default StackLayout
                // spacing between its labels, unlike the date stack.
                StackLayout dettagli = new StackLayout();
                Grid.SetRowSpan(dettagli, 3);
                Grid.SetColumn(dettagli, 4);

                Label prestazione = new Label
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    FontFamily = (string) Application.Current.Resources["HelveticaNeue"],
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    MaxLines = 1,
                    TextColor = (Color) Application.Current.Resources["ColoreTesto"],
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                };
                // MaxLines limits the service label to one line, and StartAndExpand lets it take
                // the free horizontal space in the stack.
                prestazione.SetBinding(Label.TextProperty, new Binding("Prestazione"));
                dettagli.Children.Add(prestazione);

                Label note = new Label
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    FontFamily = (string) Application.Current.Resources["HelveticaNeue"],
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    MaxLines = 1,
                    TextColor = (Color) Application.Current.Resources["ColoreTesto"],
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                };
                note.SetBinding(Label.TextProperty, new Binding("Note"));
                dettagli.Children.Add(note);

                // Of the detail labels, only this one sets TailTruncation, so a long value is cut
                // at the end on its single line.
                Label postazione = new Label
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    FontFamily = (string) Application.Current.Resources["HelveticaNeue"],
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 1,
                    TextColor = (Color) Application.Current.Resources["ColoreTesto"],
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                };
                postazione.SetBinding(Label.TextProperty, new Binding("Postazione"));
                dettagli.Children.Add(postazione);

                grid.Children.Add(dettagli);

                // The 0.5-high bar draws a hairline. Its margins leave 10 units above and 5 below,
                // inside the Auto row that holds it.
                BoxView separatore = new BoxView
                {
                    HeightRequest = 0.5, Margin = new Thickness(0, 10, 0, 5),
                    BackgroundColor = (Color) Application.Current.Resources["ColoreBarraSeparazione"],
                };
                // Placing it in row 3 across all 5 columns runs the line under the full row, below
                // the three content rows.
                Grid.SetRow(separatore, 3);
                Grid.SetColumnSpan(separatore, 5);
                grid.Children.Add(separatore);

                // The Grid is returned as object, holding every control built above. Its bindings
                // resolve once a binding context is assigned to it or inherited.
                return grid;
            }
        }
    }
}
