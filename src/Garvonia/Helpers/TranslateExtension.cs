using System;
using System.Globalization;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garvonia.Helpers
{
    /// <summary>The app's strings (Resources/AppResources.resx, Italian).</summary>
    public static class Traduzioni
    {
        /// <summary>The culture of the app's money, numbers and dates.</summary>
        public static readonly CultureInfo Italiano = new CultureInfo("it-IT");

        static readonly ResourceManager Risorse = new ResourceManager("Garvonia.Resources.AppResources", typeof(Traduzioni).Assembly);

        /// <summary>The string of that key; the key itself when it has none.</summary>
        public static string Get(string chiave) => Risorse.GetString(chiave) ?? chiave;
    }

    /// <summary>{Translate Key}: a binding to the string of that key, formatted with StringFormat.</summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension<BindingBase>
    {
        public string Text { get; set; }

        public string StringFormat { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider) =>
            new Binding(".", BindingMode.OneWay, source: Traduzioni.Get(Text), stringFormat: StringFormat);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
