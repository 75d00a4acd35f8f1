// Stand-in for Xamarin.CommunityToolkit: the IconTintColorEffect attached property (the tint
// itself is drawn by a renderer, which a headless run has not).
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]

namespace Xamarin.CommunityToolkit.Effects
{
    public static class IconTintColorEffect
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(IconTintColorEffect), Color.Default);

        public static Color GetTintColor(BindableObject view) => (Color)view.GetValue(TintColorProperty);

        public static void SetTintColor(BindableObject view, Color value) => view.SetValue(TintColorProperty, value);
    }
}
