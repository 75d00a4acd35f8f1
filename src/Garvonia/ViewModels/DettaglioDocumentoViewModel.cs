/*
 * Shows one document chosen from a list. It first shows the date the list already had, then
 * fetches the full document by id and replaces the date, the lines and the empty flag.
 * RefreshCommand wraps the same Carica, so a refresh repeats the fetch for the stored document.
 */
using System;
using System.Collections.Generic;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;

namespace Garvonia.ViewModels
{
    /// <summary>One document (order): its date and its lines.</summary>
    public class DettaglioDocumentoViewModel : ViewModelBase
    {
        DocumentoPerElenco _documento;
        DateTimeOffset _data;
        List<RigaDocumento> _listaDaVisualizzare;
        bool _listaVuota;

        public DettaglioDocumentoViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            RefreshCommand = CreaRefreshCommand(Carica);
        }

        public DateTimeOffset Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }

        public List<RigaDocumento> ListaDaVisualizzare
        {
            get => _listaDaVisualizzare;
            set => SetProperty(ref _listaDaVisualizzare, value);
        }

        public bool ListaVuota
        {
            get => _listaVuota;
            set => SetProperty(ref _listaVuota, value);
        }

        public DelegateCommand RefreshCommand { get; }

        /// <summary>The document comes from the list, in the parameter "Documento".</summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Navigation must pass this parameter, because both Carica and the refresh read its
            // Id.
            _documento = parameters.GetValue<DocumentoPerElenco>("Documento");
            Data = _documento.Data;
            Carica();
        }

        async void Carica()
        {
            await Esegui(async () =>
            {
                var documento = await Api.GetDocumento(_documento.Id);
                Data = documento.Data;
                ListaDaVisualizzare = documento.Righe;
                // The flag is set together with the lines, so the empty-state view and the list
                // switch at the same time.
                ListaVuota = documento.Righe.Count == 0;
            });
        }
    }
}
