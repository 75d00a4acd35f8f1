// Stand-in for Syncfusion.SfProgressBar.XForms: the circular progress bar keeps its range and
// progress; headless, nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    /// <summary>
    /// Holds Minimum, Maximum and Progress as bindable properties (defaulting to 0, 100 and 0) and
    /// draws nothing; the two colours and the value flag are plain properties here, not bindable.
    /// </summary>
    public class SfCircularProgressBar : View
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfCircularProgressBar), 0d);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfCircularProgressBar), 100d);
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(SfCircularProgressBar), 0d);

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public Color ProgressColor { get; set; }
        public Color TrackColor { get; set; }
        public bool ShowProgressValue { get; set; }
    }
}
