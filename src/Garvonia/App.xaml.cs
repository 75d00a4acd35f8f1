/*
 * Configures the Prism app. It registers the API and cart services as single instances shared by
 * all view models, registers each page for navigation by its class name, and registers the prefix
 * dialog. At start it turns the theme's platform-dependent strings into plain strings. Avvia then
 * makes sure the customer has a server id before it chooses the first page. Avvia is also called
 * again after logout, once the saved ids have been removed, so it must work from an empty session.
 */
using System.Linq;
using System.Threading.Tasks;
using Garvonia.Services;
using Garvonia.ViewModels;
using Garvonia.Views;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;

namespace Garvonia
{
    public partial class App : PrismApplication
    {
        /// <summary>0 for the general app, where the customer picks a shop; a shop's own build sets its id.</summary>
        public static int ID_BarbiereAppPersonalizzata = 0;

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // There is one ApiService for the whole app, so every view model shares its HttpClient
            // and base address.
            containerRegistry.RegisterSingleton<IApiService, ApiService>();
            // Capital is paired with VMCapital explicitly, and its navigation name is the class
            // name "Capital" that Avvia uses.
            containerRegistry.RegisterForNavigation<Views.Capital.Capital, VMCapital>();
            containerRegistry.RegisterForNavigation<MainPage>();
            containerRegistry.RegisterForNavigation<PopUpAttivaNotifiche>();
            containerRegistry.RegisterForNavigation<SituazionePremi>();
            containerRegistry.RegisterForNavigation<ElencoPremi>();
            containerRegistry.RegisterForNavigation<MieiPremi>();
            containerRegistry.RegisterForNavigation<ListinoPrestazioni>();
            containerRegistry.RegisterForNavigation<DettaglioPrestazione>();
            containerRegistry.RegisterForNavigation<Galleria>();
            containerRegistry.RegisterSingleton<ICarrelloService, CarrelloService>();
            containerRegistry.RegisterForNavigation<ListinoArticoli>();
            containerRegistry.RegisterForNavigation<ArticoloSuggerito>();
            containerRegistry.RegisterForNavigation<Carrello>();
            containerRegistry.RegisterForNavigation<ProfiloDestinatario>();
            containerRegistry.RegisterForNavigation<FineOrdine>();
            containerRegistry.RegisterForNavigation<GestioneDocumenti>();
            containerRegistry.RegisterForNavigation<DettaglioDocumento>();
            containerRegistry.RegisterForNavigation<MieiDocumenti>();
            containerRegistry.RegisterForNavigation<Bacheca>();
            containerRegistry.RegisterForNavigation<ChatBot>();
            containerRegistry.RegisterForNavigation<FeedBack>();
            containerRegistry.RegisterForNavigation<Prenota>();
            containerRegistry.RegisterForNavigation<PopUpSceltaData>();
            containerRegistry.RegisterForNavigation<PrenotaOra>();
            containerRegistry.RegisterForNavigation<GestionePrenotazioni>();
            containerRegistry.RegisterForNavigation<PrenotazionePeriodicaGiorno>();
            containerRegistry.RegisterForNavigation<PrenotazionePeriodicaOra>();
            containerRegistry.RegisterForNavigation<PrenotazionePeriodicaConferma>();
            containerRegistry.RegisterDialog<DialogPrefissi, DialogPrefissiViewModel>();
        }

        protected override async void OnInitialized()
        {
            InitializeComponent();
            // The theme's OnPlatform entries (fonts, placeholder colour) become plain strings, as code reads them.
            foreach (var tema in Resources.MergedDictionaries)
                foreach (var voce in tema.Where(v => v.Value is OnPlatform<string>).ToList())
                    tema[voce.Key] = (string)(OnPlatform<string>)voce.Value;
            await Avvia();
        }

        /// <summary>The start page, once the customer has an id: Capital in the general app, else the shop's MainPage.</summary>
        public async Task Avvia()
        {
            // An id of 0 is the Preferences default and means there is no customer yet. The server
            // creates one and its id is stored, so later starts skip this call. If CreaCliente
            // throws, no navigation below runs.
            if (Settings.IdCliente == 0)
                Settings.IdCliente = await Container.Resolve<IApiService>().CreaCliente();
            // The leading slash resets the navigation stack, so Capital or MainPage becomes the
            // only page inside a new NavigationPage.
            if (ID_BarbiereAppPersonalizzata == 0)
                await NavigationService.NavigateAsync("/NavigationPage/Capital");
            else
            {
                // In a shop's own build the shop is fixed. Its id is stored before navigating, so
                // the pages that read Settings.IdNegozio find it.
                Settings.IdNegozio = ID_BarbiereAppPersonalizzata;
                await NavigationService.NavigateAsync("/NavigationPage/MainPage");
            }
        }
    }
}
