/*
 * Builds the per-item template for a bound collection. Each item becomes a grid 120 units wide: a
 * coloured dot sits above its description text, with a white bar on each side. Tapping the cell
 * sends the item itself to SelectOrdinamentoCommand on the nearest ancestor
 * ListinoPrestazioniViewModel. The dot colour, text colour, text and bar opacity all come from the
 * item's own properties.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views
{    
    public partial class ListinoPrestazioni : ContentPage
    {
        /// <summary>
        /// The method is static and the lambda captures no page state. The factory runs once per
        /// realised item, so each item gets its own grid and gesture recognizer.
        /// </summary>
        private static DataTemplate CreateOrdinamentoTemplate()
        {
            return new DataTemplate(() =>
            {
                // Columns 0 and 2 are Auto, so they shrink to the separator widths and leave the
                // Star column 1 for the dot and label. Row 0 is Auto to fit the 5-unit dot, and
                // row 1 takes the remaining height for the text.
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    WidthRequest = 120,
                    HeightRequest = 0,
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Star }
                    }
                };

                var tap = new TapGestureRecognizer();
                // The cell's own BindingContext is the item, so the command is found on an
                // ancestor binding context of the view model type. Without such an ancestor the
                // Command stays null and taps have no effect.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                    "SelectOrdinamentoCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ListinoPrestazioniViewModel))));
                // The path "." passes the whole bound item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // A CornerRadius of half the 5-unit side makes the square draw as a circle.
                var sfera = new BoxView
                {
                    WidthRequest = 5,
                    HeightRequest = 5,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 2.5
                };
                Grid.SetColumn(sfera, 1);
                // Binding paths are plain strings matched against item property names. Renaming
                // ColoreSfera, Opacity, ColorePeriodo or descrizione on the item breaks these
                // bindings without any compile error.
                sfera.SetBinding(VisualElement.BackgroundColorProperty, "ColoreSfera");
                grid.Children.Add(sfera);

                var separatoreSinistro = new BoxView
                {
                    WidthRequest = 0.3,
                    Margin = new Thickness(0, 2, 0, 2),
                    Color = Color.White
                };
                // With no column set it sits in column 0. Spanning both rows gives it the full
                // cell height, minus the 2-unit top and bottom margins.
                Grid.SetRowSpan(separatoreSinistro, 2);
                separatoreSinistro.SetBinding(VisualElement.OpacityProperty, "Opacity");
                grid.Children.Add(separatoreSinistro);

                var descrizione = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(descrizione, 1);
                Grid.SetColumn(descrizione, 1);
                descrizione.SetDynamicResource(Label.FontFamilyProperty, "HelveticaNeue");
                descrizione.SetBinding(Label.TextColorProperty, "ColorePeriodo");
                descrizione.SetBinding(Label.TextProperty, "descrizione");
                grid.Children.Add(descrizione);

                var separatoreDestro = new BoxView
                {
                    WidthRequest = 0.6,
                    Margin = new Thickness(0, 2, 0, 2),
                    Color = Color.White
                };
                // This mirrors the left bar in column 2 at twice its width.
                Grid.SetRowSpan(separatoreDestro, 2);
                Grid.SetColumn(separatoreDestro, 2);
                separatoreDestro.SetBinding(VisualElement.OpacityProperty, "Opacity");
                grid.Children.Add(separatoreDestro);

                return grid;
            });
        }
    }
}
