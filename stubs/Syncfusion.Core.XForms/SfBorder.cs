// Stand-in for Syncfusion.Core.XForms' SfBorder: a content view with a border colour and width.
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    /// <summary>
    /// The colour and width are only stored, and no border is drawn, unlike Syncfusion's SfBorder.
    /// </summary>
    public class SfBorder : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfBorder), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfBorder), 1d);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }
    }
}
