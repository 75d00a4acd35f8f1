/*
 * A pan-gesture page lists items in a flow list that uses NegozioCapitale as its column template,
 * grouped vertically. It hands its lifecycle to a VMCapital view model: a binding-context change
 * runs the view model's mobile-control setup, appearing calls its OnAppearing, and disappearing
 * calls EsciPaginaCapitale.
 */
using System;
using System.Threading;
using Acr.UserDialogs;
using Garvonia.Controllers;
using Garvonia.Helpers;
using Garvonia.Models;
using Garvonia.Services;
using Garvonia.ViewModels;
using FluidShell.PanGesture;
using Xamarin.Forms;

namespace Garvonia.Views.Capital
{
    public partial class Capital : PanGestureContentPage, IDisposable
    {
        CancellationTokenSource _cts;
        Mappa mappa;
        VMCapital _vm;

        public object SenderAttivita { get; private set; }

        public Capital()
        {
            InitializeComponent();
            LayoutUtils.InfoPaginaSenzaTasti(this);

            flowListView.FlowColumnTemplate = new NegozioCapitale();
            flowListView.FlowIsVerticallyGrouped = true;

            BindingContextChanged += Capital_BindingContextChanged;
            _vm = (VMCapital)BindingContext;

        }



        /// <summary>
        /// Awaits the map's asynchronous Dispose before clearing the field, and does nothing when
        /// no map is held.
        /// </summary>
        public async void Dispose()
        {
            if (mappa != null)
            {
                await mappa.Dispose();
                mappa = null;
            }
        }

        private async void Capital_BindingContextChanged(object sender, EventArgs e)
        {
            var vm = (VMCapital)BindingContext;
            vm.InizializzazioneControlliMobile();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _vm.OnAppearing();
        }

        protected override async void OnDisappearing()
        {
            _vm.EsciPaginaCapitale();
        }


    }
}
