// Stands in for the phone's display: writes the page that is showing as text, numbering everything that
// can be used, and realizes list cells and carousel items the way the platform's renderers would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DLToolkit.Forms.Controls;
using Xamarin.Forms;

namespace ZaldaTia.Host
{
    /// <summary>A numbered plain-ListView row.</summary>
    sealed class ListRow
    {
        public ListView List; public int Index; public Cell Cell;
    }

    sealed class ScreenPrinter
    {
        /// <summary>Cells that have been sent Appearing (once each).</summary>
        readonly ConditionalWeakTable<Cell, object> appeared = new ConditionalWeakTable<Cell, object>();
        /// <summary>Realized carousel items, per carousel.</summary>
        readonly ConditionalWeakTable<CarouselView, Realized> carousels = new ConditionalWeakTable<CarouselView, Realized>();

        sealed class Realized { public List<object> Items = new List<object>(); public List<View> Views = new List<View>(); }

        /// <summary>What each number of the last screen stands for (number N is Targets[N - 1]).</summary>
        public List<object> Targets { get; private set; } = new List<object>();

        public string Print(Page page, bool modal, Shell shell)
        {
            Targets = new List<object>();
            var lines = new List<string>();
            if (page == null)
                lines.Add("page: (none)");
            else
            {
                lines.Add($"page: {page.GetType().Name}" + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"") + (modal ? " (modal)" : ""));
                var tools = page.ToolbarItems.Select(t => $"[{Add(t)}] {(string.IsNullOrEmpty(t.Text) ? Source(t.IconImageSource) : t.Text)}").ToList();
                if (tools.Count > 0) lines.Add("toolbar: " + string.Join(" | ", tools));
                Walk(page, lines, "");
            }
            if (shell != null && !modal && shell.CurrentItem != null && shell.CurrentItem.Items.Count > 0)
                lines.Add("tabs: " + string.Join(" | ", shell.CurrentItem.Items.Select(s => s == shell.CurrentItem.CurrentItem ? $"[{s.Title}]" : s.Title)));
            return string.Join("\n", lines);
        }

        int Add(object target) { Targets.Add(target); return Targets.Count; }

