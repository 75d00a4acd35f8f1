using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
namespace Garvonia.Views {
    public partial class PrenotazionePeriodicaConferma : global::Xamarin.Forms.ContentPage {
        
        private sealed partial class am {
            
            /// <summary>
            /// Builds one progress-step cell: a fixed 100-unit-wide grid with the coloured bar on
            /// top and its caption underneath, bound to the item's Opacity, Colore and Descrizione.
            /// </summary>
            internal object LoadDataTemplate() {
                Grid grid = new Grid();
                NameScope nameScope = new NameScope();
                // The grid gets its own name scope so that names inside each templated cell stay
                // separate from other cells.
                NameScope.SetNameScope(grid, nameScope);
                grid.RowSpacing = 0d;
                grid.ColumnSpacing = 0d;
                grid.WidthRequest = 100d;
                grid.Margin = new Thickness(0d, 0d, 0d, 0d);
                // The Auto row lets the bar row take exactly the bar's 2-unit height; the star row
                // gives the caption the rest.
                grid.RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, *");

                BoxView stepBar = new BoxView();
                Grid.SetRow(stepBar, 0);
                stepBar.HeightRequest = 2d;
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
            /// Resolves a static resource by key the way the XAML loader would. The parent chain
            /// starts with the target and root so that lookup walks up from this element through
            /// parentValues.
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
                // The line and position go into line info, so a missing key reports a location.
                serviceProvider.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(new XmlLineInfo(line, position)));
                StaticResourceExtension resource = new StaticResourceExtension { Key = key };
                return ((IMarkupExtension)resource).ProvideValue(serviceProvider);
            }
        }
    }
}
