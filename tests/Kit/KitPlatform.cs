using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace STIGReviewer.Tests.Kit;

/// <summary>
/// The platform part the kit needs, installed as stubs/MauiHost does: a dispatcher that runs work
/// at once, MainThread on it, app data under a temp folder, and a clipboard held in memory; saved exports are kept in memory.
/// </summary>
internal static class KitPlatform
{
    public static readonly string Root = Directory.CreateTempSubdirectory("stigkit-").FullName;
    public static readonly MemoryClipboard Clipboard = new();
    public static readonly MemorySaver Saver = new();
    private static readonly object Gate = new();
    private static bool _installed;

    public static void Install()
    {
        lock (Gate)
        {
            if (_installed) return;
            _installed = true;
            DispatcherProvider.SetCurrent(new InlineDispatcher());
            Internal(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => true), (Action<Action>)(a => a()));
            Internal(typeof(FileSystem), "SetCurrent", new TempFileSystem());
            Internal(typeof(Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard), "SetDefault", Clipboard);
        }
    }

    private static void Internal(Type type, string method, params object[] args)
        => type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, args);

    private sealed class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) { _ = Task.Delay(delay).ContinueWith(_ => action()); return true; }
        public IDispatcherTimer CreateTimer() => new Timer();
        public IDispatcher? GetForCurrentThread() => this;

        private sealed class Timer : IDispatcherTimer
        {
            private System.Threading.Timer? _timer;
            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; } = true;
            public bool IsRunning => _timer is not null;
            public event EventHandler? Tick;
            public void Start() => _timer ??= new System.Threading.Timer(_ => { if (!IsRepeating) Stop(); Tick?.Invoke(this, EventArgs.Empty); }, null, Interval, Interval);
            public void Stop() { _timer?.Dispose(); _timer = null; }
        }
    }

    private sealed class TempFileSystem : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(Root, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Root, "data")).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(filename));
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(filename));
    }

    internal sealed class MemoryClipboard : IClipboard
    {
        public string? Text { get; private set; }
        public bool HasText => Text is not null;
        public event EventHandler<EventArgs>? ClipboardContentChanged;
        public Task SetTextAsync(string? text) { Text = text; ClipboardContentChanged?.Invoke(this, EventArgs.Empty); return Task.CompletedTask; }
        public Task<string?> GetTextAsync() => Task.FromResult(Text);
    }

    internal sealed class MemorySaver : CommunityToolkit.Maui.Storage.IFileSaver
    {
        public readonly System.Collections.Concurrent.ConcurrentDictionary<string, byte[]> Files = new();

        public Task<CommunityToolkit.Maui.Storage.FileSaverResult> SaveAsync(string initialPath, string fileName, Stream stream, CancellationToken cancellationToken = default)
        {
            Files[fileName] = ((MemoryStream)stream).ToArray();
            return Task.FromResult(new CommunityToolkit.Maui.Storage.FileSaverResult(fileName, null));
        }

        public Task<CommunityToolkit.Maui.Storage.FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default)
            => SaveAsync(string.Empty, fileName, stream, cancellationToken);
    }
}
