// Stands in for the phone itself: starts the backend stand-in, plays the platform, creates the App, and
// turns typed commands into the taps and typing a person would do, answering with the screen as text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Device = Xamarin.Forms.Device;
using ZaldaTia.Api;
using ZaldaTia.Models;

namespace ZaldaTia.Host
{
    public sealed class Phone : IAsyncDisposable
    {
        static Phone active;

        /// <summary>How long the phone must stay quiet to count as idle, and how long it may stay busy.</summary>
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(60), Patience = TimeSpan.FromSeconds(15);

        readonly List<string> events = new List<string>();
        readonly ScreenPrinter printer = new ScreenPrinter();
        readonly PropertiesStore properties = new PropertiesStore();
        RunningApi api;
        UiThread ui;
        HostPlatform platform;
        App app;
        TextWriter consoleOut;
        ActionSheetArguments sheet;
        TaskCompletionSource<Stream> picture;

        Phone() { }

        /// <summary>The in-process backend's state (null when the phone uses a backend given by apiUrl).</summary>
        public Store Store => api?.Store;

        /// <summary>The backend's address, without a trailing slash.</summary>
        public string ApiUrl { get; private set; }

        /// <summary>The last printed text: events since the command before, then the screen.</summary>
        public string Screen { get; private set; }

        /// <summary>
        /// Starts the backend stand-in on 127.0.0.1 (unless apiUrl names one already running), the
        /// platform and a new App, and waits until the first screen is idle.
        /// </summary>
        public static async Task<Phone> StartAsync(string apiUrl = null, int port = 0)
        {
            if (active != null) throw new InvalidOperationException("Dispose the running Phone before starting another.");
            var phone = new Phone();
            active = phone;
            try
            {
                if (apiUrl == null)
                {
                    phone.api = await ApiServer.StartAsync(port);
                    apiUrl = phone.api.Url;
                }
                phone.ApiUrl = apiUrl.TrimEnd('/');
                Statics.apiLink = phone.ApiUrl + "/api/";
                Statics.MediaLink = phone.ApiUrl + "/Media/";
                HttpWatch.Init();
                phone.ui = new UiThread(phone.OnError);
                HttpWatch.Ui = phone.ui;
                await phone.OnUi(phone.Boot);
                phone.Screen = await phone.SettleAsync();
                return phone;
            }
            catch
            {
                await phone.DisposeAsync();
                throw;
            }
        }

        /// <summary>On the UI thread: points Xamarin.Forms' static state at this phone and creates the App.</summary>
        bool Boot()
        {
            platform = new HostPlatform(ui, Record);
            Device.PlatformServices = platform;
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(null);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(properties);
            DependencyService.RegisterSingleton<IBaseUrl>(new BaseUrl());
            DependencyService.RegisterSingleton<IPicturePicker>(new PicturePicker(this));
            DependencyService.RegisterSingleton<IFacebookLogin>(new FacebookLogin());
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnActionSheet);
            consoleOut = Console.Out;
            Console.SetOut(new ConsoleCapture(this, Console.Error));
            App.ScreenHeight = HostDeviceInfo.Screen.Height;
            Launch();
            return true;
        }

