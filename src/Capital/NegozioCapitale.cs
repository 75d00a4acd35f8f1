/*
 * Builds, for each shop in Capital's list, a cell that shows the shop's name above its address,
 * bound to the shop and styled from the app's resources. The tap is bound to the command of the
 * nearest ancestor whose binding context is a VMCapital, and it passes the shop itself as the
 * parameter, so the cell needs no reference to the view model.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views.Capital
{
    /// <summary>The cell of one shop in Capital's list: a tap chooses it.</summary>
    public class NegozioCapitale : DataTemplate
    {
        public NegozioCapitale() : base(CreaCella)
        {
        }

        static object CreaCella()
        {
            // Every key read below must exist in the app's resources, because the
            // ResourceDictionary indexer throws on a missing key when a cell is created.
            var resources = Application.Current.Resources;
            var nome = new Label
            {
                FontFamily = (string)resources["HelveticaNeue"],
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = (Color)resources["ColoreTesto"]
            };
            nome.SetBinding(Label.TextProperty, "Nome");
            var indirizzo = new Label
            {
                FontFamily = (string)resources["HelveticaNeue"],
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = (Color)resources["Giallo"]
            };
            indirizzo.SetBinding(Label.TextProperty, "Indirizzo");

            var cella = new StackLayout { Padding = new Thickness(0, 10), Spacing = 2, Children = { nome, indirizzo } };
            var tap = new TapGestureRecognizer();
            // The cell's own BindingContext is the shop, so the command has to be found by walking
            // up to the page's VMCapital.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(VMCapital.SelezionaNegozioCommand), source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(VMCapital))));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            cella.GestureRecognizers.Add(tap);
            return cella;
        }
    }
}
