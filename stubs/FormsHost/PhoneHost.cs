// Stand-in for the phone's Xamarin.Forms platform (what Forms.Init and a phone's renderers give
// an app): platform services, device info and system resources; the app-wide navigation with its
// modal stack; Appearing and Disappearing as a phone sends them; alerts kept, printed and answered.
// It draws nothing and reads no keys: each page shown and each alert is printed as one line.
using System.Reflection;
using TELMEREL;
using TELMEREL.DataWS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public class PhoneHost : INavigation
    {
        static PhoneHost current;

        public App App { get; private set; }

        /// <summary>Every alert the app showed, in order.</summary>
        public List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        /// <summary>The answer to the next two-button alerts: accept (true) or cancel.</summary>
        public bool AcceptAlerts { get; set; } = true;

        /// <summary>The pages on screen, outermost first.</summary>
        public IReadOnlyList<Page> Shown => shown;

        readonly MainThread mainThread = new MainThread();
        readonly List<Page> modals = new List<Page>();
        List<Page> shown = new List<Page>();

        public static PhoneHost Start(string urlBase)
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            ProxyWebApi.urlBase = urlBase;

            if (current != null)
                MessagingCenter.Unsubscribe<Page, AlertArguments>(current, Page.AlertSignalName);
            var host = current = new PhoneHost();
            MessagingCenter.Subscribe<Page, AlertArguments>(host, Page.AlertSignalName, host.Answer);

            host.Do(() => host.Load(new App()));
            return host;
        }

        /// <summary>Runs what the user does on the screen on the phone's main thread, then all that it queued there.</summary>
        public void Do(Action userAction) => mainThread.Run(userAction);

        void Load(App app)
        {
            App = app;
            App.NavigationProxy.Inner = this;
            App.DescendantAdded += (sender, e) => Track(e.Element);
            App.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage))
                    return;
                // A phone shows a new MainPage in a new platform view, without the old modals.
                modals.Clear();
                TrackAll(App.MainPage);
                Show();
            };
            TrackAll(App.MainPage);
            Show();
        }

        void Answer(Page page, AlertArguments alert)
        {
            Alerts.Add(alert);
            Console.WriteLine($"[alerta] {alert.Title}: {alert.Message} [{alert.Accept ?? "-"}/{alert.Cancel}]");
            // The user answers once the alert is on screen, after the event that showed it.
            var accept = alert.Accept != null && AcceptAlerts;
            mainThread.Post(_ => alert.SetResult(accept), null);
        }

        void Track(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is Page page)
                page.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(NavigationPage.CurrentPage) || e.PropertyName == nameof(FlyoutPage.Detail))
                        Show();
                };
        }

        void TrackAll(Element element)
        {
            Track(element);
            foreach (var child in ((IElementController)element).LogicalChildren)
                TrackAll(child);
        }

        /// <summary>Sends Disappearing to the pages no longer on screen and Appearing to the new ones.</summary>
        void Show()
        {
            var now = new List<Page>();
            for (var page = modals.Count > 0 ? modals[^1] : App.MainPage; page != null;
                 page = page is NavigationPage navigation ? navigation.CurrentPage : (page as FlyoutPage)?.Detail)
                now.Add(page);
            var old = shown;
            shown = now;
            foreach (var page in old.Except(now).Reverse())
                page.SendDisappearing();
            foreach (var page in now.Except(old))
            {
                Console.WriteLine("[página] " + page.GetType().Name);
                page.SendAppearing();
            }
        }

        public IReadOnlyList<Page> ModalStack => modals;

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page page, bool animated)
        {
            TrackAll(page);
            modals.Add(page);
            Show();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            var page = modals[^1];
            modals.Remove(page);
            Show();
            return Task.FromResult(page);
        }

        // Outside a NavigationPage there is no page stack: nothing to push or pop.
        public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException("Use a NavigationPage.");
        public Task<Page> PopAsync(bool animated) => Task.FromResult<Page>(null);
        public Task PopToRootAsync(bool animated) => Task.CompletedTask;
        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("Use a NavigationPage.");
        public void RemovePage(Page page) => throw new InvalidOperationException("Use a NavigationPage.");
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task<Page> PopAsync() => PopAsync(true);
        public Task PopToRootAsync() => PopToRootAsync(true);
    }

    /// <summary>
    /// The phone's main thread: what is posted to it (the answer to an alert, the code after an
    /// await) runs once the current event is done, in order.
    /// </summary>
    class MainThread : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue((callback, state));

        public void Run(Action action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
                while (queue.Count > 0)
                {
                    var (callback, state) = queue.Dequeue();
                    callback(state);
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Console.WriteLine("[abrir] " + uri);
        public void QuitApplication() => Environment.Exit(0);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small or NamedSize.Caption => 12,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Title => 24,
            _ => 14,
        };
    }

    class PhoneTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 0, 16);
        protected override void DisableTimer() => timer?.Dispose();
    }

    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