        /// <summary>On the UI thread: opens a new App, which finds what the one before it stored.</summary>
        void Launch()
        {
            app = new App();
            app.DescendantAdded += (s, e) => { if (e.Element is Page p) p.IsPlatformEnabled = true; };
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) ShowMainPage(); };
            ShowMainPage();
        }

        void ShowMainPage()
        {
            var main = app.MainPage;
            if (main == null) return;
            main.IsPlatformEnabled = true;
            main.Layout(new Rectangle(Point.Zero, HostDeviceInfo.Screen));
        }

        /// <summary>Runs one command, waits until the phone is idle, and returns the events and the screen.</summary>
        public async Task<string> SendAsync(string command)
        {
            if (ui == null) throw new ObjectDisposedException(nameof(Phone));
            command = (command ?? "").TrimEnd('\r', '\n');
            string problem = await OnUi(() =>
            {
                try { return Run(command); }
                catch (Exception e) { OnError(e); return null; }
            });
            if (problem != null) Record("bad command: " + problem);
            return Screen = await SettleAsync();
        }

        /// <summary>On the UI thread: carries out a command; returns what is wrong with it, or null.</summary>
        string Run(string command)
        {
            if (picture != null)
            {
                var path = command.Trim();
                if (path.Length > 0 && !File.Exists(path)) return "no picture file at " + path;
                var waiting = picture;
                picture = null;
                waiting.SetResult(path.Length == 0 ? null : File.OpenRead(path));
                return null;
            }
            var trimmed = command.Trim();
            int space = trimmed.IndexOf(' ');
            string verb = space < 0 ? trimmed : trimmed.Substring(0, space);
            string rest = space < 0 ? "" : trimmed.Substring(space + 1).Trim();
            if (sheet != null && verb != "choose" && verb != "back" && verb != "quit" && verb != "")
                return "an action sheet is open: choose TEXT, or back to dismiss it";
            switch (verb)
            {
                case "": return null;
                case "quit": return null;
                case "back": return Back();
                case "restart": Launch(); return null;
                case "tab": return Tab(rest);
                case "choose": return Choose(rest);
                case "tap":
                case "type":
                case "pick":
                    // TEXT and VALUE are all that follows the number and one space; TEXT may be empty.
                    var parts = Regex.Match(command, @"^\s*\S+\s+(\S+)(?: (.*))?$");
                    string number = parts.Success ? parts.Groups[1].Value : "";
                    string value = parts.Groups[2].Value;
                    if (!int.TryParse(number, out int n) || n < 1 || n > printer.Targets.Count)
                        return $"no item {(number.Length == 0 ? "number given" : number)} on this screen";
                    object target = printer.Targets[n - 1];
                    return verb == "tap" ? Tap(target) : verb == "type" ? Type(target, value) : Pick(target, value.Trim());
                default:
                    return "unknown command: " + trimmed + " (commands: tap N, type N TEXT, pick N VALUE, tab TITLE, back, choose TEXT, restart, quit)";
            }
        }

        static string Tap(object target)
        {
            switch (target)
            {
                case Button button: ((IButtonController)button).SendClicked(); return null;
                case ImageButton imageButton: ((IButtonController)imageButton).SendClicked(); return null;
                case CheckBox check: check.IsChecked = !check.IsChecked; return null;
                case ToolbarItem item: ((IMenuItemController)item).Activate(); return null;
                case ListRow row: row.List.NotifyRowTapped(row.Index, row.Cell); return null;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
                    return null;
                default: return "that item cannot be tapped (type or pick it)";
            }
        }

        static string Type(object target, string text)
        {
            switch (target)
            {
                case Entry entry: entry.Text = text; return null;
                case Editor editor: editor.Text = text; return null;
                default: return "that item takes no text";
            }
        }

        static string Pick(object target, string value)
        {
            switch (target)
            {
                case Picker picker:
                    int index = picker.Items.IndexOf(value);
                    if (index < 0) return $"no choice \"{value}\" in that picker";
                    picker.SelectedIndex = index;
                    return null;
                case DatePicker date:
                    if (!DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)) return "a date is written yyyy-MM-dd";
                    date.Date = day;
                    return null;
                case TimePicker time:
                    if (!TimeSpan.TryParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture, out var clock) || clock.TotalHours >= 24) return "a time is written HH:mm";
                    time.Time = clock;
                    return null;
                default: return "that item has nothing to pick";
            }
        }

        string Back()
        {
            if (sheet != null)
            {
                // As on Android, the back key dismisses an open action sheet, which then answers null.
                var dismissed = sheet;
                sheet = null;
                dismissed.SetResult(null);
                return null;
            }
            var main = app.MainPage;
            if (main == null) return "nothing to go back to";
            if (main.Navigation.ModalStack.Count > 0) { _ = main.Navigation.PopModalAsync(); return null; }
            if (main is Shell shell && shell.CurrentItem?.CurrentItem is ShellSection section && section.Stack.Count > 1) { _ = section.Navigation.PopAsync(); return null; }
            if (main is NavigationPage navigation && navigation.Navigation.NavigationStack.Count > 1) { _ = navigation.PopAsync(); return null; }
            return "nothing to go back to";
        }

        string Tab(string title)
        {
            var bar = app.MainPage?.Navigation.ModalStack.Count > 0 ? null : (app.MainPage as Shell)?.CurrentItem;
            var section = bar?.Items.FirstOrDefault(s => string.Equals(s.Title, title, StringComparison.OrdinalIgnoreCase));
            if (section == null) return bar == null ? "no tabs on this screen" : $"no tab \"{title}\"";
            // As on the phone, tapping the tab that is showing goes back to its first page.
            if (section == bar.CurrentItem) _ = section.Navigation.PopToRootAsync();
            else bar.CurrentItem = section;
            return null;
        }

        string Choose(string text)
        {
            if (sheet == null) return "no action sheet is waiting";
            if (!SheetChoices().Contains(text)) return $"no choice \"{text}\" in the action sheet";
            var answered = sheet;
            sheet = null;
            answered.SetResult(text);
            return null;
        }

        /// <summary>The open action sheet's buttons as the phone lists them: choices, destruction, cancel.</summary>
        IEnumerable<string> SheetChoices() =>
            (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);

        void OnAlert(Page page, AlertArguments args)
        {
            Record($"ALERT {args.Title}: {ScreenPrinter.OneLine(args.Message)}");
            args.SetResult(false);
        }

        void OnActionSheet(Page page, ActionSheetArguments args)
        {
            sheet?.SetResult(null);
            sheet = args;
        }

        /// <summary>Called by the picture picker on the UI thread: the next command line is the file's path.</summary>
        internal Task<Stream> AskForPicture()
        {
            picture?.TrySetResult(null);
            picture = new TaskCompletionSource<Stream>();
            return picture.Task;
        }

        void Record(string line)
        {
            lock (events) events.Add(line);
        }

        void OnError(Exception e)
        {
            if (e is AggregateException a && a.InnerExceptions.Count == 1) e = a.InnerException;
            Record($"error: {e.GetType().Name}: {ScreenPrinter.OneLine(e.Message)}");
        }

        /// <summary>
        /// Waits until the UI queue is empty and no HTTP request is in flight for a quiet spell, prints the
        /// screen, and prints again while printing itself set off work (cells appearing load more rows).
        /// </summary>
        async Task<string> SettleAsync()
        {
            var clock = Stopwatch.StartNew();
            string text = null;
            for (int round = 0; round < 12; round++)
            {
                bool idle = await WaitIdleAsync(clock);
                long posted = ui.Posted, requests = HttpWatch.Started;
                text = await OnUi(Print);
                if (!idle) return text + "\n(the phone was still busy after " + Patience.TotalSeconds + " s)";
                await WaitIdleAsync(clock);
                // The print itself is one posted item; anything more was set off by it.
                if (ui.Posted == posted + 1 && HttpWatch.Started == requests) break;
            }
            return text;
        }

        /// <summary>Runs f on the UI thread, giving up when that thread has not answered for the whole patience.</summary>
        async Task<T> OnUi<T>(Func<T> f)
        {
            var work = ui.InvokeAsync(f);
            if (await Task.WhenAny(work, Task.Delay(Patience)) != work)
                throw new TimeoutException($"the phone's UI thread has not answered for {Patience.TotalSeconds} s");
            return await work;
        }

        async Task<bool> WaitIdleAsync(Stopwatch clock)
        {
            var quiet = Stopwatch.StartNew();
            while (clock.Elapsed < Patience)
            {
                if (ui.Busy || HttpWatch.InFlight > 0) quiet.Restart();
                else if (quiet.Elapsed >= Quiet) return true;
                await Task.Delay(5);
            }
            return false;
        }

        /// <summary>On the UI thread: the events since the last print, then the current screen.</summary>
        string Print()
        {
            string screen;
            try
            {
                var main = app.MainPage;
                Page page = null;
                bool modal = false;
                if (main != null)
                {
                    Enable(main);
                    var modals = main.Navigation.ModalStack;
                    foreach (var m in modals) Enable(m);
                    modal = modals.Count > 0;
                    page = Top(modal ? modals[modals.Count - 1] : main);
                }
                screen = printer.Print(page, modal, main as Shell);
            }
            catch (Exception e)
            {
                OnError(e);
                screen = "page: (could not be printed)";
            }
            var sb = new StringBuilder();
            lock (events)
            {
                foreach (var line in events) sb.Append(line).Append('\n');
                events.Clear();
            }
            if (sheet != null)
                sb.Append($"ACTION SHEET {sheet.Title}: {string.Join(" | ", SheetChoices())} (choose TEXT)\n");
            if (picture != null)
                sb.Append("picture: type the path of a picture file\n");
            return sb.Append(screen).ToString();
        }

        /// <summary>The page a person sees inside a shell or navigation page.</summary>
        static Page Top(Page page)
        {
            switch (page)
            {
                case Shell shell:
                    var section = shell.CurrentItem?.CurrentItem;
                    if (section == null) return shell;
                    if (section.Stack.Count > 1) return section.Stack[section.Stack.Count - 1];
                    return section.CurrentItem == null ? shell : ((IShellContentController)section.CurrentItem).GetOrCreateContent();
                case NavigationPage navigation:
                    return Top(navigation.CurrentPage);
                default:
                    return page;
            }
        }

        /// <summary>Marks every page that could be showing as having a platform, so its alerts reach MessagingCenter.</summary>
        static void Enable(Page page)
        {
            if (page == null) return;
            page.IsPlatformEnabled = true;
            if (page is Shell shell)
                foreach (var item in shell.Items)
                    foreach (var section in item.Items)
                    {
                        foreach (var p in section.Stack) Enable(p);
                        foreach (var content in section.Items) Enable(((IShellContentController)content).Page);
                    }
            else if (page is NavigationPage navigation)
                foreach (var p in navigation.Navigation.NavigationStack) Enable(p);
        }

        public async ValueTask DisposeAsync()
        {
            if (ui != null)
            {
                // A UI thread stuck in app code must not keep the phone from closing.
                var cleanup = ui.InvokeAsync(() =>
                {
                    platform?.Stop();
                    MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
                    MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
                    if (Application.Current == app) Application.Current = null;
                    return true;
                });
                await Task.WhenAny(cleanup, Task.Delay(Patience));
                ui.Stop();
                if (HttpWatch.Ui == ui) HttpWatch.Ui = null;
                ui = null;
            }
            if (consoleOut != null) { Console.SetOut(consoleOut); consoleOut = null; }
            if (api != null) { await api.DisposeAsync(); api = null; }
            if (active == this) active = null;
        }

        /// <summary>Console output written on the UI thread (by the app and the plug-in stand-ins) becomes events.</summary>
        sealed class ConsoleCapture : TextWriter
        {
            readonly Phone phone;
            readonly TextWriter elsewhere;
            readonly StringBuilder line = new StringBuilder();

            public ConsoleCapture(Phone phone, TextWriter elsewhere) { this.phone = phone; this.elsewhere = elsewhere; }

            public override Encoding Encoding => Encoding.UTF8;

            public override void Write(char value)
            {
                if (phone.ui == null || !phone.ui.IsCurrent) { elsewhere.Write(value); return; }
                lock (line)
                {
                    if (value == '\n') { phone.Record(line.ToString().TrimEnd('\r')); line.Clear(); }
                    else line.Append(value);
                }
            }
        }
    }
}
