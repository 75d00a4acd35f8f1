// Stand-in for the FlowListView control: a vertical list laying its items out in FlowColumnCount
// columns, each cell made from FlowColumnTemplate with the item as its BindingContext. With
// FlowIsVerticallyGrouped the items are groups: each group shows its Key, then its items.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    /// <summary>
    /// It derives from StackLayout and adds one Grid per row as a plain child, unlike the library's
    /// FlowListView, which is a ListView.
    /// </summary>
    public class FlowListView : StackLayout
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView),
            propertyChanged: (b, o, n) => ((FlowListView)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));

        DataTemplate _flowColumnTemplate;
        bool _flowIsVerticallyGrouped;

        public IEnumerable FlowItemsSource
        {
            get => (IEnumerable)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        /// <summary>
        /// Here this is a plain property whose change rebuilds nothing until the source or template
        /// changes, whereas in the library it is bindable and lays the rows out again.
        /// </summary>
        public int FlowColumnCount { get; set; } = 1;

        public DataTemplate FlowColumnTemplate
        {
            get => _flowColumnTemplate;
            set { _flowColumnTemplate = value; Rebuild(); }
        }

        public bool FlowIsVerticallyGrouped
        {
            get => _flowIsVerticallyGrouped;
            set { _flowIsVerticallyGrouped = value; Rebuild(); }
        }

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
            Children.Clear();
            if (FlowItemsSource == null || FlowColumnTemplate == null)
                return;
            if (!FlowIsVerticallyGrouped)
            {
                AddRows(FlowItemsSource);
                return;
            }
            foreach (var group in FlowItemsSource)
            {
                var header = new Label { BindingContext = group, FontAttributes = FontAttributes.Bold };
                header.SetBinding(Label.TextProperty, "Key");
                Children.Add(header);
                AddRows((IEnumerable)group);
            }
        }

        void AddRows(IEnumerable items)
        {
            Grid row = null;
            var column = 0;
            foreach (var item in items)
            {
                if (row == null || column == FlowColumnCount)
                {
                    row = new Grid();
                    for (var i = 0; i < FlowColumnCount; i++)
                        row.ColumnDefinitions.Add(new ColumnDefinition());
                    Children.Add(row);
                    column = 0;
                }
                var cell = (View)FlowColumnTemplate.CreateContent();
                cell.BindingContext = item;
                row.Children.Add(cell, column++, 0);
            }
        }
    }
}
