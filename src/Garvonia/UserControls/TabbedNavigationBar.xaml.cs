/*
 * Runs a four-tab bar in which each tab is an image plus a caption layout, and both can be tapped.
 * Tapping either element of a tab disables both, so that tab cannot be tapped again until
 * AbilitaTab re-enables all eight elements. The constructor builds the XAML elements, enables
 * every tab, and then asks the bound view model to load.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Xamarin.Essentials;
using Garvonia.ViewModels;

namespace Garvonia.UserControls
{
    public partial class TabbedNavigationBar : Grid
    {
        public TabbedNavigationBar()
        {
			// This must come first, because the named elements used below do not exist until it
			// runs.
			InitializeComponent();
			// The cast after this needs BindingContext to already be a
			// TabbedNavigationBarViewModel, or it throws.
			AbilitaTab();

			// The dots are loaded once their images and bindings exist.
			((TabbedNavigationBarViewModel)BindingContext).Carica();
        }

		/// <summary>
		/// Every tab tappable, with each image and its caption enabled as a pair: at the start, and each
		/// time the page that holds the bar appears again after a tap disabled a tab.
		/// </summary>
		public void AbilitaTab()
		{
			ImageCommand1IsEnabled.IsEnabled = true;
			ImageCommand2IsEnabled.IsEnabled = true;
			ImageCommand3IsEnabled.IsEnabled = true;
			ImageCommand4IsEnabled.IsEnabled = true;

			StackLayoutCommand1IsEnabled.IsEnabled = true;
			StackLayoutCommand2IsEnabled.IsEnabled = true;
			StackLayoutCommand3IsEnabled.IsEnabled = true;
			StackLayoutCommand4IsEnabled.IsEnabled = true;
		}

		/// <summary>
		/// Disabling the image and its caption together stops either one from taking another tap on
		/// this tab.
		/// </summary>
		void ImageCommand1IsEnabled_Tapped(System.Object sender, System.EventArgs e)
		{
			ImageCommand1IsEnabled.IsEnabled = false;
			StackLayoutCommand1IsEnabled.IsEnabled = false;
		}

		void ImageCommand2IsEnabled_Tapped(System.Object sender, System.EventArgs e)
		{
			ImageCommand2IsEnabled.IsEnabled = false;
			StackLayoutCommand2IsEnabled.IsEnabled = false;
		}

		void ImageCommand3IsEnabled_Tapped(System.Object sender, System.EventArgs e)
		{
			ImageCommand3IsEnabled.IsEnabled = false;
			StackLayoutCommand3IsEnabled.IsEnabled = false;
		}

		void ImageCommand4IsEnabled_Tapped(System.Object sender, System.EventArgs e)
		{
			ImageCommand4IsEnabled.IsEnabled = false;
			StackLayoutCommand4IsEnabled.IsEnabled = false;
		}

		/// <summary>
		/// The caption handlers mirror the image handlers, so both leave the same pair disabled.
		/// </summary>
		void StackLayoutCommand1IsEnabled_Tapped(System.Object sender, System.EventArgs e)
		{
			StackLayoutCommand1IsEnabled.IsEnabled = false;
			ImageCommand1IsEnabled.IsEnabled = false;
		}

		void StackLayoutCommand2IsEnabled_Tapped(System.Object sender, System.EventArgs e)
		{
			StackLayoutCommand2IsEnabled.IsEnabled = false;
			ImageCommand2IsEnabled.IsEnabled = false;
		}

		void StackLayoutCommand3IsEnabled_Tapped(System.Object sender, System.EventArgs e)
		{
			StackLayoutCommand3IsEnabled.IsEnabled = false;
			ImageCommand3IsEnabled.IsEnabled = false;
		}

		void StackLayoutCommand4IsEnabled_Tapped(System.Object sender, System.EventArgs e)
		{
			StackLayoutCommand4IsEnabled.IsEnabled = false;
			ImageCommand4IsEnabled.IsEnabled = false;
		}
    }
}
