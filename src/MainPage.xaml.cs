using Garvonia.ViewModels;
using FFImageLoading.Svg.Forms;
using Syncfusion.XForms.Buttons;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Garvonia.Views
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            

            // The named controls exist only after InitializeComponent, so enabling them must come
            // after this call.
            InitializeComponent();
            
            // The page starts with all thirteen controls enabled. Keep this list the same as the
            // one in ClosePopupSocial_Tapped.
            ImageNuovaPrenotazioneIsEnabled.IsEnabled = true;
            ImageCommand1IsEnabled.IsEnabled = true;
            StackLayoutCommand1IsEnabled.IsEnabled = true;
            ImageCommand2IsEnabled.IsEnabled = true;
            StackLayoutCommand2IsEnabled.IsEnabled = true;
            ImageCommand3IsEnabled.IsEnabled = true;
            StackLayoutCommand3IsEnabled.IsEnabled = true;
            ImageCommand4IsEnabled.IsEnabled = true;
            StackLayoutCommand4IsEnabled.IsEnabled = true;
            BoxViewCmd1.IsEnabled = true;
            BoxViewCmd2.IsEnabled = true;
            BoxViewCmd3.IsEnabled = true;
            BoxViewCmd4.IsEnabled = true;

            // Home leads to this page, so the tab bar's Home is off here.
            ((TabbedNavigationBarViewModel)BarraNavigazione.BindingContext).ImageCommand1IsEnabled = false;
            CaricaNegoziRecenti();
        }

        /// <summary>
        /// Gestisce il tasto back a livello hardware del dispositivo
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var vm = this.BindingContext as MainPageViewModel;
            // A value of 0 marks the general app. In that case the view model decides where back
            // leads.
            if (App.ID_BarbiereAppPersonalizzata == 0)
            {
                 vm.GoBack();
            }
         
            // Always returning true stops the platform's default back navigation. Going back
            // happens only through GoBack, and only when App.ID_BarbiereAppPersonalizzata is 0;
            // any other value makes the back button do nothing.
            return true;            
        }

        protected override void OnAppearing()
        {            
            base.OnAppearing();
            // Back on this page, what a tap disabled before leaving it is enabled again.
            ClosePopupSocial_Tapped(this, EventArgs.Empty);
            BarraNavigazione.AbilitaTab();
        }

        protected override void OnDisappearing()
        {           
            base.OnDisappearing();
        }

        private void ImageNuovaPrenotazioneIsEnabled_Tapped(object sender, EventArgs e)
        {
            // The booking button stays disabled until the popup is closed or the page appears again.
            ImageNuovaPrenotazioneIsEnabled.IsEnabled = false;
        }

        private void ImageCommand1IsEnabled_Tapped(object sender, EventArgs e)
        {
            // The image and the stack layout of a tile are disabled together, so neither one can
            // start the same command a second time while its popup is open.
            ImageCommand1IsEnabled.IsEnabled = false;
            StackLayoutCommand1IsEnabled.IsEnabled = false;
        }

        private void ImageCommand2IsEnabled_Tapped(object sender, EventArgs e)
        {
            ImageCommand2IsEnabled.IsEnabled = false;
            StackLayoutCommand2IsEnabled.IsEnabled = false;
        }

        private void ImageCommand3IsEnabled_Tapped(object sender, EventArgs e)
        {
            ImageCommand3IsEnabled.IsEnabled = false;
            StackLayoutCommand3IsEnabled.IsEnabled = false;
        }

        private void ImageCommand4IsEnabled_Tapped(object sender, EventArgs e)
        {
            ImageCommand4IsEnabled.IsEnabled = false;
            StackLayoutCommand4IsEnabled.IsEnabled = false;
        }

        private void StackLayoutCommand1IsEnabled_Tapped(object sender, EventArgs e)
        {
            // This mirrors the image handler, so tapping either part of the tile leaves both parts
            // disabled.
            StackLayoutCommand1IsEnabled.IsEnabled = false;
            ImageCommand1IsEnabled.IsEnabled = false;
        }

        private void StackLayoutCommand2IsEnabled_Tapped(object sender, EventArgs e)
        {
            StackLayoutCommand2IsEnabled.IsEnabled = false;
            ImageCommand2IsEnabled.IsEnabled = false;
        }

        private void StackLayoutCommand3IsEnabled_Tapped(object sender, EventArgs e)
        {
            StackLayoutCommand3IsEnabled.IsEnabled = false;
            ImageCommand3IsEnabled.IsEnabled = false;
        }

        private void StackLayoutCommand4IsEnabled_Tapped(object sender, EventArgs e)
        {
            StackLayoutCommand4IsEnabled.IsEnabled = false;
            ImageCommand4IsEnabled.IsEnabled = false;
        }

        /// <summary>
        /// Closing the popup, and the page appearing again, re-enable the tiles, the booking button
        /// and the box views. Any control that a tap handler disables must also be listed here, or
        /// it stays disabled.
        /// </summary>
        private void ClosePopupSocial_Tapped(object sender, EventArgs e)
        {
            ImageCommand1IsEnabled.IsEnabled = true;
            StackLayoutCommand1IsEnabled.IsEnabled = true;
            ImageCommand2IsEnabled.IsEnabled = true;
            StackLayoutCommand2IsEnabled.IsEnabled = true;
            ImageCommand3IsEnabled.IsEnabled = true;
            StackLayoutCommand3IsEnabled.IsEnabled = true;
            ImageCommand4IsEnabled.IsEnabled = true;
            StackLayoutCommand4IsEnabled.IsEnabled = true;
            ImageNuovaPrenotazioneIsEnabled.IsEnabled = true;
            BoxViewCmd1.IsEnabled = true;
            BoxViewCmd2.IsEnabled = true;
            BoxViewCmd3.IsEnabled = true;
            BoxViewCmd4.IsEnabled = true;
        }

        private void BoxViewCmd1_Tapped(object sender, EventArgs e)
        {
            // This only blocks a repeated tap. Closing the popup or coming back to the page
            // re-enables it.
            BoxViewCmd1.IsEnabled = false;
        }

        private void BoxViewCmd2_Tapped(object sender, EventArgs e)
        {
            BoxViewCmd2.IsEnabled = false;
        }

        private void BoxViewCmd3_Tapped(object sender, EventArgs e)
        {
            BoxViewCmd3.IsEnabled = false;
        }

        private void BoxViewCmd4_Tapped(object sender, EventArgs e)
        {
            BoxViewCmd4.IsEnabled = false;
        }
    }
}
