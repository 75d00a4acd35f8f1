/*
 * Builds in code the visual tree for one article row: a grid with an image cell on the left, a
 * description with a sale badge in the middle, and prices on the right. LoadDataTemplate puts the
 * elements together and relies on two static helpers. CreateLabel gives labels a named font size
 * and resource-driven font and colour. CreatePriceRow makes horizontal rows whose visibility comes
 * from a binding the caller passes in. Except for the tap command, every binding reads from the
 * row's own binding context, which is the article.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Svg.Forms;
using Garvonia.Converters;
using Garvonia.ViewModels;

namespace Garvonia.Views
{
	[XamlFilePath("Views\\ecommerce\\ListinoArticoli.xaml")]
	public partial class ListinoArticoli : ContentPage
	{
		private sealed partial class ArticoliItemTemplate
		{
			internal object[] parentValues;
			internal ListinoArticoli root;

			internal object LoadDataTemplate()
			{
				// The middle column takes whatever width is left after the fixed 85 and 100
				// columns. Children added without Grid.SetRow or SetColumn go to row 0, column 0,
				// so the box, the indicator and the image all share the left cell.
				var grid = new Grid
				{
					RowSpacing = 0.0,
					ColumnSpacing = 0.0,
					Margin = new Thickness(0.0, 0.0, 0.0, 0.0),
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(85) },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = new GridLength(100) }
					},
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(80) },
						new RowDefinition { Height = new GridLength(20) }
					}
				};

				var tap = new TapGestureRecognizer();
				// The row's context is the article, so the command is looked up on the nearest
				// ancestor whose context is a ListinoArticoliViewModel. The "." parameter binding
				// then passes the tapped article to SelectItemCommand.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectItemCommand",
					source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ListinoArticoliViewModel))));
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				grid.GestureRecognizers.Add(tap);

				var box = new BoxView
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = new CornerRadius(20, 0, 0, 0)
				};
				// A dynamic resource stays linked to its key, so replacing "ColoreBoxArticolo"
				// later recolours rows that already exist.
				box.SetDynamicResource(VisualElement.BackgroundColorProperty, "ColoreBoxArticolo");
				grid.Children.Add(box);

				var indicator = new ActivityIndicator
				{
					WidthRequest = 10.0,
					HeightRequest = 10.0,
					VerticalOptions = LayoutOptions.Center,
					Color = new Color(0.7568627595901489, 0.5843137502670288, 0.33725491166114807, 1.0)
				};
				// The indicator spins only while IsVisibleActivityIndicator is true. It sits in
				// the same cell as the image, underneath it because it is added first.
				indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsVisibleActivityIndicator"));
				grid.Children.Add(indicator);

				var image = new Image
				{
					WidthRequest = 65.0,
					HeightRequest = 65.0,
					Margin = new Thickness(0.0, 0.0, 0.0, 0.0),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				image.SetBinding(Image.SourceProperty, new Binding("Immagine"));
				// The image is wrapped in a PancakeView and lands in the default cell (0,0). It is
				// drawn above the box and the indicator because it is added after them.
				grid.Children.Add(new Xamarin.Forms.PancakeView.PancakeView
				{
					WidthRequest = 65.0,
					HeightRequest = 65.0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Content = image
				});

				var descriptionGrid = new Grid
				{
					Margin = new Thickness(5.0, 0.0, 0.0, 0.0),
					VerticalOptions = LayoutOptions.StartAndExpand,
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Star },
						new RowDefinition { Height = GridLength.Auto }
					}
				};
				// In this inner grid the star row holds the description and the auto row holds the
				// badge, which Grid.SetRow puts in row 1.
				Grid.SetColumn(descriptionGrid, 1);

				var description = CreateLabel(NamedSize.Medium, "ColoreTesto");
				description.FontAttributes = FontAttributes.None;
				description.LineBreakMode = LineBreakMode.TailTruncation;
				// Text longer than two lines is cut off with an ellipsis at the end.
				description.MaxLines = 2;
				description.SetBinding(Label.TextProperty, new Binding("Descrizione"));
				descriptionGrid.Children.Add(description);

				// The badge is an embedded SVG, downsampled to its 30x30 size, and it is shown
				// only while InOfferta is true.
				var saleBadge = new SvgCachedImage
				{
					WidthRequest = 30.0,
					HeightRequest = 30.0,
					Margin = new Thickness(0.0, 0.0, 0.0, 0.0),
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Start,
					DownsampleToViewSize = true,
					Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Garvonia.Resources.onsaleyellow.svg")
				};
				Grid.SetRow(saleBadge, 1);
				saleBadge.SetBinding(VisualElement.IsVisibleProperty, new Binding("InOfferta"));
				descriptionGrid.Children.Add(saleBadge);
				grid.Children.Add(descriptionGrid);

				var prices = new StackLayout
				{
					Spacing = 5.0,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.StartAndExpand
				};
				Grid.SetColumn(prices, 2);

				// The normal price row shows when InOfferta is false, and the offer and old-price
				// rows show when it is true. For example, InOfferta true, PrezzoVenditaInOfferta 8
				// and PrezzoVendita 10 show "8.00 €" above a smaller, struck-through "10.00 €".
				var notBoolean = new NotBooleanConverter();
				var normalPrice = CreatePriceRow(new Binding("InOfferta", converter: notBoolean), false);
				var normalPriceLabel = CreateLabel(NamedSize.Medium, "Giallo");
				normalPriceLabel.SetBinding(Label.TextProperty, new Binding("PrezzoVendita", stringFormat: "{0:##0.00}"));
				normalPrice.Children.Add(normalPriceLabel);
				var normalCurrency = CreateLabel(NamedSize.Medium, "Giallo");
				normalCurrency.Text = " €";
				normalPrice.Children.Add(normalCurrency);
				prices.Children.Add(normalPrice);

				var offerPrice = CreatePriceRow(new Binding("InOfferta"), true);
				var offerPriceLabel = CreateLabel(NamedSize.Medium, "Giallo");
				offerPriceLabel.SetBinding(Label.TextProperty, new Binding("PrezzoVenditaInOfferta", stringFormat: "{0:##0.00}"));
				offerPrice.Children.Add(offerPriceLabel);
				var offerCurrency = CreateLabel(NamedSize.Medium, "Giallo");
				offerCurrency.Text = " €";
				offerPrice.Children.Add(offerCurrency);
				prices.Children.Add(offerPrice);

				var oldPrice = CreatePriceRow(new Binding("InOfferta"), true);
				var oldPriceLabel = CreateLabel(NamedSize.Micro, "ColoreTestoStrikethrough");
				oldPriceLabel.TextDecorations = TextDecorations.Strikethrough;
				// The struck-through old price uses the format "##0.00", as the price labels above, so 5
				// shows as "5.00" and 1234.5 as "1234.50".
				oldPriceLabel.SetBinding(Label.TextProperty, new Binding("PrezzoVendita", stringFormat: "{0:##0.00}"));
				oldPrice.Children.Add(oldPriceLabel);
				var oldCurrency = CreateLabel(NamedSize.Micro, "ColoreTestoStrikethrough");
				oldCurrency.Text = " €";
				oldPrice.Children.Add(oldCurrency);
				prices.Children.Add(oldPrice);

				grid.Children.Add(prices);

				// This empty grid fills the 20-unit second row across all three columns.
				var footer = new Grid();
				Grid.SetRow(footer, 1);
				Grid.SetColumnSpan(footer, 3);
				grid.Children.Add(footer);

				return grid;
			}

			/// <summary>
			/// The font size comes from the platform's named size for Label. The font family and
			/// text colour go through resource keys, so callers pass only the colour key.
			/// </summary>
			private static Label CreateLabel(NamedSize size, string colorKey)
			{
				var label = new Label
				{
					FontSize = Device.GetNamedSize(size, typeof(Label))
				};
				label.SetDynamicResource(Label.FontFamilyProperty, "HelveticaNeue");
				label.SetDynamicResource(Label.TextColorProperty, colorKey);
				return label;
			}

			/// <summary>
			/// With zero spacing the amount and the " €" label sit right next to each other. The
			/// binding the caller passes in decides when the row is visible, and only the
			/// offer-price rows ask for vertical centring.
			/// </summary>
			private static StackLayout CreatePriceRow(Binding visibility, bool centered)
			{
				var row = new StackLayout
				{
					Spacing = 0.0,
					Margin = new Thickness(0.0, 0.0, 0.0, 0.0),
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Orientation = StackOrientation.Horizontal
				};
				if (centered)
				{
					row.VerticalOptions = LayoutOptions.Center;
				}
				row.SetBinding(VisualElement.IsVisibleProperty, visibility);
				return row;
			}
		}
	}
}
