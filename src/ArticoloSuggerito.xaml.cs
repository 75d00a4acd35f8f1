/*
 * Fills the bindable layout ListaPagamentoMerce with a template built in code. The constructor
 * loads the XAML first, then sets the template. For each item, the template makes a grid with
 * three columns and two rows. The grid holds a coloured dot, two thin side bars and a centred
 * label, each bound to the item's properties. Tapping the grid runs the nearest
 * ArticoloSuggeritoViewModel's select command, with the item as the parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garvonia.Models;
using Garvonia.ViewModels;

namespace Garvonia.Views
{
    public partial class ArticoloSuggerito : ContentPage
    {
        public ArticoloSuggerito()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because ListaPagamentoMerce is only
            // assigned inside that call.
            BindableLayout.SetItemTemplate(ListaPagamentoMerce, CreateOrdinamentoTemplate());
        }

        private DataTemplate CreateOrdinamentoTemplate()
        {
            // The factory runs once per item, so every item gets its own grid, gesture recognizer
            // and bindings.
            return new DataTemplate(() =>
            {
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
                // Each grid's BindingContext is its data item, so the command is found by walking
                // up to the first ancestor whose BindingContext is an ArticoloSuggeritoViewModel.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("SelectPagamentoMerceCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ArticoloSuggeritoViewModel))));
                // The path "." passes the whole item, not one of its properties.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                // A corner radius of 2.5, half of the 5-unit size, turns the box into a circle.
                var sfera = new BoxView
                {
                    WidthRequest = 5,
                    HeightRequest = 5,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = new CornerRadius(2.5)
                };
                // The row is left at its default, so the dot sits in row 0 of the middle column.
                Grid.SetColumn(sfera, 1);
                sfera.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColoreSfera"));
                grid.Children.Add(sfera);

                var stanghettaSinistra = new BoxView
                {
                    WidthRequest = 0.3,
                    Margin = new Thickness(0, 2, 0, 2)
                };
                // The column is left at its default of 0, so this bar runs down the left edge
                // across both rows.
                Grid.SetRowSpan(stanghettaSinistra, 2);
                stanghettaSinistra.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity"));
                stanghettaSinistra.Color = (Color)LookupResource("ColoreStanghetta");
                grid.Children.Add(stanghettaSinistra);

                var descrizione = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = (string)LookupResource("HelveticaNeue")
                };
                Grid.SetRow(descrizione, 1);
                Grid.SetColumn(descrizione, 1);
                descrizione.SetBinding(Label.TextColorProperty, new Binding("ColorePeriodo"));
                // Binding paths are case-sensitive, so the item needs a property spelled exactly
                // "descrizione".
                descrizione.SetBinding(Label.TextProperty, new Binding("descrizione"));
                grid.Children.Add(descrizione);

                var stanghettaDestra = new BoxView
                {
                    WidthRequest = 0.6,
                    Margin = new Thickness(0, 2, 0, 2)
                };
                Grid.SetRowSpan(stanghettaDestra, 2);
                Grid.SetColumn(stanghettaDestra, 2);
                stanghettaDestra.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity"));
                stanghettaDestra.Color = (Color)LookupResource("ColoreStanghetta");
                grid.Children.Add(stanghettaDestra);

                return grid;
            });
        }

        /// <summary>
        /// Keys in the page's own Resources take priority over application-level ones; a key
        /// missing from both makes the application dictionary's indexer throw.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