        void Walk(Element e, List<string> lines, string indent)
        {
            if (e == null || e is VisualElement ve && !ve.IsVisible) return;
            if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                int n = Add(v);
                var inner = new List<string>();
                Self(v, inner, "");
                lines.Add($"{indent}[{n}] tap: {Inline(inner)}");
                return;
            }
            Self(e, lines, indent);
        }

        void Self(Element e, List<string> lines, string indent)
        {
            switch (e)
            {
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(text)) lines.Add(indent + OneLine(text));
                    break;
                case Button button:
                    lines.Add($"{indent}[{Add(button)}] button: " + (string.IsNullOrEmpty(button.Text) ? $"({Source(button.ImageSource)})" : OneLine(button.Text)));
                    break;
                case ImageButton imageButton:
                    lines.Add($"{indent}[{Add(imageButton)}] imagebutton: {Source(imageButton.Source)}");
                    break;
                case Entry entry:
                    lines.Add($"{indent}[{Add(entry)}] entry{(entry.IsPassword ? " (password)" : "")}: \"{entry.Text}\"" + Hint(entry.Placeholder));
                    break;
                case Editor editor:
                    lines.Add($"{indent}[{Add(editor)}] editor: \"{OneLine(editor.Text)}\"" + Hint(editor.Placeholder));
                    break;
                case Picker picker:
                    lines.Add($"{indent}[{Add(picker)}] picker{(string.IsNullOrEmpty(picker.Title) ? "" : " " + picker.Title)}: "
                        + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)")
                        + $" [{string.Join(" | ", picker.Items)}]");
                    break;
                case DatePicker date:
                    lines.Add($"{indent}[{Add(date)}] date: {date.Date:yyyy-MM-dd}");
                    break;
                case TimePicker time:
                    lines.Add($"{indent}[{Add(time)}] time: {time.Time:hh\\:mm}");
                    break;
                case CheckBox check:
                    lines.Add($"{indent}[{Add(check)}] checkbox: {(check.IsChecked ? "[x]" : "[ ]")}");
                    break;
                case Image image:
                    lines.Add($"{indent}image: {Source(image.Source)}");
                    break;
                case WebView web:
                    lines.Add(indent + "web: " + (web.Source is UrlWebViewSource url ? url.Url
                        : web.Source is HtmlWebViewSource html ? "html " + Regex.Replace(html.Html ?? "", @"\s+", " ").Trim() : "(empty)"));
                    break;
                case ActivityIndicator busy:
                    if (busy.IsRunning) lines.Add(indent + "(loading)");
                    break;
                case ListView list:
                    PrintList(list, lines, indent);
                    break;
                case CarouselView carousel:
                    PrintCarousel(carousel, lines, indent);
                    break;
                // The dots of an IndicatorView print nothing here, while on a phone they are drawn
                // beside the carousel.
                case IndicatorView _:
                    break;
                case ContentPage page:
                    Walk(page.Content, lines, indent);
                    break;
                case Page _:
                    break;
                case ScrollView scroll:
                    Walk(scroll.Content, lines, indent);
                    break;
                case ContentView content:
                    Walk(content.Content, lines, indent);
                    break;
                case Grid grid:
                    foreach (var child in grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn))
                        Walk(child, lines, indent);
                    break;
                case Layout layout:
                    foreach (var child in ((ILayoutController)layout).Children)
                        Walk(child, lines, indent);
                    break;
                default:
                    foreach (var child in ((IElementController)e).LogicalChildren)
                        Walk(child, lines, indent);
                    break;
            }
        }

        void PrintList(ListView list, List<string> lines, string indent)
        {
            var cells = list.TemplatedItems;
            if (cells.Count == 0) { lines.Add(indent + "(empty list)"); return; }
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                // Every cell is built and sent Appearing on the first print of its list, and only
                // once, so all rows count as on screen. The Android ListView builds cells only for
                // the rows in view, as they scroll in.
                if (!appeared.TryGetValue(cell, out _))
                {
                    appeared.Add(cell, null);
                    cell.SendAppearing();
                }
                var inner = new List<string>();
                if (list is FlowListView)
                {
                    // Each column view of the row carries its own tap, so it prints as its own line.
                    Walk(((ViewCell)cell).View, inner, indent + "  ");
                    if (i == 0) lines.Add(indent + "list:");
                    lines.AddRange(inner);
                }
                else
                {
                    int n = Add(new ListRow { List = list, Index = i, Cell = cell });
                    Walk(((ViewCell)cell).View, inner, "");
                    lines.Add($"{indent}[{n}] row: {Inline(inner)}");
                }
            }
        }

        void PrintCarousel(CarouselView carousel, List<string> lines, string indent)
        {
            var items = carousel.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var realized = carousels.GetOrCreateValue(carousel);
            // Every carousel item gets a view from ItemTemplate, and all the views are dropped and
            // rebuilt whenever the item list differs from the last one printed. The Android
            // CarouselView builds views only for the items near the one showing, and reuses them.
            if (!realized.Items.SequenceEqual(items))
            {
                foreach (var old in realized.Views) carousel.RemoveLogicalChild(old);
                realized.Items = items;
                realized.Views = items.Select(item =>
                {
                    var view = (View)carousel.ItemTemplate.CreateContent();
                    view.BindingContext = item;
                    carousel.AddLogicalChild(view);
                    return view;
                }).ToList();
            }
            if (items.Count == 0) { lines.Add(indent + "carousel: (empty)"); return; }
            lines.Add($"{indent}carousel: {items.Count} items, position {carousel.Position}");
            for (int i = 0; i < realized.Views.Count; i++)
            {
                var inner = new List<string>();
                Walk(realized.Views[i], inner, "");
                if (inner.Count == 0) inner.Add("(empty)");
                for (int j = 0; j < inner.Count; j++)
                    lines.Add(indent + (j > 0 ? "    " : i == carousel.Position ? "  > " : "  - ") + inner[j]);
            }
        }

        static string Inline(List<string> inner) => inner.Count == 0 ? "(empty)" : string.Join(" | ", inner.Select(l => l.Trim()));

        static string Hint(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : $" ({placeholder})";

        /// <summary>Text on one line: line breaks become " / ".</summary>
        public static string OneLine(string text) => (text ?? "").Trim().Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", " / ");

        public static string Source(ImageSource source)
        {
            switch (source)
            {
                case null: return "(none)";
                case FileImageSource file: return string.IsNullOrEmpty(file.File) ? "(none)" : file.File;
                case UriImageSource uri: return uri.Uri?.OriginalString ?? "(none)";
                default: return "(" + source.GetType().Name + ")";
            }
        }
    }
}
