// Stand-in for Prism.Forms: the application base, a small container (singletons, pages and
// dialogs registered by name, constructor injection) and the services a view model asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication()
        {
            Container = new Container();
            Container.RegisterForNavigation<NavigationPage>();
            Container.RegisterInstance<IDialogService>(new DialogService(Container));
            RegisterTypes(Container);
            NavigationService = new PageNavigationService(null);
            OnInitialized();
        }

        public Container Container { get; }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        void RegisterInstance<T>(T instance);

        void RegisterForNavigation<TView>(string name = null) where TView : Page;

        void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;

        void RegisterDialog<TView, TViewModel>(string name = null) where TView : View;
    }

    public interface IContainerProvider
    {
        T Resolve<T>();
    }

    public class Container : IContainerRegistry, IContainerProvider
    {
        readonly Dictionary<Type, Func<object>> _services = new Dictionary<Type, Func<object>>();
        readonly Dictionary<string, Type> _views = new Dictionary<string, Type>();
        readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            var instance = new Lazy<object>(() => Create(typeof(TTo), null));
            _services[typeof(TFrom)] = () => instance.Value;
        }

        public void RegisterInstance<T>(T instance) => _services[typeof(T)] = () => instance;

        public void RegisterForNavigation<TView>(string name = null) where TView : Page => _views[name ?? typeof(TView).Name] = typeof(TView);

        public void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page
        {
            RegisterForNavigation<TView>(name);
            _viewModels[typeof(TView)] = typeof(TViewModel);
        }

        public void RegisterDialog<TView, TViewModel>(string name = null) where TView : View
        {
            _views[name ?? typeof(TView).Name] = typeof(TView);
            _viewModels[typeof(TView)] = typeof(TViewModel);
        }

        public T Resolve<T>() => (T)Resolve(typeof(T), null);

        /// <summary>The view registered under that name; a page still without a BindingContext gets its view model.</summary>
        public Element CreateView(string name)
        {
            if (!_views.TryGetValue(name, out var type))
                throw new KeyNotFoundException($"No view is registered as '{name}'.");
            var view = (Element)Activator.CreateInstance(type);
            if (view.BindingContext == null && !(view is NavigationPage))
                view.BindingContext = CreateViewModel(view);
            return view;
        }

        public object CreateViewModel(Element view)
        {
            var type = view.GetType();
            if (!_viewModels.TryGetValue(type, out var viewModel))
                viewModel = type.Assembly.GetType($"{type.Assembly.GetName().Name}.ViewModels.{type.Name}ViewModel", true);
            return Create(viewModel, view);
        }

        object Resolve(Type type, Element view)
        {
            if (type == typeof(INavigationService))
                return new PageNavigationService(view);
            if (_services.TryGetValue(type, out var factory))
                return factory();
            return Create(type, view);
        }

        object Create(Type type, Element view)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType, view)).ToArray());
        }
    }
}
