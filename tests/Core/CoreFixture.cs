using System.Reflection;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Services;

namespace STIGReviewer.Tests.Core;

/// <summary>
/// Loads the embedded CCI/AP data once, as App does at start, and releases the parse gate.
/// App data goes to a temp folder.
/// </summary>
public sealed class CoreFixture
{
    public ControlInformationDataStore ControlInfo { get; } = new();

    public CoreFixture()
    {
        filePathFunctions.AppDataDirectory = Directory.CreateTempSubdirectory("appdata-").FullName;
        var loader = new ControlDataLoader(ControlInfo);
        loader.loadAPData().GetAwaiter().GetResult();
        loader.loadrev4APData().GetAwaiter().GetResult();
        loader.loadCCIData().GetAwaiter().GetResult();
        loader.JoinApIntoCci();
        ControlDataLoader.ControlDataLoaded.TrySetResult(true);
    }

    /// <summary>Copies a file from tests/Data into a fresh temp folder and returns the copy's path.</summary>
    public static string Copy(string dataFile)
    {
        var dir = Directory.CreateTempSubdirectory("data-").FullName;
        var dest = Path.Combine(dir, dataFile);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", dataFile), dest);
        return dest;
    }

    public static string DataPath(string dataFile) => Path.Combine(AppContext.BaseDirectory, "Data", dataFile);
}

[CollectionDefinition("Core")]
public sealed class CoreCollection : ICollectionFixture<CoreFixture> { }

/// <summary>
/// Test-side ISettingsService (the app's SettingsService is not in the build): every property
/// is kept in a dictionary; unset ones read as their default (empty string or list).
/// </summary>
public class FakeSettings : DispatchProxy
{
    private readonly Dictionary<string, object?> _values = new();

    public static ISettingsService Create() => DispatchProxy.Create<ISettingsService, FakeSettings>();

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        var name = method!.Name[4..];
        if (method.Name.StartsWith("set_")) { _values[name] = args![0]; return null; }
        if (_values.TryGetValue(name, out var v)) return v;
        var t = method.ReturnType;
        return t == typeof(string) ? "" : t == typeof(List<string>) ? new List<string>() : t.IsValueType ? Activator.CreateInstance(t) : null;
    }
}
