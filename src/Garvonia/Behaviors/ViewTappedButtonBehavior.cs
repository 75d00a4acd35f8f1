/*
 * Turns any View into a tappable button by adding a tap recognizer that the behavior owns. Each
 * tap first runs the scale animation, shrinking to 90% and back in two 50 ms steps. Only after
 * both steps finish does it check CanExecute and run the command with CommandParameter.
 */
using System.Windows.Input;
using Prism.Behaviors;
using Xamarin.Forms;

namespace Garvonia.Behaviors
{
    public enum AnimationType
    {
        Scale
    }

    /// <summary>Makes any view a button: a tap plays the animation, then runs Command if it can execute.</summary>
    public class ViewTappedButtonBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(ViewTappedButtonBehavior), AnimationType.Scale);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ViewTappedButtonBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ViewTappedButtonBehavior));

        /// <summary>
        /// There is one recognizer per behavior instance, so an instance serves the single view in
        /// AssociatedObject.
        /// </summary>
        readonly TapGestureRecognizer _tap = new TapGestureRecognizer();

        /// <summary>
        /// The handler is subscribed once in the constructor, so attaching and detaching only add
        /// and remove the recognizer and never subscribe again.
        /// </summary>
        public ViewTappedButtonBehavior() => _tap.Tapped += OnTapped;

        public AnimationType AnimationType
        {
            get => (AnimationType)GetValue(AnimationTypeProperty);
            set => SetValue(AnimationTypeProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.GestureRecognizers.Add(_tap);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Removing the recognizer on detach stops taps from reaching this behavior once the
            // view no longer uses it.
            bindable.GestureRecognizers.Remove(_tap);
            base.OnDetachingFrom(bindable);
        }

        async void OnTapped(object sender, System.EventArgs e)
        {
            var view = AssociatedObject;
            if (AnimationType == AnimationType.Scale)
            {
                await view.ScaleTo(0.9, 50);
                await view.ScaleTo(1, 50);
            }
            // The command is read after the animation, so a command bound or changed during the
            // animation is the one that runs. A null Command or a false CanExecute does nothing.
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }
    }
}
