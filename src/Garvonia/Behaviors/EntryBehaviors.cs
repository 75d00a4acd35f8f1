using System;
using System.Linq;
using Xamarin.Forms;

namespace Garvonia.Behaviors
{
    /// <summary>Keeps in an Entry only the characters that Ammesso accepts.</summary>
    public abstract class FiltroEntryBehavior : Behavior<Entry>
    {
        protected abstract bool Ammesso(char carattere);

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var filtrato = new string((e.NewTextValue ?? "").Where(Ammesso).ToArray());
            if (filtrato != (e.NewTextValue ?? ""))
                ((Entry)sender).Text = filtrato;
        }
    }

    /// <summary>Drops the digits typed into an Entry.</summary>
    public class NoNumbers : FiltroEntryBehavior
    {
        protected override bool Ammesso(char carattere) => !char.IsDigit(carattere);
    }

    /// <summary>Keeps only the digits typed into an Entry.</summary>
    public class PlainNumericEntryBehavior : FiltroEntryBehavior
    {
        protected override bool Ammesso(char carattere) => char.IsDigit(carattere);
    }
}
