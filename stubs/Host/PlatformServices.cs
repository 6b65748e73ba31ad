// The stand-in phone: Xamarin.Forms' platform services, as far as this app calls them, and the
// main thread that runs the pages' handlers.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SecretText.Host
{
    public class PlatformServices : SynchronizationContext, IPlatformServices, ISystemResourcesProvider
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        Thread mainThread;
        int operations;

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        /// <summary>
        /// This throws, like the timer, hash, color, size, stream, storage, URI and quit members
        /// below, where a phone's platform services return a value or act.
        /// </summary>
        public string RuntimePlatform => throw new NotImplementedException();

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        /// <summary>
        /// Queued work runs only while Run pumps, not on a main loop that keeps running as on a
        /// phone.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => queue.Add(action);

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        // An async void handler counts as an operation until it has finished.
        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>
        /// Runs the action on this thread, the main thread while it pumps, until all that it set
        /// off has finished.
        /// </summary>
        public void Run(Action action)
        {
            var previous = Current;
            mainThread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            queue.Add(action);
            while (queue.Count > 0 || operations > 0)
            {
                queue.Take()();
            }
            SetSynchronizationContext(previous);
        }

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        public Ticker CreateTicker() => throw new NotImplementedException();

        public string GetHash(string input) => throw new NotImplementedException();

        public string GetMD5Hash(string input) => throw new NotImplementedException();

        public Color GetNamedColor(string name) => throw new NotImplementedException();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotImplementedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotImplementedException();

        public void OpenUriAction(Uri uri) => throw new NotImplementedException();

        public void QuitApplication() => throw new NotImplementedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotImplementedException();
    }
}
