// Stand-in for Syncfusion.SfCalendar.XForms: a month calendar holding the selected date (two-way)
// and the command a date tap runs; when its page appears it raises OnMonthCellLoaded once per day cell.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    public enum SelectionMode
    {
        SingleSelection,
        MultiSelection,
        RangeSelection
    }

    public enum BlackoutDatesViewMode
    {
        Default,
        Stripes
    }

    public class MonthCellLoadedEventArgs : EventArgs
    {
        public DateTime Date { get; set; }
    }

    public class MonthViewSettings : BindableObject
    {
        public Color CurrentMonthBackgroundColor { get; set; }
        public Color CurrentMonthTextColor { get; set; }
        public Color DateSelectionColor { get; set; }
        public Color DayHeaderBackgroundColor { get; set; }
        public Color DayHeaderTextColor { get; set; }
        public Color HeaderBackgroundColor { get; set; }
        public Color HeaderTextColor { get; set; }
        public Color PreviousMonthBackgroundColor { get; set; }
        public Color SelectedDayTextColor { get; set; }
        public Color TodaySelectionBackgroundColor { get; set; }
        public Color TodaySelectionTextColor { get; set; }
        public Color TodayTextColor { get; set; }
        public Color WeekEndBackgroundColor { get; set; }
        public Color WeekEndTextColor { get; set; }
    }

    public class SfCalendar : View
    {
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(SfCalendar), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SfCalendar));

        bool _monthLoaded;

        public event EventHandler<MonthCellLoadedEventArgs> OnMonthCellLoaded;

        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        /// <summary>
        /// Nothing in this stub runs the command, since it has no cells to tap.
        /// </summary>
        public ICommand SelectionChangedCommand
        {
            get => (ICommand)GetValue(SelectionChangedCommandProperty);
            set => SetValue(SelectionChangedCommandProperty, value);
        }

        public int FirstDayofWeek { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public bool ShowYearView { get; set; }
        public BlackoutDatesViewMode BlackoutDatesViewMode { get; set; }
        public MonthViewSettings MonthViewSettings { get; set; }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null && Application.Current != null)
            {
                Application.Current.PageAppearing -= OnPageAppearing;
                Application.Current.PageAppearing += OnPageAppearing;
            }
        }

        /// <summary>The month is drawn, cell by cell, when the page holding the calendar appears.</summary>
        void OnPageAppearing(object sender, Page page)
        {
            Element element = this;
            while (element != null && element != page)
                element = element.Parent;
            if (_monthLoaded || element == null)
                return;
            // Only the days of today's month raise the event, and only once per calendar.
            // Syncfusion's calendar raises it for every cell it loads, including when another
            // month is shown.
            _monthLoaded = true;
            Application.Current.PageAppearing -= OnPageAppearing;
            var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            for (var day = first; day.Month == first.Month; day = day.AddDays(1))
                OnMonthCellLoaded?.Invoke(this, new MonthCellLoadedEventArgs { Date = day });
        }
    }
}
