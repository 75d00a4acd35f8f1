/*
 * Builds, in code, the view for each line of a document shown on DettaglioDocumento. The view is a
 * five-column, four-row grid whose labels bind to a RigaDocumento's Quantita, Descrizione, Prezzo,
 * Sconto and Importo. RigaDocumentoTemplate keeps a reference to the page in root, and its
 * LoadDataTemplate calls the page's LoadRigaDocumentoTemplate. Every label comes from
 * CreaEtichetta, which places it in a grid cell and takes its font family and gold colour from
 * resources found first on the page, then on the application.
 */
using Garvonia.Models;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class DettaglioDocumento : ContentPage
    {
        /// <summary>The item template of the lines' list (InitializeComponent): each line is LoadRigaDocumentoTemplate's view.</summary>
        private sealed class RigaDocumentoTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// Page whose builder LoadDataTemplate calls; it must be set before the template
            /// produces views, or that call throws NullReferenceException.
            /// </summary>
            internal DettaglioDocumento root;

            internal object LoadDataTemplate() => root.LoadRigaDocumentoTemplate();
        }

        private object LoadRigaDocumentoTemplate()
        {
            // Column 0 sizes to the quantity, column 1 takes all remaining width for the
            // description, columns 2 and 3 size to titles and symbols, and column 4 holds values
            // in a fixed 50 units. Rows 0 to 2 carry price, discount and amount, and row 3 the
            // separator.
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0, 0, 0, 5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(50) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var quantita = CreaEtichetta(0, 0, new Thickness(0), LayoutOptions.Center, 25, Color.White);
            // Spanning rows 0 to 2 centres the quantity vertically beside the three value rows.
            Grid.SetRowSpan(quantita, 3);
            quantita.SetBinding(Label.TextProperty, nameof(RigaDocumento.Quantita));
            grid.Children.Add(quantita);

            var descrizione = CreaEtichetta(0, 1, new Thickness(10, 0, 10, 0), LayoutOptions.StartAndExpand,
                Device.GetNamedSize(NamedSize.Small, typeof(Label)), Color.White);
            Grid.SetRowSpan(descrizione, 3);
            descrizione.SetBinding(Label.TextProperty, nameof(RigaDocumento.Descrizione));
            grid.Children.Add(descrizione);

            var prezzoTitolo = CreaEtichetta(0, 2, new Thickness(0), LayoutOptions.Start, Micro(), ColoreOro());
            prezzoTitolo.Text = "Prezzo";
            grid.Children.Add(prezzoTitolo);

            var prezzoValuta = CreaEtichetta(0, 3, new Thickness(5, 0, 0, 0), LayoutOptions.Fill, Micro(), Color.White);
            prezzoValuta.Text = "€";
            grid.Children.Add(prezzoValuta);

            var prezzo = CreaEtichetta(0, 4, new Thickness(5, 0, 5, 0), LayoutOptions.Fill, Micro(), Color.White);
            // The format always gives two decimal places, so a price of 3.5 shows as 3.50, with
            // the decimal separator of the current culture.
            prezzo.SetBinding(Label.TextProperty, nameof(RigaDocumento.Prezzo), stringFormat: "{0:0.00}");
            grid.Children.Add(prezzo);

            var scontoTitolo = CreaEtichetta(1, 2, new Thickness(0), LayoutOptions.Start, Micro(), ColoreOro());
            scontoTitolo.Text = "Sconto";
            grid.Children.Add(scontoTitolo);

            var scontoPercento = CreaEtichetta(1, 3, new Thickness(5, 0, 0, 0), LayoutOptions.Fill, Micro(), Color.White);
            scontoPercento.Text = "%";
            grid.Children.Add(scontoPercento);

            var sconto = CreaEtichetta(1, 4, new Thickness(5, 0, 5, 0), LayoutOptions.Fill, Micro(), Color.White);
            // No format is given here, so the discount appears as its value's default text.
            sconto.SetBinding(Label.TextProperty, nameof(RigaDocumento.Sconto));
            grid.Children.Add(sconto);

            var importoTitolo = CreaEtichetta(2, 2, new Thickness(0), LayoutOptions.Start, Micro(), ColoreOro());
            importoTitolo.Text = "Importo";
            grid.Children.Add(importoTitolo);

            var importoValuta = CreaEtichetta(2, 3, new Thickness(5, 0, 0, 0), LayoutOptions.Fill, Micro(), Color.White);
            importoValuta.Text = "€";
            grid.Children.Add(importoValuta);

            var importo = CreaEtichetta(2, 4, new Thickness(5, 0, 5, 0), LayoutOptions.Start, Micro(), Color.White);
            importo.SetBinding(Label.TextProperty, nameof(RigaDocumento.Importo), stringFormat: "{0:0.00}");
            grid.Children.Add(importo);

            // A 0.5-high line closes each list item, kept 5 units below the text by its top
            // margin.
            var separatore = new BoxView
            {
                HeightRequest = 0.5,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Color = ColoreOro()
            };
            Grid.SetRow(separatore, 3);
            // Spanning all five columns makes the line run across the full width of the item.
            Grid.SetColumnSpan(separatore, 5);
            grid.Children.Add(separatore);

            return grid;
        }

        /// <summary>
        /// The row and column are set as Grid attached properties, so they take effect only once
        /// the label is added to a Grid. The font resource is cast to string, so it must hold text
        /// or be null.
        /// </summary>
        private Label CreaEtichetta(int row, int column, Thickness margin, LayoutOptions horizontal, double fontSize, Color textColor)
        {
            var label = new Label
            {
                Margin = margin,
                HorizontalOptions = horizontal,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)TrovaRisorsa("HelveticaNeue"),
                FontSize = fontSize,
                TextColor = textColor
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// Queried from the platform on each call rather than stored.
        /// </summary>
        private static double Micro()
        {
            return Device.GetNamedSize(NamedSize.Micro, typeof(Label));
        }

        private Color ColoreOro()
        {
            // The cast unboxes, so the resource found must be a Color.
            return (Color)TrovaRisorsa("ColoreTestiOro");
        }

        private object TrovaRisorsa(string key)
        {
            // A key defined on the page wins over the application's. Otherwise the application
            // dictionary's indexer is used, which throws KeyNotFoundException when neither
            // dictionary has the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
