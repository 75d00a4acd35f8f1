/*
 * Backs a Prism dialog that lists phone prefixes and closes with the one tapped. The prefixes come
 * from an embedded JSON resource, read once into a static field that every instance shares. When
 * FiltroCommand runs, Filtra narrows them into ListaPrefissi, and each new list also refreshes
 * HeightCollectionView. The dialog closes through RequestClose: with a "Prefisso" parameter when
 * an item is picked, or with empty parameters on cancel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Garvonia.Models;
using Garvonia.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Garvonia.ViewModels
{
    /// <summary>The dialog that picks a phone prefix; it returns the chosen Prefisso, or none.</summary>
    public class DialogPrefissiViewModel : ViewModelBase, IDialogAware
    {
        /// <summary>
        /// Height of each row; the list view's height is the row count times this.
        /// </summary>
        const double AltezzaRiga = 60;
        /// <summary>
        /// Loaded once per process, when the class is first used; the Web defaults match JSON
        /// property names in camel case and without regard to case.
        /// </summary>
        static readonly List<Prefisso> Prefissi = CaricaPrefissi();
        /// <summary>
        /// Starts as the full static list itself, so an unfiltered dialog shows every prefix.
        /// </summary>
        List<Prefisso> _listaPrefissi = Prefissi;
        string _testoRicerca;

        public DialogPrefissiViewModel(INavigationService navigationService, IApiService api) : base(navigationService, api)
        {
            FiltroCommand = new DelegateCommand(Filtra);
            // The caller reads the pick under the "Prefisso" key; the empty parameters sent by
            // CloseCommand mean no choice was made.
            SelectItemCommand = new DelegateCommand<Prefisso>(p => RequestClose?.Invoke(new DialogParameters { { "Prefisso", p } }));
            CloseCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogParameters()));
        }

        public event Action<IDialogParameters> RequestClose;

        public List<Prefisso> ListaPrefissi
        {
            get => _listaPrefissi;
            set
            {
                SetProperty(ref _listaPrefissi, value);
                RaisePropertyChanged(nameof(HeightCollectionView));
            }
        }

        public string TestoRicerca
        {
            get => _testoRicerca;
            set => SetProperty(ref _testoRicerca, value);
        }

        /// <summary>
        /// For example, 5 matches give 5 × 60 = 300.
        /// </summary>
        public double HeightCollectionView => ListaPrefissi.Count * AltezzaRiga;

        public bool IsVisibleSearchBarForiOS => Device.RuntimePlatform == Device.iOS;

        public DelegateCommand FiltroCommand { get; }

        public DelegateCommand<Prefisso> SelectItemCommand { get; }

        public DelegateCommand CloseCommand { get; }

        public bool CanCloseDialog() => true;

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
        }

        /// <summary>Keeps the nations or prefixes that contain the text; no text shows them all.</summary>
        void Filtra()
        {
            // Null text becomes empty, and every string contains the empty string, so clearing the
            // search restores the full list.
            var testo = TestoRicerca?.Trim() ?? "";
            ListaPrefissi = Prefissi.Where(p => p.Nazione.Contains(testo, StringComparison.OrdinalIgnoreCase)
                || p.Valore.Contains(testo, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        static List<Prefisso> CaricaPrefissi()
        {
            using var dati = typeof(Prefisso).Assembly.GetManifestResourceStream("Garvonia.Resources.Prefissi.json");
            return JsonSerializer.Deserialize<List<Prefisso>>(dati, new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }
    }
}
