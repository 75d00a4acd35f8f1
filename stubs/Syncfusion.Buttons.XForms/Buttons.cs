// Stand-in for Syncfusion.Buttons.XForms: the segmented control (raises SelectionChanged when
// SelectedIndex changes) and the chip group (one tappable chip per item, running Command with it).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SfChipsType
    {
        Input,
        Choice,
        Filter,
        Action
    }

    public class SelectionIndicatorSettings : BindableObject
    {
        public Color Color { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public int Index { get; set; }
    }

    public class SfSegmentedControl : View
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfSegmentedControl), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSegmentedControl)b).SelectionChanged?.Invoke(b, new SelectionChangedEventArgs { Index = (int)n }));

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public IList ItemsSource { get; set; }
        public Color BorderColor { get; set; }
        public int CornerRadius { get; set; }
        public Color FontColor { get; set; }
        public double SegmentHeight { get; set; }
        public Color SelectionTextColor { get; set; }
        public int VisibleSegmentsCount { get; set; }
        public Color Color { get; set; }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; }
    }

    public class SfChipGroup : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfChipGroup),
            propertyChanged: (b, o, n) => ((SfChipGroup)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfChipGroup));

        Layout<View> _chipLayout;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public Layout<View> ChipLayout
        {
            get => _chipLayout;
            set { _chipLayout = value; Content = value; Rebuild(); }
        }

        public Color ChipBackgroundColor { get; set; }
        public Thickness ChipPadding { get; set; }
        public Color ChipTextColor { get; set; }
        [TypeConverter(typeof(FontSizeConverter))]
        public double ChipTextSize { get; set; }
        public string DisplayMemberPath { get; set; }
        /// <summary>
        /// This value is only stored: every chip here just runs Command. In Syncfusion's group, the
        /// Choice and Filter types also keep chips selected.
        /// </summary>
        public SfChipsType Type { get; set; }

        void OnItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null)
                oldItems.CollectionChanged -= OnCollectionChanged;
            if (newItems != null)
                newItems.CollectionChanged += OnCollectionChanged;
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void Rebuild()
        {
            if (_chipLayout == null)
                ChipLayout = new FlexLayout { Wrap = FlexWrap.Wrap };
            _chipLayout.Children.Clear();
            if (ItemsSource == null)
                return;
            foreach (var item in ItemsSource)
            {
                // The chips are plain Xamarin.Forms Buttons, where Syncfusion's group creates
                // SfChip views. Their colours, padding and text size are copied once, so later
                // changes to the Chip properties show only after ItemsSource or its collection
                // changes.
                var chip = new Button
                {
                    BackgroundColor = ChipBackgroundColor,
                    Padding = ChipPadding,
                    TextColor = ChipTextColor,
                    FontSize = ChipTextSize,
                    CommandParameter = item
                };
                chip.SetBinding(Button.TextProperty, new Binding(DisplayMemberPath ?? ".", source: item));
                chip.Clicked += (s, e) =>
                {
                    if (Command?.CanExecute(item) == true)
                        Command.Execute(item);
                };
                _chipLayout.Children.Add(chip);
            }
        }
    }
}
