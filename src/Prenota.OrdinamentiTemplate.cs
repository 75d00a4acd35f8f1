/*
 * Builds the view for one tile of the page's sort options: a grid with a small coloured dot, a
 * centred label and a thin white separator on each side, each bound to properties of the item it
 * shows. Tapping the tile runs the page view model's command with that item as the parameter. The
 * nested template class returns a new tile on every call.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class Prenota : ContentPage
    {
        /// <summary>The sort tile (InitializeComponent's OrdinamentiTemplate).</summary>
        private sealed class OrdinamentiTemplate
        {
            internal object[] parentValues;
            internal Prenota root;

            /// <summary>
            /// Each call builds a new view tree, so no tile shares elements or bindings with
            /// another item's tile.
            /// </summary>
            internal object LoadDataTemplate() => CreaOrdinamentoTemplate();
        }

        /// <summary>
        /// The grid has three columns (auto, star, auto) and two rows (auto, star): the separators
        /// fill the outer columns across both rows, and the middle column holds the dot on top and
        /// the label below.
        /// </summary>
        private static View CreaOrdinamentoTemplate()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                WidthRequest = 120,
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
            // The tile's binding context is the item, so the command is looked up on the nearest
            // ancestor context of type PrenotaViewModel.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("OrdinamentoCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(PrenotaViewModel))));
            // The path "." passes the item itself to the command.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tap);

            // A corner radius of half the 5-unit size makes the box a circle.
            var sfera = new BoxView
            {
                WidthRequest = 5,
                HeightRequest = 5,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = new CornerRadius(2.5)
            };
            // With the row left at 0, the dot sits in the auto-height top row above the label.
            Grid.SetColumn(sfera, 1);
            sfera.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColoreSfera"));
            grid.Children.Add(sfera);

            var separatoreSinistro = new BoxView
            {
                WidthRequest = 0.3,
                Margin = new Thickness(0, 2, 0, 2),
                Color = Color.White
            };
            Grid.SetRowSpan(separatoreSinistro, 2);
            // Only the separators follow the item's Opacity value; the dot and label keep full
            // opacity.
            separatoreSinistro.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity"));
            grid.Children.Add(separatoreSinistro);

            var descrizione = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(descrizione, 1);
            Grid.SetColumn(descrizione, 1);
            descrizione.SetBinding(Label.TextColorProperty, new Binding("ColorePeriodo"));
            // Binding paths are case-sensitive, so this lowercase path only resolves if the item's
            // property has exactly this name.
            descrizione.SetBinding(Label.TextProperty, new Binding("descrizione"));
            grid.Children.Add(descrizione);

            var separatoreDestro = new BoxView
            {
                WidthRequest = 0.6,
                Margin = new Thickness(0, 2, 0, 2),
                Color = Color.White
            };
            Grid.SetRowSpan(separatoreDestro, 2);
            Grid.SetColumn(separatoreDestro, 2);
            separatoreDestro.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity"));
            grid.Children.Add(separatoreDestro);

            return grid;
        }
    }
}
