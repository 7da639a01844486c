// Stand-in for Xamarin.Forms.Platform.Android's AndroidPlatformServices: Device's services on this screenless phone (main-thread work and timers on the app loop, Device.OpenUri as `[browser] url`).
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly Screenless platform;

        public PlatformServices(Screenless platform)
        {
            this.platform = platform;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != platform.Loop.Thread;

        /// <summary>
        /// This is fixed at Light, where Xamarin.Forms reads the phone's night mode, so a dark
        /// theme never shows here.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => platform.Loop.BeginInvoke(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => platform.Loop.StartTimer(interval, callback);

        public Ticker CreateTicker() => new LoopTicker(platform.Loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var text = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    text.Append(b.ToString("x2"));
                return text.ToString();
            }
        }

        /// <summary>Android's default text sizes, in dp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // The element type and useOldSizes are never read here, though Xamarin.Forms on
            // Android uses useOldSizes to pick an older set of sizes.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, where Xamarin.Forms maps Android's named system
        /// colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            // A failed status throws here, where Xamarin.Forms logs a warning and returns null.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>The browser (or the app the link belongs to) opening: one trace line.</summary>
        public void OpenUriAction(Uri uri) => Trace.WriteLine("[browser] " + uri.AbsoluteUri);

        public void QuitApplication() => platform.Activity.Finish();

        /// <summary>No native views here, so nothing has a native size of its own.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
    }

    /// <summary>The app's private storage (Forms keeps its image cache there): a folder beside the app's files folder.</summary>
    sealed class AppStorage : IIsolatedStorageFile
    {
        readonly string root = Path.Combine(Path.GetDirectoryName(Xamarin.Essentials.FileSystem.AppDataDirectory), "isolated");

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    /// <summary>Animation ticks every 16 ms on the app loop while Forms has animations running.</summary>
    sealed class LoopTicker : Ticker
    {
        readonly AppLoop loop;
        int generation;
        bool running;

        public LoopTicker(AppLoop loop)
        {
            this.loop = loop;
        }

        protected override void EnableTimer()
        {
            running = true;
            var mine = ++generation;
            // Unlike Android's ticker, which follows display frames, ticks come from a 16 ms loop
            // timer. Each enable bumps the generation, so a timer left over from an earlier enable
            // stops at its next tick.
            loop.StartTimer(TimeSpan.FromMilliseconds(16), () =>
            {
                if (!running || mine != generation)
                    return false;
                SendSignals();
                return running && mine == generation;
            });
        }

        protected override void DisableTimer()
        {
            running = false;
        }
    }

    /// <summary>A 1080 x 1920 phone at 3x, upright.</summary>
    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public PhoneDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>Application asks for the platform's system resources when it is built; this platform brings no styles of its own.</summary>
    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
