// The phone stand-in's platform: what a Xamarin.Forms platform (Android, iOS) gives the app, reduced
// to a console: a main thread that runs posted work in order, and the platform services.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZenleRo.Host
{
    /// <summary>
    /// The main thread's queue: async continuations and BeginInvokeOnMainThread land here and run
    /// one at a time, in order. It counts the async void handlers under way.
    /// </summary>
    public class MainThreadContext : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int operations;

        public Thread Thread { get; } = Thread.CurrentThread;

        public int Operations => Volatile.Read(ref operations);

        public int Queued => queue.Count;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the next queued callback, waiting up to timeout for one.</summary>
        public bool RunOne(TimeSpan timeout)
        {
            if (!queue.TryTake(out var item, timeout))
                return false;
            item.callback(item.state);
            return true;
        }
    }

    public class ConsolePlatformServices : IPlatformServices
    {
        readonly MainThreadContext mainThread;
        readonly Func<TextWriter> output;

        public ConsolePlatformServices(MainThreadContext mainThread, Func<TextWriter> output)
        {
            this.mainThread = mainThread;
            this.output = output;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread.Thread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => "ConsolePhone";

        public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);

        public Ticker CreateTicker() => new ConsoleTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 18;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, whereas the platforms map named colors to real
        /// ones.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is not passed on, so a cancelled load still runs to the end.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The console phone has no isolated storage.");

        public void OpenUriAction(Uri uri) => output().WriteLine("OPEN " + uri.AbsoluteUri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => mainThread.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// Every native view measures as zero size here, whereas a platform measures the real
        /// control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        /// <summary>No animation runs on a text screen.</summary>
        class ConsoleTicker : Ticker
        {
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }

    public class ConsoleSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
