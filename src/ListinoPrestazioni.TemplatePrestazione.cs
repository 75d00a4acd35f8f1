/*
 * Builds the item template for the service price list, binding each item's texts, optional photo
 * and three alternative price panels to a Prestazione and wiring the whole cell to a command on
 * the page's view model. CreaTemplatePrestazione looks up the currency converter once, then
 * returns a DataTemplate whose factory builds a fresh view tree for every item. Which photo and
 * price panels appear is left to the item's boolean properties.
 */
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Xamarin.Essentials;
using System.Net.Http;
using FFImageLoading.Forms;

namespace Garvonia.Views {
    public partial class ListinoPrestazioni : ContentPage {
        private DataTemplate CreaTemplatePrestazione() {
            // Amounts with two decimals and the euro sign; a range and a starting price say "da"/"a".
            var euro = (IValueConverter)Resources["DecimalToCurrency"];
            // The factory runs for each item that needs a view, so no control is shared between
            // cells; the item becomes the binding context.
            return new DataTemplate(() => {
                var immagine = new CachedImage();
                immagine.SetBinding(CachedImage.SourceProperty, nameof(Prestazione.Immagine));

                var descrizione = new Label();
                descrizione.SetBinding(Label.TextProperty, nameof(Prestazione.Descrizione));

                var minuti = new Label();
                minuti.SetBinding(Label.TextProperty, nameof(Prestazione.NMinuti));

                var descrizioneLunga = new Label();
                descrizioneLunga.SetBinding(Label.TextProperty, nameof(Prestazione.DescrizioneLunga));

                var foto = new StackLayout();
                // The wrapper carries the visibility flag, so ConFoto false hides the whole photo
                // area.
                foto.SetBinding(StackLayout.IsVisibleProperty, nameof(Prestazione.ConFoto));
                foto.Children.Add(immagine);

                var prezzoFisso = new Label();
                prezzoFisso.SetBinding(Label.TextProperty, new Binding(nameof(Prestazione.Prezzo), converter: euro));
                var pannelloPrezzoFisso = new StackLayout();
                // Each price panel has its own flag; nothing here stops two panels from showing at
                // once.
                pannelloPrezzoFisso.SetBinding(StackLayout.IsVisibleProperty, nameof(Prestazione.IsVisiblePrezzoFisso));
                pannelloPrezzoFisso.Children.Add(prezzoFisso);

                var prezzoMin = new Label();
                // The converter runs before the format, so the translated prefix goes in front of
                // the already formatted amount; Traduzioni.Get runs while the cell is built, so a
                // later language change does not update it.
                prezzoMin.SetBinding(Label.TextProperty, new Binding(nameof(Prestazione.Prezzo), converter: euro, stringFormat: Traduzioni.Get("Da") + " {0}"));
                var prezzoMax = new Label();
                prezzoMax.SetBinding(Label.TextProperty, new Binding(nameof(Prestazione.PrezzoMax), converter: euro, stringFormat: Traduzioni.Get("A") + " {0}"));
                var pannelloPrezzoIntervallo = new StackLayout { Orientation = StackOrientation.Horizontal };
                pannelloPrezzoIntervallo.SetBinding(StackLayout.IsVisibleProperty, nameof(Prestazione.IsVisiblePrezzoIntervallo));
                pannelloPrezzoIntervallo.Children.Add(prezzoMin);
                pannelloPrezzoIntervallo.Children.Add(prezzoMax);

                var prezzoDa = new Label();
                // Same text as prezzoMin, but shown alone for a starting price with no upper
                // bound.
                prezzoDa.SetBinding(Label.TextProperty, new Binding(nameof(Prestazione.Prezzo), converter: euro, stringFormat: Traduzioni.Get("Da") + " {0}"));
                var pannelloPrezzoApartireDa = new StackLayout();
                pannelloPrezzoApartireDa.SetBinding(StackLayout.IsVisibleProperty, nameof(Prestazione.IsVisiblePrezzoApartireDa));
                pannelloPrezzoApartireDa.Children.Add(prezzoDa);

                // Children stack top to bottom in the order they are added.
                var contenitore = new StackLayout();
                contenitore.Children.Add(descrizione);
                contenitore.Children.Add(minuti);
                contenitore.Children.Add(descrizioneLunga);
                contenitore.Children.Add(foto);
                contenitore.Children.Add(pannelloPrezzoFisso);
                contenitore.Children.Add(pannelloPrezzoIntervallo);
                contenitore.Children.Add(pannelloPrezzoApartireDa);

                // A CollectionView shows the view itself; a tap opens the service.
                var tap = new TapGestureRecognizer();
                // Finds the nearest ancestor whose binding context is a
                // ListinoPrestazioniViewModel, because the cell's own context is the Prestazione,
                // which has no such command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                    "SelectItemCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ListinoPrestazioniViewModel))));
                // Passes the tapped Prestazione itself as the command argument.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                contenitore.GestureRecognizers.Add(tap);
                return contenitore;
            });
        }
    }
}
