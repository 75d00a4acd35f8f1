/*
 * Builds in code the view for one row of the Prenota page's services list, with every visible
 * value bound to the row item's properties rather than set directly.
 * PrestazioniTemplate.LoadDataTemplate calls CreatePrestazioneView, which assembles a four-column
 * Grid and uses the private static helpers for the service images, the styled labels, the embedded
 * SVG sources and the keyed text bindings. The helpers share no state, so each call returns an
 * independent tree. Taps on the row go up to the page's PrenotaViewModel with the row's own item
 * as the parameter.
 */
using System;
using Garvonia.Converters;
using Garvonia.Helpers;
using Garvonia.ViewModels;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;


namespace Garvonia.Views
{
    [XamlFilePath("Views\\Prenotazione\\Prenota.xaml")]
    public partial class Prenota : ContentPage
    {
        /// <summary>The row of the services list (InitializeComponent's PrestazioniTemplate).</summary>
        private sealed class PrestazioniTemplate
        {
            internal object[] parentValues;
            internal Prenota root;

            /// <summary>
            /// Ignores the two fields above and returns a newly built row on each call, so rows
            /// never share controls.
            /// </summary>
            internal object LoadDataTemplate() => CreatePrestazioneView();
        }

        /// <summary>
        /// Columns from left to right are a 5-unit strip, a 50-unit image column, a star column for
        /// the text and an Auto column sized to the price. Children with no Grid.SetColumn call go
        /// into column 0.
        /// </summary>
        private static View CreatePrestazioneView()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5) },
                    new ColumnDefinition { Width = new GridLength(50) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            // The tap is attached to the whole grid, so a tap anywhere on the row fires it.
            var tap = new TapGestureRecognizer();
            // The binding source walks up the visual tree to the first ancestor whose
            // BindingContext is a PrenotaViewModel and reads its SelectItemCommand. The row's own
            // BindingContext is the item, which has no such command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectItemCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(PrenotaViewModel))));
            // The "." path passes the whole bound item as the command parameter, not one of its
            // properties.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(tap);

            var activeDot = new Ellipse
            {
                WidthRequest = 5,
                HeightRequest = 5,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Fill = new SolidColorBrush(Color.FromHex("#C19556"))
            };
            // Shown only when the item's Attivo property is true.
            activeDot.SetBinding(VisualElement.IsVisibleProperty, "Attivo");
            grid.Children.Add(activeDot);

            var packageIcon = new SvgCachedImage
            {
                WidthRequest = 10,
                HeightRequest = 10,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Source = ResourceSource("resource://Garvonia.Resources.package.svg")
            };
            packageIcon.SetBinding(VisualElement.IsVisibleProperty, "Pacchetto");
            grid.Children.Add(packageIcon);

            // Two copies of the same Immagine source sit in column 1 with different tints. Their
            // visibility is driven by Attivo, directly for the gold copy and through
            // NotBooleanConverter for the white one.
            var inactiveImage = CreateServiceImage("#FFFFFF");
            inactiveImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("Attivo", converter: new NotBooleanConverter()));
            grid.Children.Add(inactiveImage);

            var activeImage = CreateServiceImage("#C19556");
            activeImage.SetBinding(VisualElement.IsVisibleProperty, "Attivo");
            grid.Children.Add(activeImage);

            var descriptionLayout = new StackLayout
            {
                Margin = new Thickness(0, 15, 0, 15),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(descriptionLayout, 2);

            var descriptionLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.End,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2
            };
            // A dynamic resource is looked up by key at runtime and follows later changes to that
            // resource.
            descriptionLabel.SetDynamicResource(Label.FontFamilyProperty, "HelveticaNeue");
            descriptionLabel.SetBinding(Label.TextColorProperty, "ColoreTesto");
            // The description takes at most two lines and is cut with an ellipsis at the tail of
            // the second.
            descriptionLabel.SetBinding(Label.TextProperty, "Descrizione");
            descriptionLayout.Children.Add(descriptionLabel);

            var durationLayout = new StackLayout
            {
                Spacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            // The duration row's visibility depends on NMinuti through
            // MoreThanZeroToBoolConverter.
            durationLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("NMinuti", converter: new MoreThanZeroToBoolConverter()));

            var clockIcon = new SvgCachedImage
            {
                WidthRequest = 10,
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.Start,
                Source = ResourceSource("resource://Garvonia.Resources.clock.svg")
            };
            // The white and gold clocks use the same Attivo pairing as the two service images.
            clockIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("Attivo", converter: new NotBooleanConverter()));
            clockIcon.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = "#FFFFFF" });
            durationLayout.Children.Add(clockIcon);

            var clockGoldIcon = new SvgCachedImage
            {
                WidthRequest = 10,
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.Start,
                Source = ResourceSource("resource://Garvonia.Resources.clockgold.svg")
            };
            clockGoldIcon.SetBinding(VisualElement.IsVisibleProperty, "Attivo");
            durationLayout.Children.Add(clockGoldIcon);

            var durationLabel = CreateLabel(NamedSize.Micro);
            durationLabel.VerticalTextAlignment = TextAlignment.Start;
            // The format turns NMinuti 30 into the text "30 min.".
            durationLabel.SetBinding(Label.TextProperty, new Binding("NMinuti", stringFormat: "{0} min."));
            durationLayout.Children.Add(durationLabel);

            descriptionLayout.Children.Add(durationLayout);
            grid.Children.Add(descriptionLayout);

            // The labels are laid out in order as Translate("Da"), Prezzo, Translate("A"),
            // PrezzoMax and then the currency key. The three PrezzoMax-bound labels share one
            // visibility binding, so they appear or disappear together.
            var priceLayout = new StackLayout
            {
                Spacing = 5,
                Margin = new Thickness(0, 15, 0, 15),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(priceLayout, 3);
            // This binding covers the whole price block. Its visibility depends on Prezzo, while
            // the range labels inside it depend on PrezzoMax.
            priceLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Prezzo", converter: new MoreThanZeroToBoolConverter()));

            var fromLabel = CreateLabel(NamedSize.Small);
            fromLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PrezzoMax", converter: new MoreThanZeroToBoolConverter()));
            fromLabel.SetBinding(Label.TextProperty, Translate("Da"));
            priceLayout.Children.Add(fromLabel);

            var priceLabel = CreateLabel(NamedSize.Medium);
            priceLabel.SetBinding(Label.TextProperty, "Prezzo");
            priceLayout.Children.Add(priceLabel);

            var toLabel = CreateLabel(NamedSize.Small);
            toLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PrezzoMax", converter: new MoreThanZeroToBoolConverter()));
            toLabel.SetBinding(Label.TextProperty, Translate("A"));
            priceLayout.Children.Add(toLabel);

            var maxPriceLabel = CreateLabel(NamedSize.Medium);
            maxPriceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PrezzoMax", converter: new MoreThanZeroToBoolConverter()));
            maxPriceLabel.SetBinding(Label.TextProperty, "PrezzoMax");
            priceLayout.Children.Add(maxPriceLabel);

            var currencyLabel = CreateLabel(NamedSize.Medium);
            currencyLabel.SetBinding(Label.TextProperty, Translate("SimboloEuro"));
            priceLayout.Children.Add(currencyLabel);

            grid.Children.Add(priceLayout);
            return grid;
        }

        /// <summary>
        /// Returns a 55×55 image in column 1 that loads its source from Immagine and recolours it
        /// with a solid tint of the given hex color.
        /// </summary>
        private static SvgCachedImage CreateServiceImage(string tintColor)
        {
            var image = new SvgCachedImage
            {
                WidthRequest = 55,
                HeightRequest = 55,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(image, 1);
            image.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "Immagine");
            image.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = tintColor });
            return image;
        }

        private static Label CreateLabel(NamedSize size)
        {
            // Device.GetNamedSize turns the named size into a platform font size for Label.
            var label = new Label { FontSize = Device.GetNamedSize(size, typeof(Label)) };
            label.SetDynamicResource(Label.FontFamilyProperty, "HelveticaNeue");
            // Every label made here takes its text color from the item's ColoreTesto, like the
            // description label.
            label.SetBinding(Label.TextColorProperty, "ColoreTesto");
            return label;
        }

        private static ImageSource ResourceSource(string resource)
        {
            return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(resource);
        }

        private static BindingBase Translate(string key)
        {
            // ProvideValue is called with no service provider, and its result is used directly as
            // a binding for the label's Text.
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
