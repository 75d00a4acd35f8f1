/*
 * Builds a reusable row template that lays out a RigaDocumento's quantity, description, price,
 * discount and amount in one five-column grid row. Each label binds to one property by name, and
 * the values come from whatever object becomes the cell's BindingContext.
 */
using Garvonia.Models;
using Garvonia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    public partial class DettaglioDocumento : ContentPage
    {
        internal static DataTemplate CreaRigaTemplate()
        {
            // The factory lambda runs once for each cell the template creates, so every row gets
            // its own grid and labels rather than sharing one set of views.
            return new DataTemplate(() =>
            {
                // Only the description column is Star, so it takes the leftover width while the
                // other four size to their content.
                var griglia = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var quantita = new Label();
                // No converter or StringFormat is set, so each value appears in its default text
                // form.
                quantita.SetBinding(Label.TextProperty, nameof(RigaDocumento.Quantita));

                var descrizione = new Label();
                descrizione.SetBinding(Label.TextProperty, nameof(RigaDocumento.Descrizione));

                var prezzo = new Label();
                prezzo.SetBinding(Label.TextProperty, nameof(RigaDocumento.Prezzo));

                var sconto = new Label();
                sconto.SetBinding(Label.TextProperty, nameof(RigaDocumento.Sconto));

                var importo = new Label();
                importo.SetBinding(Label.TextProperty, nameof(RigaDocumento.Importo));

                // These column indexes must follow the order of the column definitions above, and
                // every label sits in row 0.
                griglia.Children.Add(quantita, 0, 0);
                griglia.Children.Add(descrizione, 1, 0);
                griglia.Children.Add(prezzo, 2, 0);
                griglia.Children.Add(sconto, 3, 0);
                griglia.Children.Add(importo, 4, 0);

                return new ViewCell { View = griglia };
            });
        }
    }
}
