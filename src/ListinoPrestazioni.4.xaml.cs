namespace Garvonia.Views
{
    using Garvonia.Helpers;
    using Xamarin.Forms;
    using FFImageLoading.Forms;
    using System;
    using Xamarin.Forms.Internals;
	using Syncfusion.XForms.EffectsView;
    using Garvonia.Models;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Xamarin.CommunityToolkit.Extensions;
    using Garvonia.ViewModels;
    using Garvonia.Services;
    using System.Threading.Tasks;
    using Prism.Navigation;
    using static Garvonia.Views.ListinoGestione;

	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListinoPrestazioni : ContentPage
    {
        #region MagazzinoItems TabButtons
        const int pausetime = 70;
        int currentItemIndex = 0,currentFornitoreIndex=0,currentParentCategoryIndex=0, currentChildCategoryIndex = 0,currentImageCategoryIndex=0;
        string backgroundColor = "#2A82E4";
        string unselectedColor = "#D9F0FF";
        string textColor = "White";
        public EventHandler OnClickHandled;
        #endregion

        public ListinoPrestazioni ()
        {
            try
            {
                #region css MagazzinoItems

                // The first entry starts selected at full opacity with backgroundColor. The rest
                // start dimmed at 0.5 with unselectedColor, the same pair the tab handlers set.
                ListinoPrestazioneItems = new List<CategoryData>
    {
        new CategoryData { Opacity = 1f, descrizione = "Fatture", ColorePeriodo =  ImageExtensions.GetColorFromHex(backgroundColor) },
        new CategoryData { Opacity = 0.5f, descrizione = "Quotazioni" , ColorePeriodo = ImageExtensions.GetColorFromHex(unselectedColor) },

    };
                // The order fixes the sub-tab indexes: 0 Scadute, 1 Da pagare, 2 Pagate. The tap
                // handlers use the same numbers for _currentFatturaTabHeaderIndex and for the
                // IDChild filter on the sort options.
                FatturaCategories = new List<CategoryData>
    {
        new CategoryData {Opacity = 1f, descrizione = "Scadute",  ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor) },
        new CategoryData {Opacity = 0.5f, descrizione = "Da pagare" , ColorePeriodo =ImageExtensions.GetColorFromHex(unselectedColor) },
        new CategoryData {Opacity = 0.5f, descrizione = "Pagate" , ColorePeriodo =ImageExtensions.GetColorFromHex(unselectedColor) }
    };
                // Each sort option's IDChild ties it to a tab index, and the handlers show only
                // the options whose IDChild equals the active index.
                OrdinamentiItemsList = new ItemsViewModel().GetOrdinamenti();

                #endregion

                BindingContext = new ListinoGestioneViewModel();
                InitializeComponent();
            }
            catch (Exception ex)
            {

            }
        }
        protected override void OnAppearing()
        {
            SelectionColor = GetColor(true);
            IsBusy = true;
            ShowProdottiCategory();
            IsBusy = false;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #region TabHeaderTapRecognizer    
        private void TabHeaderProgramTapRecognizer_Tapped(object sender, EventArgs e)
        {
            IsBusy = true;
            currentParentCategoryIndex = 0;
            ObservableCollection<Ordinamento> _Ordinamenti = new ObservableCollection<Ordinamento>(OrdinamentiItemsList.Where(c => c.IDChild == CustomCategorie[currentParentCategoryIndex].DefaultDataChildValue));
            // This filters the current ListaStoreArticoli, not a fresh copy. Items dropped on one
            // tap stay dropped on later taps until the list is reloaded.
            ListaStoreArticoli = new ObservableCollection<Contenuto_Magazzino4>(ListaStoreArticoli.Where(c => c.IDCategoria == CustomCategorie[currentParentCategoryIndex].DefaultDataChildValue));
            // Sorts by the first option in the whole list, not the first of _Ordinamenti.
            ListaStoreArticoli =  OrderArticoli(ListaStoreArticoli, OrdinamentiItemsList.FirstOrDefault());
            ProdottiCategoryList.ItemsSource = _Ordinamenti;
            ProdottiList.ItemsSource = ListaStoreArticoli;
            IsBusy = false;
        }

        private void TabFatturaTapRecognizer_Tapped(object sender, EventArgs e)
        {
            IsBusy = true;
            currentItemIndex = 1;
            // Only the entry at currentItemIndex is highlighted and every other one is dimmed, so
            // exactly one main tab looks active.
            for (int i = 0; i < ListinoMagItems.ChildItems.Count; i++)
            {
                var ListinoMagCategories = ListinoMagItems.ChildItems[i] as CategoryData;
                if (ListinoMagItems.ChildItems.IndexOf(ListinoMagCategories) == currentItemIndex)
                {
                    ListinoMagCategories.Opacity = 1;
                    ListinoMagCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
                }
                else
                {
                    ListinoMagCategories.Opacity = 0.5f;
                    ListinoMagCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(unselectedColor);

                }
            }
            // CustomCategorie must hold at least one entry, since FirstOrDefault returns null on
            // an empty list and the property access then throws. With a single entry, first and
            // last are the same item.
            CustomCategorie.FirstOrDefault().Opacity = 1;
            CustomCategorie.FirstOrDefault().ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
            CustomCategorie.LastOrDefault().Opacity = 1;
            CustomCategorie.LastOrDefault().ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
            ScadutaTabButton.Margin = new Thickness(0, 0, 0, 0);
            // Entering invoices always restarts on the Scadute sub-tab and shows only its existing
            // ListaArticoli. Records are fetched by the sub-tab handlers.
            _currentFatturaTabHeaderIndex = 0;
            var _Ordinamenti = new ObservableCollection<Ordinamento>
            (
                OrdinamentiItemsList.Where(c => c.IDChild == _currentFatturaTabHeaderIndex)
            );
            ProdottiList.ItemsSource = FatturaCategories.FirstOrDefault().ListaArticoli;
            ProdottiCategoryList.ItemsSource = _Ordinamenti;
            ProdottiCategoryList.SelectedIndex = 0;
            ProdottiList.SelectedIndex = 0;
            IsBusy = false;
        }
        private void TabCatalogoTapRecognizer_Tapped(object sender, EventArgs e)
        {
            IsBusy = true;
            currentItemIndex = 0;
            for (int i = 0; i < ListinoMagItems.ChildItems.Count; i++)
            {
                var ListinoMagCategories = ListinoMagItems.ChildItems[i] as CategoryData;
                if (ListinoMagItems.ChildItems.IndexOf(ListinoMagCategories) == currentItemIndex)
                {
                    ListinoMagCategories.Opacity = 1;
                    ListinoMagCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
                }
                else
                {
                    ListinoMagCategories.Opacity = 0.5f;
                    ListinoMagCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(unselectedColor);

                }
            }
            CustomCategorie.FirstOrDefault().Opacity = 1;
            CustomCategorie.FirstOrDefault().ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
            CustomCategorie.LastOrDefault().Opacity = 1;
            CustomCategorie.LastOrDefault().ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
            ScadutaTabButton.Margin = new Thickness(0, 0, 0, 0);
            var _Ordinamenti = new ObservableCollection<Ordinamento>
            (
                OrdinamentiItemsList.Where(c => c.IDChild == currentParentCategoryIndex)
            );
            ProdottiList.ItemsSource = CustomCategorie.FirstOrDefault().ListaArticoli;
            ProdottiCategoryList.ItemsSource = _Ordinamenti;
            ProdottiCategoryList.SelectedIndex = 0;
            ProdottiList.SelectedIndex = 0;
            IsBusy = false;

        }

        #endregion

        #region FatturaHeaderTapRecognizer
        private async void ScadutaTabButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Empties contatoreProdotti so the previous sub-tab's text does not remain while
                // the new records load.
                contatoreProdotti.Text = "";
                _currentFatturaTabHeaderIndex = 0;
                for (int i = 0; i < FatturaCategories.Count; i++)
                {
                    var MovimentiCategories = FatturaCategories[i] as CategoryData;
                    if (FatturaCategories.IndexOf(MovimentiCategories) == _currentFatturaTabHeaderIndex)
                    {
                        MovimentiCategories.Opacity = 1;
                        MovimentiCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
                        ProdottiList.ItemsSource = MovimentiCategories.ListaArticoli;
                        ProdottiList.SelectedIndex = 0;
                       
                        // Only one index matches, so this load runs once per tap. The list is
                        // bound to ListaArticoli before the await, so whatever that collection
                        // holds is shown during the await.
                        await ((ListinoGestioneViewModel)BindingContext).FatturaListShared(ValidationExtensions.eTipiFatture.Scadute, GetData(), "0", "15");
                    }
                    else
                    {
                        MovimentiCategories.Opacity = 0.5f;
                        MovimentiCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(unselectedColor);
                    }
                }

                // Where is lazy, so the filter runs again each time the picker enumerates its
                // source.
                ProdottiCategoryList.ItemsSource = OrdinamentiItemsList.Where(c => c.IDChild == _currentFatturaTabHeaderIndex);
                ProdottiCategoryList.SelectedIndex = 0;
              

            }
            catch (Exception ex)
            {

            }
        }

        private async void DaPagareTabButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                contatoreProdotti.Text = "";
                _currentFatturaTabHeaderIndex = 1;
                for (int i = 0; i < FatturaCategories.Count; i++)
                {
                    var MovimentiCategories = FatturaCategories[i] as CategoryData;
                    if (FatturaCategories.IndexOf(MovimentiCategories) == _currentFatturaTabHeaderIndex)
                    {
                        MovimentiCategories.Opacity = 1;
                        MovimentiCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
                        ProdottiList.ItemsSource = MovimentiCategories.ListaArticoli;
                        ProdottiList.SelectedIndex = 0;
                        await ((ListinoGestioneViewModel)BindingContext).FatturaListShared(ValidationExtensions.eTipiFatture.Da_Pagare, GetData(), "0", "15");
                    }
                    else
                    {
                        MovimentiCategories.Opacity = 0.5f;
                        MovimentiCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(unselectedColor);
                    }
                }
                ProdottiCategoryList.ItemsSource = OrdinamentiItemsList.Where(c => c.IDChild == _currentFatturaTabHeaderIndex);
                ProdottiCategoryList.SelectedIndex = 0;
              
            }
            catch (Exception ex)
            {

            }
        }

        private async void PagateTabButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                contatoreProdotti.Text = "";
                _currentFatturaTabHeaderIndex = 2;
                for (int i = 0; i < FatturaCategories.Count; i++)
                {
                    var MovimentiCategories = FatturaCategories[i] as CategoryData;
                    if (FatturaCategories.IndexOf(MovimentiCategories) == _currentFatturaTabHeaderIndex)
                    {
                        MovimentiCategories.Opacity = 1;
                        MovimentiCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(backgroundColor);
                        ProdottiList.ItemsSource = MovimentiCategories.ListaArticoli;
                        // Here the selection reset comes after the load, while the other two
                        // sub-tabs reset it before.
                        await((ListinoGestioneViewModel)BindingContext).FatturaListShared(ValidationExtensions.eTipiFatture.Pagate, GetData(), "0", "15");
                        ProdottiList.SelectedIndex = 0;
                    }
                    else
                    {
                        MovimentiCategories.Opacity = 0.5f;
                        MovimentiCategories.ColorePeriodo = ImageExtensions.GetColorFromHex(unselectedColor);
                    }
                }
                ProdottiCategoryList.ItemsSource = OrdinamentiItemsList.Where(c => c.IDChild == _currentFatturaTabHeaderIndex);
                ProdottiCategoryList.SelectedIndex = 0;
               
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region TappedEvents
        private async void ListinoAddProdottoAction_Tapped(object sender, EventArgs e)
        {

            IsBusy = true;
            // Navigation happens only when the tap comes from a CachedImage. Any other sender just
            // toggles IsBusy.
            if (sender is CachedImage Product)
            {
				var Prodotto = ListaPrestazioni();
				var Param = new NavigationParameters();
				// Parameters are matched by key string, so these names must stay in step with what
				// the target page reads.
				Param.Add("FormPageEdit", true);
				Param.Add("ArticoloSelezionato", Prodotto);
				await Prism.Navigation.Xaml.Navigation.GetNavigationService(this).NavigateAsync(nameof(ArticoloPrestazioneAdd),Param);
            }
            IsBusy = false;
        }
        private async void ListinoMagSearchSubmitAction_Tapped(object sender, EventArgs e)
        {
            IsBusy = true;
            // Scrolls only when there is at least one item. A null ItemsSource makes Cast throw.
            if (ProdottiList.ItemsSource.Cast<object>().Count() > 0)
            {
                ProdottiList.ScrollTo(0,ScrollToPosition.Start);
            }
            IsBusy = false;
        }

        private async void ListinoMagOrdinamentoSubmitAction_Tapped(object sender, EventArgs e)
        {
            
            IsBusy = true;
            // as yields null when ItemsSource holds any other collection type, and the delayed
            // branch then skips sorting.
            var ExpListaArticoli = ProdottiList.ItemsSource as ObservableCollection<Contenuto_Magazzino4>;
            var ExpOrdinamenti = OrdinamentiItemsList.Where(c => c.IDChild == currentParentCategoryIndex);
            // prodottoOrdinamentoEffettuato.Value must already be set, or this line throws before
            // any sorting.
            var indxEff = OrdinamentiItemsList.IndexOf(prodottoOrdinamentoEffettuato.Value);
            var expDataSelTimer = prodottoOrdinamentoTimerSelected;
            // ind is an index into the filtered options, while indxEff is an index into the full
            // OrdinamentiItemsList. The two only line up when the options with this IDChild sit at
            // the start of the full list. A pending choice that matches the applied one is
            // re-applied at once and the pending slot cleared.
            var ind = expDataSelTimer != null ? ExpOrdinamenti.IndexOf(expDataSelTimer.Value) : -1;
            if (expDataSelTimer != null && ind == indxEff)
            {
                ExpOrdinamenti.ToList().ForEach(c => c.ColorePeriodo = ColorHelper.LightGray);
                prodottoOrdinamentoEffettuato.Value.ColorePeriodo = ColorHelper.FromHtml("#004A98");
                ProdottiList.ItemsSource = OrderArticoli(ExpListaArticoli, expDataSelTimer.Value);
                prodottoOrdinamentoTimerSelected = null;
            }
            else
            {
                prodottoOrdinamentoTimerSelected = expDataSelTimer;
                // The pending choice is read again after 500 ms. If it has been set to null
                // meanwhile, or the list is empty, the list is left unsorted.
                await Task.Delay(500);
                if (prodottoOrdinamentoTimerSelected != null && ExpListaArticoli != null && ExpListaArticoli.Count() > 0)
                {
                    ExpOrdinamenti.ToList().ForEach(c => c.ColorePeriodo = ColorHelper.LightGray);
                    prodottoOrdinamentoEffettuato = prodottoOrdinamentoTimerSelected;
                    prodottoOrdinamentoEffettuato.Value.ColorePeriodo = ColorHelper.FromHtml("#004A98");
                    ProdottiList.ItemsSource = OrderArticoli(ExpListaArticoli, prodottoOrdinamentoTimerSelected.Value);
                }

            }
            IsBusy = false;
        }
        #endregion
    }
}
