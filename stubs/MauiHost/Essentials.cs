// Platform stand-in (stubs/MauiHost): the MAUI Essentials implementations a platform supplies,
// installed through the internal setters MAUI keeps for them (see MauiHostPlatform.InstallEssentials).
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;

namespace MauiHost;

/// <summary>App data and cache folders under the host's home folder; package files beside the program.</summary>
sealed class HostFileSystem(string home) : IFileSystem
{
    public string AppDataDirectory => Directory.CreateDirectory(home).FullName;
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(home, "cache")).FullName;
    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

/// <summary>Preferences kept in one JSON file: { sharedName: { key: value } } ("" = default store).</summary>
sealed class HostPreferences(string file) : IPreferences
{
    readonly object _lock = new();
    JsonObject? _data;

    JsonObject Store(string? sharedName)
    {
        _data ??= File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? new() : new();
        return _data[sharedName ?? ""] as JsonObject ?? (JsonObject)(_data[sharedName ?? ""] = new JsonObject());
    }

    void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        File.WriteAllText(file, _data!.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }

    public bool ContainsKey(string key, string? sharedName = null) { lock (_lock) return Store(sharedName).ContainsKey(key); }
    public void Remove(string key, string? sharedName = null) { lock (_lock) { Store(sharedName).Remove(key); Save(); } }
    public void Clear(string? sharedName = null) { lock (_lock) { Store(sharedName).Clear(); Save(); } }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        lock (_lock)
        {
            if (value is null) Store(sharedName).Remove(key);
            else Store(sharedName)[key] = value is DateTime d ? d.ToBinary().ToString(CultureInfo.InvariantCulture)
                : value is DateTimeOffset o ? o.ToString("O", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture);
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        lock (_lock)
        {
            if (Store(sharedName)[key]?.GetValue<string>() is not string s) return defaultValue;
            var t = typeof(T);
            object value = t == typeof(DateTime) ? DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture))
                : t == typeof(DateTimeOffset) ? DateTimeOffset.Parse(s, CultureInfo.InvariantCulture)
                : Convert.ChangeType(s, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.InvariantCulture);
            return (T)value;
        }
    }
}

/// <summary>An in-process clipboard; what is copied is also printed.</summary>
sealed class HostClipboard(TextWriter output) : IClipboard
{
    string? _text;
    public bool HasText => !string.IsNullOrEmpty(_text);
    public event EventHandler<EventArgs>? ClipboardContentChanged;
    public Task<string?> GetTextAsync() => Task.FromResult(_text);
    public Task SetTextAsync(string? text)
    {
        _text = text;
        output.WriteLine($"[clipboard] {text}");
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
}

/// <summary>Browser and launcher: there is no screen, so the address is printed.</summary>
sealed class HostLauncher(TextWriter output) : IBrowser, ILauncher
{
    Task<bool> Print(string what) { output.WriteLine($"[open] {what}"); return Task.FromResult(true); }
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Print(uri.ToString());
    /// <summary>
    /// Every address is reported as openable here, whereas on a real platform CanOpenAsync is false
    /// when no installed app handles the scheme.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) => Print(uri.ToString());
    public Task<bool> OpenAsync(OpenFileRequest request) => Print(request.File?.FullPath ?? "");
    public Task<bool> TryOpenAsync(Uri uri) => Print(uri.ToString());
}

/// <summary>File picker: asks on the console for a path (several separated by ';'; an empty line cancels).</summary>
sealed class HostFilePicker(MauiHostPlatform host) : IFilePicker
{
    public async Task<FileResult?> PickAsync(PickOptions? options = null) =>
        (await PickMultipleAsync(options))?.FirstOrDefault();

    /// <summary>
    /// PickOptions.FileTypes is never consulted and typed paths are not checked to exist, whereas
    /// MAUI's platform pickers only return picked files of those types.
    /// </summary>
    public async Task<IEnumerable<FileResult>?> PickMultipleAsync(PickOptions? options = null)
    {
        var answer = await host.AskPathAsync($"[file] {options?.PickerTitle ?? "Pick a file"}");
        return answer is null ? [] : answer.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(p => new FileResult(p)).ToArray();
    }
}

/// <summary>A fixed desktop-sized main display.</summary>
sealed class HostDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo { get; } = new(1440, 900, 1, DisplayOrientation.Landscape, DisplayRotation.Rotation0);
    /// <summary>
    /// Handlers are dropped, so MainDisplayInfoChanged never fires and KeepScreenOn only stores its
    /// value; on a device the event follows rotation and KeepScreenOn keeps the screen awake.
    /// </summary>
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}
