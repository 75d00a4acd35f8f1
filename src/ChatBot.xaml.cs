/*
 * Compiled XAML page that passes hardware back presses to its bound view model instead of default
 * navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garvonia.ViewModels;

namespace Garvonia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatBot : ContentPage
    {
         public ChatBot ()
        {
            InitializeComponent ();
        }
        protected override bool OnBackButtonPressed()
        {
            (BindingContext as ChatBotViewModel).GoBack();
            // Returning true marks the press handled, so the platform does not pop the page
            // itself.
            return true;
        }
    }
}
