// Stand-in for Syncfusion's SfCalendar (assembly Syncfusion.SfCalendar.XForms), which no registry serves
// here: it lists the inline events of DataSource from MinDate on, in date order, under a notice while no
// licence is valid.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    /// <summary>
    /// ViewMode, ShowInlineEvents, InlineViewMode and MaximumEventIndicatorCount are plain stored
    /// values that Refresh never reads, so setting them changes nothing on screen, whereas the real
    /// SfCalendar switches between month and year views and draws inline events by them.
    /// </summary>
    public enum ViewMode { MonthView, YearView }

    public enum InlineViewMode { Inline, Agenda }

    public class CalendarInlineEvent
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Subject { get; set; }
        public Color Color { get; set; }
    }

    public class CalendarEventCollection : ObservableCollection<CalendarInlineEvent>
    {
    }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public class InlineItemTappedEventArgs : EventArgs
    {
    }

    public class DayCellHoldingEventArgs : EventArgs
    {
    }

    public class SfCalendar : ContentView
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(CalendarEventCollection), typeof(SfCalendar), null, propertyChanged: OnDataSourceChanged);

        DateTime minDate = DateTime.MinValue;

        public SfCalendar()
        {
            Refresh();
        }

        public ViewMode ViewMode { get; set; }
        public bool ShowInlineEvents { get; set; }
        public InlineViewMode InlineViewMode { get; set; }
        public int MaximumEventIndicatorCount { get; set; }

        public CalendarEventCollection DataSource
        {
            get => (CalendarEventCollection)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public DateTime MinDate
        {
            get => minDate;
            set { minDate = value; Refresh(); }
        }

        static void OnDataSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (SfCalendar)bindable;
            if (oldValue is INotifyCollectionChanged oldEvents)
                oldEvents.CollectionChanged -= calendar.OnEventsChanged;
            if (newValue is INotifyCollectionChanged newEvents)
                newEvents.CollectionChanged += calendar.OnEventsChanged;
            calendar.Refresh();
        }

        void OnEventsChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        public void Refresh()
        {
            var lines = new StackLayout();
            if (!SyncfusionLicenseProvider.IsValid)
                lines.Children.Add(new Label { Text = "Licence not valid: no Syncfusion licence key was accepted." });
            foreach (var item in (DataSource ?? new CalendarEventCollection()).Where(x => x.EndTime >= MinDate).OrderBy(x => x.StartTime))
                lines.Children.Add(new Label { Text = $"{item.StartTime:yyyy-MM-dd HH:mm}-{item.EndTime:HH:mm} {item.Subject}", TextColor = item.Color });
            Content = lines;
        }
    }
}
