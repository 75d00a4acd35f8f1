/*
 * Builds the cell shown for each step: a 100-wide grid with a 2-high coloured bar above a centred
 * description of up to two lines. Its bar and label are bound to the properties of a Step.
 * StepsTemplate.LoadDataTemplate creates a new template on each call and returns one materialised
 * cell.
 */
using Garvonia.Models;
using Garvonia.Services;
using Garvonia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Prenota : ContentPage
    {
        /// <summary>The step cell (InitializeComponent's StepsTemplate).</summary>
        private sealed class StepsTemplate
        {
            internal object[] parentValues;
            internal Prenota root;

            /// <summary>
            /// Nothing is cached, so each call builds a new DataTemplate and returns a new grid.
            /// </summary>
            internal object LoadDataTemplate() => CreateStepTemplate().CreateContent();
        }

        private static DataTemplate CreateStepTemplate()
        {
            // The factory runs once per CreateContent call, so cells never share controls.
            return new DataTemplate(() =>
            {
                // The Auto row takes the bar's height of 2, and the Star row gives all remaining
                // height to the description.
                var grid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    WidthRequest = 100,
                    Margin = new Thickness(0, 0, 0, 0),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Star }
                    }
                };

                var bar = new BoxView
                {
                    HeightRequest = 2
                };
                Grid.SetRow(bar, 0);
                // Paths resolve against the cell's BindingContext, so the bar shows the opacity
                // and colour held by the bound Step.
                bar.SetBinding(VisualElement.OpacityProperty, nameof(Step.Opacity));
                bar.SetBinding(BoxView.ColorProperty, nameof(Step.Colore));
                grid.Children.Add(bar);

                // With MaxLines at 2 and tail truncation, longer descriptions end in an ellipsis
                // after the second line.
                var description = new Label
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2
                };
                Grid.SetRow(description, 1);
                // These are dynamic resource lookups, so font and colour follow later changes to
                // those resource keys.
                description.SetDynamicResource(Label.FontFamilyProperty, "HelveticaNeue");
                description.SetDynamicResource(Label.TextColorProperty, "Giallo");
                description.SetBinding(Label.TextProperty, nameof(Step.Descrizione));
                grid.Children.Add(description);

                return grid;
            });
        }
    }
}
