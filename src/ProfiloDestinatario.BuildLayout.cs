/*
 * Builds the page content in code as one scrolling column with a save button and a loading
 * indicator laid over it. The column holds a header row with a back button, a tappable title and
 * an about button, then five entries, a picker and the save button. Every control is bound by a
 * property-name string to ProfiloDestinatarioViewModel members. Nothing resolves until the page
 * has a BindingContext with those properties, and all children inherit that context from the page.
 * Calling it replaces whatever Content the page already had.
 */
using Garvonia.ViewModels;
using Xamarin.Forms;

namespace Garvonia.Views
{
    public partial class ProfiloDestinatario : ContentPage
    {
        /// <summary>
        /// A plainer alternative to the layout of InitializeComponent, not used. Bindings resolve by
        /// property name against the page's BindingContext.
        /// </summary>
        private void BuildLayout()
        {
            var backButton = new Button { Text = "<" };
            // nameof yields only the plain string, here "BackCommand", so the binding is looked up
            // by name at runtime against the inherited BindingContext, while a renamed view-model
            // property still breaks the build instead of failing silently.
            backButton.SetBinding(Button.CommandProperty, nameof(ProfiloDestinatarioViewModel.BackCommand));

            var titleLabel = new Label { Text = "Destinatario", VerticalOptions = LayoutOptions.Center };
            // The title carries its own tap recognizer bound to the same BackCommand, so tapping
            // the title acts as a second back target beside the button.
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProfiloDestinatarioViewModel.BackCommand));
            titleLabel.GestureRecognizers.Add(backTap);

            var aboutButton = new Button { Text = "?", HorizontalOptions = LayoutOptions.EndAndExpand };
            aboutButton.SetBinding(VisualElement.IsVisibleProperty, nameof(ProfiloDestinatarioViewModel.IsVisibleConferma));
            aboutButton.SetBinding(Button.CommandProperty, nameof(ProfiloDestinatarioViewModel.AboutCommand));

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { backButton, titleLabel, aboutButton }
            };

            var confermaLabel = new Label { Text = "Conferma" };
            confermaLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ProfiloDestinatarioViewModel.IsVisibleConferma));

            var destinatarioEntry = new Entry { Placeholder = "Destinatario" };
            // Entry.Text binds two-way by default, so typed text is written back to Destinatario
            // and later changes to that property refresh the field.
            destinatarioEntry.SetBinding(Entry.TextProperty, nameof(ProfiloDestinatarioViewModel.Destinatario));

            var indirizzoEntry = new Entry { Placeholder = "Indirizzo" };
            indirizzoEntry.SetBinding(Entry.TextProperty, nameof(ProfiloDestinatarioViewModel.DestinatarioIndirizzo));

            var comuneEntry = new Entry { Placeholder = "Comune" };
            comuneEntry.SetBinding(Entry.TextProperty, nameof(ProfiloDestinatarioViewModel.DestinatarioComune));

            // Keyboard.Numeric only picks the soft keyboard; no length cap or filter is set here,
            // so pasted or longer text reaches DestinatarioCAP unchanged.
            var capEntry = new Entry { Placeholder = "CAP", Keyboard = Keyboard.Numeric };
            capEntry.SetBinding(Entry.TextProperty, nameof(ProfiloDestinatarioViewModel.DestinatarioCAP));

            var provinciaEntry = new Entry { Placeholder = "Provincia" };
            provinciaEntry.SetBinding(Entry.TextProperty, nameof(ProfiloDestinatarioViewModel.DestinatarioProvincia));

            var pagamentoPicker = new Picker { Title = "Pagamento merce" };
            pagamentoPicker.SetBinding(Picker.ItemsSourceProperty, nameof(ProfiloDestinatarioViewModel.ListaPagamentoMerce));

            var saveButton = new Button { Text = "Salva" };
            saveButton.SetBinding(Button.CommandProperty, nameof(ProfiloDestinatarioViewModel.SaveCommand));

            var waitingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // IsRunning and IsVisible both follow IsWaiting, so when waiting ends the indicator is
            // removed from view rather than left drawn in a stopped state.
            waitingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ProfiloDestinatarioViewModel.IsWaiting));
            waitingIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(ProfiloDestinatarioViewModel.IsWaiting));

            // The header is part of this scrolling stack, so it scrolls off screen with the fields
            // instead of staying pinned.
            var form = new StackLayout
            {
                Padding = new Thickness(10),
                Children =
                {
                    header,
                    confermaLabel,
                    destinatarioEntry,
                    indirizzoEntry,
                    comuneEntry,
                    capEntry,
                    provinciaEntry,
                    pagamentoPicker,
                    saveButton
                }
            };

            // With no row or column definitions both children share the Grid's single cell, and
            // the indicator, added second, is drawn on top of the scroll view.
            Content = new Grid
            {
                Children =
                {
                    new ScrollView { Content = form },
                    waitingIndicator
                }
            };
        }
    }
}
