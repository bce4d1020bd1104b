// Stand-in for the DLToolkit.Forms.Controls.FlowListView package, which no registry serves here:
// a ListView that shows its items in rows of FlowColumnCount columns built from FlowColumnTemplate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null, propertyChanged: Rebuild);

        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1, propertyChanged: Rebuild);

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null, propertyChanged: Rebuild);

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;
        public event EventHandler<ItemVisibilityEventArgs> FlowItemAppearing;

        public FlowListView() : base(ListViewCachingStrategy.RetainElement)
        {
            ItemTemplate = new DataTemplate(CreateRow);
        }

        public IList FlowItemsSource
        {
            get => (IList)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        public int FlowColumnCount
        {
            get => (int)GetValue(FlowColumnCountProperty);
            set => SetValue(FlowColumnCountProperty, value);
        }

        public DataTemplate FlowColumnTemplate
        {
            get => (DataTemplate)GetValue(FlowColumnTemplateProperty);
            set => SetValue(FlowColumnTemplateProperty, value);
        }

        /// <summary>
        /// Rows are rebuilt only when FlowItemsSource, FlowColumnCount or FlowColumnTemplate is
        /// set. Items added to or removed from the same FlowItemsSource collection later leave the
        /// rows unchanged, unlike the DLToolkit FlowListView, which also follows a source that
        /// raises INotifyCollectionChanged.
        /// </summary>
        static void Rebuild(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            var items = list.FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            int columns = Math.Max(1, list.FlowColumnCount);
            list.ItemsSource = Enumerable.Range(0, (items.Count + columns - 1) / columns)
                .Select(row => items.Skip(row * columns).Take(columns).ToList())
                .ToList();
        }

        Cell CreateRow()
        {
            var grid = new Grid { ColumnSpacing = 0 };
            var cell = new ViewCell { View = grid };
            cell.BindingContextChanged += (s, e) =>
            {
                grid.Children.Clear();
                grid.ColumnDefinitions.Clear();
                if (!(cell.BindingContext is List<object> row) || FlowColumnTemplate == null)
                    return;
                for (int column = 0; column < FlowColumnCount; column++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                for (int column = 0; column < row.Count; column++)
                {
                    var item = row[column];
                    var view = (View)FlowColumnTemplate.CreateContent();
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, args) => FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, FlowItemsSource.IndexOf(item)));
                    view.GestureRecognizers.Add(tap);
                    grid.Children.Add(view, column, 0);
                }
            };
            cell.Appearing += (s, e) =>
            {
                if (cell.BindingContext is List<object> row)
                    foreach (var item in row)
                        FlowItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(item, FlowItemsSource.IndexOf(item)));
            };
            return cell;
        }
    }
}
