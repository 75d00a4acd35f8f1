/*
 * Fills the page's drawer list with fixed menu entries, restyles the recent-activity button to
 * match the saved theme, opens the terms and about pages as modals, and reports whether the device
 * has internet access. Theme and notification-token values come from Xamarin.Essentials
 * Preferences. The members are independent and share no state except the page's named controls.
 */
using System;  
using System.Collections.ObjectModel;  
using Garvonia.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace Garvonia.Views
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Builds eight MenuDrawer entries in display order and binds them as the list's items,
        /// replacing any earlier source; only the first and last two entries get a hex accent
        /// colour.
        /// </summary>
        void CaricaNegoziRecenti()
        {

            #region CATEGORIE DELLAPP *

            // An ObservableCollection lets entries added or removed later show up in the bound
            // list without reassigning ItemsSource.
            ObservableCollection<MenuDrawer> categorie = new ObservableCollection<MenuDrawer>
            {

                new MenuDrawer { Title = "Azioni aggiuntive", Icona="",Descrizione="Ricevi i permessi necessari per attivare alcuni contenuti o servizi aggiuntivi, come ad esempio l'invio di notifiche push", LineaColorata="#53AF6E"},
                            new MenuDrawer { Title = "Area medica", Icona="",Descrizione="Tutte le informazioni utili relative e riconducibili ai pazienti oncologici e loro familiari",  LineaColorata=""},
                            new MenuDrawer { Title = "Top News", Icona="",Descrizione="Ricevi notifiche per tutte le news pubblicate e abilita i permessi per restare aggiornato",   LineaColorata=""},
                            new MenuDrawer { Title = "Nuovi eventi", Icona="",Descrizione="Ricevi notifiche per tutti i nuovi eventi aggiunti e abilita i permessi per rimanere sempre aggiornato",   LineaColorata=""},
                            new MenuDrawer { Title = "Condizioni d'uso", Icona="",Descrizione="Consulta le nostre condizioni d'uso e tutti i diritti riservati e informativa sulla privacy", LineaColorata=""},
                            new MenuDrawer { Title = "Domande frequenti", Icona="",Descrizione="Sicuramente la tua domande ci è stata porta in passato, consulta prima le nostre FAQ per avere la risposta", LineaColorata=""},
                            new MenuDrawer { Title = "Info app e Credit", Icona="",Descrizione="In questa sezione trovi tutte le informazioni necessarie sullo sviluppo dell'app e team di sviluppo",   LineaColorata="#F94949"},
                            new MenuDrawer { Title = "Spegnimento app", Icona="",Descrizione="Tasto da attivare prima di disinstallare l'app dal tuo dispositivo",   LineaColorata="#F94949"},
                        };

            #endregion

            // LISTA QUALSIASI

            ListaNegoziRecenti.ItemsSource = categorie;
        }
        // PROPRIETà MENU PRINCIPALE PAGINA MAIN

        public string PezzoMenu
        {
            get; set;
        }

        #region VERIFICA TASTI NAVIGAZIONE APP

        /// <summary>
        /// Resets the border and text colour first, then both branches overwrite the text colour,
        /// so only the border keeps its reset value.
        /// </summary>
        private void VerificaTastoApp(object sender, EventArgs e)
        {
            // Any exception while styling is swallowed, which can leave the button only partly
            // restyled.
            try
            {
                AttivitaRecente.BorderColor = Color.FromHex("#f1f1f1");
                AttivitaRecenteTesto.TextColor = Color.FromHex("#5f6982");
 
                // A missing "tema" key defaults to "Lightmode", and any stored value other than
                // "Darkmode" takes the light branch.
                if (Preferences.Get("tema", "Lightmode") == "Darkmode")
                {
                    AttivitaRecente.BackgroundColor = Color.FromHex("#47546D");
                    AttivitaRecenteTesto.TextColor = Color.FromHex("#FFFFFF");
                }

                else
                {
                    AttivitaRecente.BackgroundColor = Color.FromHex("#FFFFFF");
                    AttivitaRecenteTesto.TextColor = Color.FromHex("#47546D");
                }
            }
            catch { }
        }
        #endregion

        #region WIDGET PRIVACY NAVIGATION

        private async void Condizioni__Tapped(object sender, EventArgs e)
        {
            // Each tap pushes a new modal instance, so repeated taps stack several pages.
            await Navigation.PushModalAsync(new Condizioni());
        }

        private async void Info__Tapped(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new About());

        }
        #endregion



		#region TRY CATCH - VERIFICA RETE *

		/// <summary>
		/// Read once when the page is constructed; later changes to the preference are not
		/// reflected here.
		/// </summary>
		public string CacheTokenNotifiche = Preferences.Get("CacheTokenNotifiche", "");

		public bool IsConnected()

    {

        // Restituisce se esiste o meno connessione ad internet
        NetworkAccess current = Connectivity.NetworkAccess;
        // Only full internet access counts, so Local, ConstrainedInternet, None or Unknown all
        // return false.
        return current == NetworkAccess.Internet;

    }
		#endregion

    }
}
