/*
 * Browses the customer's document folders one level at a time. _percorso holds the current folder
 * relative to the root, without a leading slash, and is "" at the root. Apri loads a folder and
 * commits the new path and its dependent properties only when the load returns true, so a failed
 * load keeps the previous folder. Files are not downloaded here: the API builds each file's URL,
 * and the system launcher opens it.
 */
using System.Collections.Generic;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace Garvonia.ViewModels
{
    /// <summary>The folders of the customer's documents: a folder opens, a file opens in the browser.</summary>
    public class MieiDocumentiViewModel : ViewModelBase
    {
        /// <summary>
        /// Empty at the root; a nested folder looks like "Schede/2026".
        /// </summary>
        string _percorso = "";
        List<ElementoBlob> _listaElementiDaVisualizzare;
        bool _isVisibleList;

        public MieiDocumentiViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            // Drops the last segment: "Schede/2026" becomes "Schede", and "Schede" becomes "", the
            // root.
            GoBackInList = new DelegateCommand(() => Apri(_percorso.Contains("/") ? _percorso.Substring(0, _percorso.LastIndexOf('/')) : ""));
            SelectItemCommand = new DelegateCommand<ElementoBlob>(Seleziona);
        }

        public List<ElementoBlob> ListaElementiDaVisualizzare
        {
            get => _listaElementiDaVisualizzare;
            set => SetProperty(ref _listaElementiDaVisualizzare, value);
        }

        /// <summary>The path of the folder shown: "/" at the root, then "/Schede/2026".</summary>
        public string CurrentFolderToDisplay => "/" + _percorso;

        /// <summary>
        /// The home button shows at the root and the back button everywhere else; exactly one of
        /// the two is visible.
        /// </summary>
        public bool IsVisibleBackHome => _percorso == "";

        public bool IsVisibleBack => _percorso != "";

        /// <summary>False while a folder loads.</summary>
        public bool IsVisibleList
        {
            get => _isVisibleList;
            set => SetProperty(ref _isVisibleList, value);
        }

        /// <summary>Up one folder.</summary>
        public DelegateCommand GoBackInList { get; }
        public DelegateCommand<ElementoBlob> SelectItemCommand { get; }

        public override void OnNavigatedTo(INavigationParameters parameters) => Apri(_percorso);

        void Seleziona(ElementoBlob elemento)
        {
            // Joins paths without a leading slash: at the root an item gives "Schede", and inside
            // "Schede" the item "2026" gives "Schede/2026".
            var percorso = _percorso == "" ? elemento.Nome : _percorso + "/" + elemento.Nome;
            if (elemento.Cartella)
                Apri(percorso);
            else
                Launcher.OpenAsync(Api.UrlFile(Settings.IdCliente, percorso));
        }

        async void Apri(string percorso)
        {
            IsVisibleList = false;
            if (await Esegui(async () => ListaElementiDaVisualizzare = await Api.GetCartella(Settings.IdCliente, percorso)))
            {
                _percorso = percorso;
                RaisePropertyChanged(nameof(CurrentFolderToDisplay));
                RaisePropertyChanged(nameof(IsVisibleBackHome));
                RaisePropertyChanged(nameof(IsVisibleBack));
            }
            // Restored whether or not the load succeeded.
            IsVisibleList = true;
        }
    }
}
