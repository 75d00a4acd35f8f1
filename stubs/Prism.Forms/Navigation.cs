// Stand-in for Prism.Forms' navigation: names pushed from the page that owns the service
// (inside a NavigationPage a push, else a modal), "/NavigationPage/X" or the first navigation
// resets the root, going back pops the page (or the modal page); view models that implement
// INavigationAware hear OnNavigatedFrom/OnNavigatedTo with the parameters. Also the XAML
// navigation commands and the dialog service.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }

    public class NavigationParameters : INavigationParameters
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// A missing key throws KeyNotFoundException here, whereas Prism's parameter indexer
        /// returns null.
        /// </summary>
        public object this[string key] => _values[key];

        /// <summary>
        /// Adding a key twice keeps only the last value here, whereas Prism keeps every entry.
        /// </summary>
        public void Add(string key, object value) => _values[key] = value;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        /// <summary>
        /// A stored value of another type makes this cast throw, whereas Prism's GetValue tries to
        /// convert it to T.
        /// </summary>
        public T GetValue<T>(string key) => _values.TryGetValue(key, out var value) ? (T)value : default;

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null);

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null);
    }

    class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    class PageNavigationService : INavigationService
    {
        readonly Element _owner;

        public PageNavigationService(Element owner) => _owner = owner;

        static PrismApplication App => (PrismApplication)Application.Current;

        Page Page
        {
            get
            {
                for (var element = _owner; element != null; element = element.Parent)
                    if (element is Page page && !(page is NavigationPage))
                        return page;
                return _owner == null ? null : VisiblePage;
            }
        }

        static Page VisiblePage
        {
            get
            {
                var top = App.MainPage?.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
                return top is NavigationPage navigationPage ? navigationPage.CurrentPage : top;
            }
        }

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null) => Run(async () =>
        {
            // Only the last segment is built as a page, and earlier segments other than a leading
            // NavigationPage are dropped. A query such as "?id=1" stays part of the name and fails
            // the lookup, whereas Prism builds every segment and turns the query into parameters.
            var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var page = (Page)App.Container.CreateView(segments.Last());
            Page shown = segments.Length > 1 && segments[0] == nameof(NavigationPage) ? new NavigationPage(page) : page;
            var from = Page ?? VisiblePage;
            if (name.StartsWith("/") || App.MainPage == null)
            {
                while (App.MainPage?.Navigation.ModalStack.Count > 0)
                    await App.MainPage.Navigation.PopModalAsync(false);
                App.MainPage = shown;
            }
            else if (from.Parent is NavigationPage && shown == page)
                await from.Navigation.PushAsync(page);
            else
                await App.MainPage.Navigation.PushModalAsync(shown);
            Notify(from, page, parameters);
        });

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null) => Run(async () =>
        {
            var from = Page ?? VisiblePage;
            var container = from.Parent as NavigationPage;
            if (container?.Navigation.NavigationStack.Count > 1)
                await container.PopAsync();
            else if (App.MainPage.Navigation.ModalStack.Contains(container ?? from))
                await App.MainPage.Navigation.PopModalAsync();
            else
                throw new InvalidOperationException($"{from.GetType().Name} has no page to go back to.");
            Notify(from, VisiblePage, parameters);
        });

        static void Notify(Page from, Page to, INavigationParameters parameters)
        {
            // Only the view models are told here, whereas Prism also calls these methods on a page
            // that implements INavigationAware itself.
            parameters = parameters ?? new NavigationParameters();
            (from?.BindingContext as INavigationAware)?.OnNavigatedFrom(parameters);
            (to?.BindingContext as INavigationAware)?.OnNavigatedTo(parameters);
        }

        static async Task<INavigationResult> Run(Func<Task> navigation)
        {
            try
            {
                await navigation();
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"[Navigation] {e}");
                return new NavigationResult { Exception = e };
            }
        }
    }
}

namespace Prism.Navigation.Xaml
{
    public static class Navigation
    {
        public static INavigationService GetNavigationService(Page page) => new PageNavigationService(page);
    }

    /// <summary>A command that navigates from the page it was declared on.</summary>
    public abstract class NavigationExtensionBase : BindableObject, IMarkupExtension<ICommand>, ICommand
    {
        Element _target;

        public Page SourcePage { get; set; }

        public event EventHandler CanExecuteChanged;

        public ICommand ProvideValue(IServiceProvider serviceProvider)
        {
            _target = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetObject as Element;
            return this;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

        /// <summary>
        /// This always returns true and CanExecuteChanged is never raised, whereas Prism's
        /// navigation extensions refuse to run while a navigation is already under way.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter) => await Navigate(new PageNavigationService(SourcePage ?? _target));

        protected abstract Task Navigate(INavigationService navigationService);
    }

    public class NavigateToExtension : NavigationExtensionBase
    {
        public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(NavigateToExtension));

        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        /// <summary>
        /// Only the name is passed here, whereas Prism's NavigateTo also takes navigation
        /// parameters.
        /// </summary>
        protected override Task Navigate(INavigationService navigationService) => navigationService.NavigateAsync(Name);
    }

    public class GoBackExtension : NavigationExtensionBase
    {
        protected override Task Navigate(INavigationService navigationService) => navigationService.GoBackAsync();
    }
}

namespace Prism.Services.Dialogs
{
    public interface IDialogParameters : INavigationParameters
    {
    }

    public class DialogParameters : NavigationParameters, IDialogParameters
    {
    }

    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }
    }

    public interface IDialogAware
    {
        event Action<IDialogParameters> RequestClose;

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    class DialogResult : IDialogResult
    {
        public IDialogParameters Parameters { get; set; }
    }

    /// <summary>Shows the registered dialog view in a modal page until its view model asks to close.</summary>
    class DialogService : IDialogService
    {
        readonly Container _container;

        public DialogService(Container container) => _container = container;

        public async void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            var view = (View)_container.CreateView(name);
            var dialog = (IDialogAware)view.BindingContext;
            var navigation = Application.Current.MainPage.Navigation;
            var page = new ContentPage { Content = view };
            Action<IDialogParameters> close = null;
            close = async result =>
            {
                if (!dialog.CanCloseDialog())
                    return;
                dialog.RequestClose -= close;
                await navigation.PopModalAsync();
                dialog.OnDialogClosed();
                callback?.Invoke(new DialogResult { Parameters = result ?? new DialogParameters() });
            };
            dialog.RequestClose += close;
            dialog.OnDialogOpened(parameters ?? new DialogParameters());
            await navigation.PushModalAsync(page);
        }
    }
}
