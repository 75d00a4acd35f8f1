// Stand-in for Prism.Forms' behaviours: a base that keeps the behaviour's BindingContext equal to
// its view's, and EventToCommandBehavior, which runs Command when the named event fires.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
            AssociatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = AssociatedObject.BindingContext;
    }

    public class EventToCommandBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        EventInfo _event;
        Delegate _handler;

        public string EventName { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _event = bindable.GetType().GetRuntimeEvent(EventName) ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.");
            _handler = new EventHandler<EventArgs>(OnEvent).GetMethodInfo().CreateDelegate(_event.EventHandlerType, this);
            _event.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            _event.RemoveEventHandler(bindable, _handler);
            base.OnDetachingFrom(bindable);
        }

        void OnEvent(object sender, EventArgs e)
        {
            // The command always runs with a null parameter. This stub has no CommandParameter,
            // EventArgsConverter or EventArgsParameterPath, which Prism's EventToCommandBehavior
            // offers for passing a value.
            if (Command?.CanExecute(null) == true)
                Command.Execute(null);
        }
    }
}
