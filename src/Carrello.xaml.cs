/*
 * Builds the shopping cart page, whose CvCarrello list gets an item template written in code. Each
 * row is a grid: an image tile on the left, and the description, unit price, quantity and amount
 * on the right. Caption labels are bound through TranslateExtension, so their text follows the
 * app's translations. Tapping a row passes that row's item to SelectItemCommand on the ancestor
 * CarrelloViewModel. Appearing and disappearing are forwarded to the view model's async hooks, and
 * leaving the page also resets its item-selection flag.
 */
using System;
using Acr.UserDialogs;
using Garvonia.Helpers;
using Garvonia.ViewModels;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Carrello : ContentPage
    {


        /// <summary>
        /// Page chrome and nav bar are set up first, then the row template, then the footer. The
        /// template only describes rows, so nothing is built until items are bound.
        /// </summary>
        public

        Carrello()
        {

            InitializeComponent();
            LayoutUtils.InfoPagina(this);
            LayoutUtils.InitializeNavBar(this);


            // The lambda runs once for each displayed item, so every element below is new for each
            // row, and its bindings resolve against that row's item.
            CvCarrello.ItemTemplate = new DataTemplate(() =>
            {
                // Column 0 is a fixed 80-unit tile and column 1 takes the remaining width. Rows 0
                // to 2 add up to 40+20+20 = 80, matching the tile's height, and row 3 sizes itself
                // to the spacer that separates rows.
                var gRiga = new Grid()
                {
                    RowSpacing = 0,
                    Margin = new Thickness(0, 0, 0, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition() { Width = 80 },
                        new ColumnDefinition() { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition() { Height = 40 },
                        new RowDefinition() { Height = 20 },
                        new RowDefinition() { Height = 20 },
                        new RowDefinition() { Height = GridLength.Auto }
                    }
                };

                var tap = new TapGestureRecognizer();
                // The command is looked up on the nearest ancestor whose BindingContext is a
                // CarrelloViewModel, because the row's own context is the cart item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectItemCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CarrelloViewModel))));
                // Binding to "." passes the whole item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                gRiga.GestureRecognizers.Add(tap);

                // Spans the three content rows so its 80-unit height fills 40+20+20. Only the
                // top-left corner is rounded.
                var boxArticolo = new BoxView() { BackgroundColor = (Color)Application.Current.Resources["ColoreBoxArticolo"], CornerRadius = new CornerRadius(20, 0, 0, 0), HeightRequest = 80, WidthRequest = 80 };
                Grid.SetRowSpan(boxArticolo, 3);
                gRiga.Children.Add(boxArticolo);

                // The 65-unit image is centred over the 80-unit tile, leaving 7.5 units on each
                // side. Downsampling to view size decodes the picture at display size.
                var immagine = new SvgCachedImage() { WidthRequest = 65, HeightRequest = 65, Margin = new Thickness(0, 0, 0, 0), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, DownsampleToViewSize = true };
                Grid.SetRowSpan(immagine, 3);
                immagine.SetBinding(CachedImage.SourceProperty, "Immagine");
                gRiga.Children.Add(immagine);

                var lblDescrizione = new Label() { Margin = new Thickness(10, 0, 0, 0), VerticalOptions = LayoutOptions.Start, FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), TextColor = (Color)Application.Current.Resources["ColoreTesto"] };
                Grid.SetColumn(lblDescrizione, 1);
                lblDescrizione.SetBinding(Label.TextProperty, "Descrizione");
                gRiga.Children.Add(lblDescrizione);

                var stackPrezzo = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 0, Margin = new Thickness(10, 5, 0, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
                Grid.SetRow(stackPrezzo, 1);
                Grid.SetColumn(stackPrezzo, 1);

                var lblPrezzo = new Label() { Margin = new Thickness(0, 0, 5, 0), VerticalOptions = LayoutOptions.Start, FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = (Color)Application.Current.Resources["ColoreTesto"] };
                // The caption is a translation binding for the key Prezzo, not a fixed string.
                lblPrezzo.SetBinding(Label.TextProperty, Traduzione("Prezzo"));
                stackPrezzo.Children.Add(lblPrezzo);

                var lblValorePrezzo = new Label() { FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = (Color)Application.Current.Resources["Giallo"] };
                // The unit price; the amount line below binds the row's "Importo".
                lblValorePrezzo.SetBinding(Label.TextProperty, "Prezzo", stringFormat: "{0:0.00}");
                stackPrezzo.Children.Add(lblValorePrezzo);

                var lblEuroPrezzo = new Label() { FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = (Color)Application.Current.Resources["Giallo"] };
                lblEuroPrezzo.SetBinding(Label.TextProperty, Traduzione("SimboloEuro"));
                stackPrezzo.Children.Add(lblEuroPrezzo);

                gRiga.Children.Add(stackPrezzo);

                // Quantity and amount sit side by side in row 2. The quantity block carries its
                // own 10-unit left margin, and the amount caption adds another 10 units before
                // itself.
                var stackQuantitaImporto = new StackLayout() { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 5, 0, 0) };
                Grid.SetRow(stackQuantitaImporto, 2);
                Grid.SetColumn(stackQuantitaImporto, 1);

                var stackQuantita = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 0, Margin = new Thickness(10, 0, 0, 0) };

                var lblQuantita = new Label() { FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = (Color)Application.Current.Resources["ColoreTesto"] };
                lblQuantita.SetBinding(Label.TextProperty, Traduzione("QuantitaBreve"));
                stackQuantita.Children.Add(lblQuantita);

                var lblValoreQuantita = new Label() { Margin = new Thickness(5, 0, 0, 0), FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = (Color)Application.Current.Resources["Giallo"] };
                lblValoreQuantita.SetBinding(Label.TextProperty, "Quantita");
                stackQuantita.Children.Add(lblValoreQuantita);

                stackQuantitaImporto.Children.Add(stackQuantita);

                var stackImporto = new StackLayout() { Orientation = StackOrientation.Horizontal, Spacing = 0 };

                var lblImporto = new Label() { Margin = new Thickness(10, 0, 5, 0), FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = (Color)Application.Current.Resources["ColoreTesto"] };
                lblImporto.SetBinding(Label.TextProperty, Traduzione("Importo"));
                stackImporto.Children.Add(lblImporto);

                var lblValoreImporto = new Label() { FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = (Color)Application.Current.Resources["Giallo"] };
                // Two decimals, so 12.5 shows as 12.50. The currency symbol follows as its own
                // translated label.
                lblValoreImporto.SetBinding(Label.TextProperty, "Importo", stringFormat: "{0:0.00}");
                stackImporto.Children.Add(lblValoreImporto);

                var lblEuroImporto = new Label() { FontFamily = (string)Application.Current.Resources["HelveticaNeue"], FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = (Color)Application.Current.Resources["Giallo"] };
                lblEuroImporto.SetBinding(Label.TextProperty, Traduzione("SimboloEuro"));
                stackImporto.Children.Add(lblEuroImporto);

                stackQuantitaImporto.Children.Add(stackImporto);

                gRiga.Children.Add(stackQuantitaImporto);

                // Transparent 20-unit spacer across both columns in the auto-sized row 3, which
                // gives the gap between cart rows.
                var boxSpaziatore = new BoxView() { HeightRequest = 20, BackgroundColor = Color.Transparent };
                Grid.SetRow(boxSpaziatore, 3);
                Grid.SetColumnSpan(boxSpaziatore, 2);

                gRiga.Children.Add(boxSpaziatore);

                return gRiga;
            });




            LayoutUtils.InitializeFooter(this);

        }

        /// <summary>
        /// Creates a TranslateExtension for the key and returns the binding it provides. It passes
        /// a null service provider, so it relies on the extension building that binding without
        /// one.
        /// </summary>
        static BindingBase Traduzione(string chiave)
        {
            return new TranslateExtension() { Text = chiave }.ProvideValue(null);
        }

        /// <summary>
        /// The base call runs first, then the view model's OnAppearingAsync is awaited. The cast
        /// requires BindingContext to be a non-null CarrelloViewModel.
        /// </summary>
        protected override async void OnAppearing()
        {


            base.OnAppearing();
            await ((CarrelloViewModel)this.BindingContext).OnAppearingAsync();
        }

        /// <summary>
        /// The view model's _isSelectingItem flag is reset synchronously, before
        /// OnDisappearingAsync is awaited. It is therefore false on leaving whatever that call does
        /// or however long it takes.
        /// </summary>
        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            ((CarrelloViewModel)this.BindingContext)._isSelectingItem = false;

            await ((CarrelloViewModel)this.BindingContext).OnDisappearingAsync();

        }

    }
}
