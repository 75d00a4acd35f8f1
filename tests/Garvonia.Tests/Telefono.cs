using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Garvonia.Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Garvonia.Tests.SulFiloPrincipale]

namespace Garvonia.Tests
{
    /// <summary>The server on a free loopback port, the headless phone, and what a finger does on it.</summary>
    public static class Telefono
    {
        /// <summary>This run's own phone storage (preferences), apart from the user's and other runs'.</summary>
        static readonly string Dati = ImpostaDati();

        public static readonly string Server = Indirizzo(ServerPrivato());

        /// <summary>What the dialogs said; a confirmation answers Conferma.</summary>
        public static readonly Dialoghi Dialoghi = new Dialoghi();

        static Telefono()
        {
            HeadlessPlatform.Init();
            UserDialogs.Instance = Dialoghi;
        }

        static string ImpostaDati()
        {
            var dati = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "garvonia-test-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dati);
            return dati;
        }

        /// <summary>
        /// A fresh install: no preferences, a new App that talks to that server (else the shared one; the app
        /// takes the address as it starts), back once its first page is shown.
        /// </summary>
        public static async Task<Page> Avvia(string server = null)
        {
            await FiloPrincipale.Filo;
            Preferences.Clear();
            Preferences.Set("UsaSenzaNotifiche", true);
            Dialoghi.Messaggi.Clear();
            Dialoghi.Conferma = true;
            Environment.SetEnvironmentVariable("GARVONIA_SERVER_URL", server ?? Server);
            try
            {
                HeadlessPlatform.LoadApplication(new App());
                return await Pagina<Page>();
            }
            finally
            {
                Environment.SetEnvironmentVariable("GARVONIA_SERVER_URL", Server);
            }
        }

        /// <summary>A fresh install (on that server, else the shared one) where the customer has chosen that shop on Capital: its MainPage.</summary>
        public static async Task<Views.MainPage> ApriNegozio(string nome, string server = null)
        {
            await Avvia(server);
            return await Scegli(nome);
        }

        /// <summary>On Capital, once it lists the shop, the customer chooses it: its MainPage.</summary>
        public static async Task<Views.MainPage> Scegli(string nome)
        {
            var capital = await Pagina<Views.Capital.Capital>();
            await Attendi(() => Testi(capital).ToList(), t => t.Contains(nome));
            Tocca(capital, nome);
            return await Pagina<Views.MainPage>();
        }

        /// <summary>A server of its own, with the store as data.json has it.</summary>
        public static WebApplication ServerPrivato()
        {
            var server = Garvonia.Server.Program.Create(new[] { "--urls", "http://127.0.0.1:0" });
            Task.Run(() => server.StartAsync()).Wait();
            return server;
        }

        public static string Indirizzo(WebApplication server) =>
            server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/";

        /// <summary>The page on top, once it is a T.</summary>
        public static Task<T> Pagina<T>() where T : Page => Attendi(() => PaginaInCima as T, p => p != null);

        public static Page PaginaInCima
        {
            get
            {
                var main = Application.Current?.MainPage;
                var top = main?.Navigation.ModalStack.LastOrDefault() ?? main;
                return top is NavigationPage n ? n.CurrentPage : top;
            }
        }

        public static async Task<T> Attendi<T>(Func<T> valore, Func<T, bool> condizione)
        {
            for (var i = 0; i < 1500; i++)
            {
                var v = valore();
                if (condizione(v))
                    return v;
                await Task.Delay(20);
            }
            throw new TimeoutException($"Still {valore()}; dialogs: {string.Join(" | ", Dialoghi.Messaggi)}");
        }

        /// <summary>Every element under root, list rows included (made as a list renderer would).</summary>
        public static IEnumerable<Element> Elementi(Element root)
        {
            yield return root;
            var figli = root is ItemsView lista && lista.ItemTemplate != null
                ? HeadlessPlatform.RealizeItems(lista)
                : root.LogicalChildren.Cast<Element>();
            foreach (var e in figli.ToList().SelectMany(Elementi))
                yield return e;
        }

        public static IEnumerable<string> Testi(Element root) =>
            Elementi(root).OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t));

        /// <summary>Taps the view: its tap gestures run as on the phone, where a disabled view takes no touch.</summary>
        public static void Tocca(View view)
        {
            if (!view.IsEnabled)
                return;
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                tap.SendTapped(view);
        }

        /// <summary>Taps the view that shows this text, or holds the label that does.</summary>
        public static void Tocca(Element root, string testo)
        {
            var label = Elementi(root).OfType<Label>().First(l => l.Text == testo);
            Tocca((View)Antenati(label).First(e => e is View v && v.GestureRecognizers.Count > 0));
        }

        public static IEnumerable<Element> Antenati(Element e)
        {
            for (; e != null; e = e.Parent)
                yield return e;
        }
    }

    /// <summary>
    /// The phone's main thread: the test and the app run on it from Avvia on, and the app's awaits come back
    /// to it, so a tap falls between two steps of the app as on the phone, never inside one.
    /// </summary>
    public sealed class FiloPrincipale : SynchronizationContext, INotifyCompletion
    {
        public static readonly FiloPrincipale Filo = new FiloPrincipale();

        readonly BlockingCollection<(SendOrPostCallback Lavoro, object Stato)> _coda = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread _filo;

        FiloPrincipale()
        {
            _filo = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var (lavoro, stato) in _coda.GetConsumingEnumerable())
                    lavoro(stato);
            }) { IsBackground = true, Name = "main" };
            _filo.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => _coda.Add((d, state));

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>await FiloPrincipale.Filo: what follows runs on the main thread.</summary>
        public FiloPrincipale GetAwaiter() => this;

        public bool IsCompleted => Thread.CurrentThread == _filo;

        public void OnCompleted(Action continuation) => Post(_ => continuation(), null);

        public void GetResult()
        {
        }
    }

    /// <summary>Each test runs with the phone's main thread as its context: from its first await on, it runs there.</summary>
    public sealed class SulFiloPrincipaleAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        public override void Before(System.Reflection.MethodInfo methodUnderTest) => SynchronizationContext.SetSynchronizationContext(FiloPrincipale.Filo);
    }

    public class Dialoghi : IUserDialogs
    {
        public List<string> Messaggi { get; } = new List<string>();

        public bool Conferma { get; set; }

        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            Messaggi.Add(message);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            Messaggi.Add(message);
            return Task.FromResult(Conferma);
        }

        public void Toast(string message) => Messaggi.Add(message);
    }
}
