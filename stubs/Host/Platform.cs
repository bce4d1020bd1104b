// Stands in for the phone's platform layer (what Xamarin.Forms.Platform.Android gives an app): the UI
// thread and its message loop, timers, opening addresses, screen size, and the services a platform head
// registers with DependencyService (system resources, stored properties, base URL, picture picker,
// Facebook sign-in).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Device = Xamarin.Forms.Device;
using ZaldaTia.Models;

namespace ZaldaTia.Host
{
    /// <summary>The UI thread: one thread running a queue, and the SynchronizationContext that posts to it.</summary>
    sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<(Action action, bool counts)> queue = new BlockingCollection<(Action, bool)>();
        readonly Thread thread;
        readonly Action<Exception> onError;
        int pending;   // counted work queued or running
        long posted;   // counted work ever queued
        long expecting; // when an HTTP answer arrived off this thread and its continuation is not queued yet

        public UiThread(Action<Exception> onError)
        {
            this.onError = onError;
            thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;
        public bool Busy
        {
            get
            {
                if (Volatile.Read(ref pending) > 0) return true;
                long since = Interlocked.Read(ref expecting);
                return since != 0 && Stopwatch.GetElapsedTime(since) < TimeSpan.FromMilliseconds(500);
            }
        }

        /// <summary>An HTTP answer came in: its awaiting code will post here shortly (the body is read first).</summary>
        public void ExpectPost()
        {
            if (!IsCurrent) Interlocked.Exchange(ref expecting, Stopwatch.GetTimestamp());
        }
        public long Posted => Interlocked.Read(ref posted);

        /// <summary>Queues work; timer ticks pass counts = false so repeating timers never keep the phone busy.</summary>
        public void Enqueue(Action action, bool counts = true)
        {
            if (queue.IsAddingCompleted) return;
            if (counts) { Interlocked.Increment(ref pending); Interlocked.Increment(ref posted); Interlocked.Exchange(ref expecting, 0); }
            try { queue.Add((action, counts)); }
            catch (InvalidOperationException) { if (counts) Interlocked.Decrement(ref pending); }
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            InvokeAsync(() => { d(state); return 0; }).GetAwaiter().GetResult();
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs f on the UI thread; its exception goes to the caller, not to the error lines.</summary>
        public Task<T> InvokeAsync<T>(Func<T> f)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enqueue(() =>
            {
                try { done.SetResult(f()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (queue.IsAddingCompleted) done.TrySetException(new ObjectDisposedException("phone"));
            return done.Task;
        }

        public void Stop() => queue.CompleteAdding();

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (action, counts) in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { onError(e); }
                finally { if (counts) Interlocked.Decrement(ref pending); }
            }
        }
    }

    /// <summary>Counts the HttpClient (and WebClient) requests in flight in this process.</summary>
    static class HttpWatch
    {
        static int inFlight;
        static long started;
        static int subscribed;

        public static int InFlight => Volatile.Read(ref inFlight);
        public static long Started => Interlocked.Read(ref started);

        /// <summary>The running phone's UI thread, told of each answer.</summary>
        public static volatile UiThread Ui;

        public static void Init()
        {
            if (Interlocked.Exchange(ref subscribed, 1) == 0)
                DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
                {
                    if (listener.Name == "HttpHandlerDiagnosticListener")
                        listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnEvent),
                            name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
                }));
        }

        static void OnEvent(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request") { Interlocked.Increment(ref started); Interlocked.Increment(ref inFlight); }
            else if (e.Key == "System.Net.Http.Response") { Ui?.ExpectPost(); Interlocked.Decrement(ref inFlight); }
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) { this.next = next; }
            public void OnNext(T value) => next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }

    /// <summary>Device.PlatformServices for the phone.</summary>
    sealed class HostPlatform : IPlatformServices
    {
        readonly UiThread ui;
        readonly Action<string> record;
        readonly List<Timer> timers = new List<Timer>();
        volatile bool stopped;

        public HostPlatform(UiThread ui, Action<string> record) { this.ui = ui; this.record = record; }

        public bool IsInvokeRequired => !ui.IsCurrent;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => ui.Enqueue(action);
        public Ticker CreateTicker() => new StillTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("the phone stand-in loads no images");
        public IIsolatedStorageFile GetUserStoreForApplication() => new EmptyStore();
        public void OpenUriAction(Uri uri) => record("opened: " + uri.OriginalString);
        public void QuitApplication() => record("quit requested");

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 18;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 14;
                case NamedSize.Body: return 16;
                default: return 14;
            }
        }

        /// <summary>Runs callback on the UI thread every interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Enqueue(() =>
            {
                if (stopped) return;
                if (callback() && !stopped) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }, counts: false));
            lock (timers) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            stopped = true;
            lock (timers) { foreach (var t in timers) t.Dispose(); timers.Clear(); }
        }

        static string Hex(byte[] bytes) => Convert.ToHexString(bytes).ToLowerInvariant();

        /// <summary>The app runs no animations, so the animation ticker never ticks.</summary>
        sealed class StillTicker : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }
    }

    /// <summary>The app's private storage, which only UriImageSource's cache asks for: always empty.</summary>
    sealed class EmptyStore : IIsolatedStorageFile
    {
        public Task CreateDirectoryAsync(string path) => Task.CompletedTask;
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(false);
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(DateTimeOffset.MinValue);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException("the phone stand-in stores no files");
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => OpenFileAsync(path, mode, access);
    }

    sealed class HostDeviceInfo : DeviceInfo
    {
        public static readonly Size Screen = new Size(360, 640);
        public override Size PixelScreenSize => new Size(Screen.Width * 3, Screen.Height * 3);
        public override Size ScaledScreenSize => Screen;
        public override double ScalingFactor => 3;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties storage of one phone: an App opened again on it finds what was saved.</summary>
    sealed class PropertiesStore : IDeserializer
    {
        Dictionary<string, object> saved = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(saved));

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            saved = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }
    }

    /// <summary>The platform's folder of local web files: the program's own folder.</summary>
    sealed class BaseUrl : IBaseUrl
    {
        public string Get() => new Uri(AppContext.BaseDirectory.TrimEnd('/') + "/").AbsoluteUri;
    }

    /// <summary>The photo picker: the phone asks for a file path on its next input line.</summary>
    sealed class PicturePicker : IPicturePicker
    {
        readonly Phone phone;
        public PicturePicker(Phone phone) { this.phone = phone; }
        public Task<Stream> GetImageStreamAsync() => phone.AskForPicture();
    }

    /// <summary>The Facebook sign-in: always the same test profile.</summary>
    sealed class FacebookLogin : IFacebookLogin
    {
        public Task<FacebookProfile> Login() => Task.FromResult(new FacebookProfile
        {
            Id = "10000000001",
            Name = "Test Facebook User",
            Email = "facebook.user@example.com",
            Picture = new Picture { Data = new Data { IsSilhouette = false, Url = "https://graph.facebook.example/10000000001/picture" } },
        });
    }
}
