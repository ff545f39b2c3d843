using VelriLio.Core.Helpers;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// Start-up configuration, run by App before the STIG library loads.
/// </summary>
public static class ConfigurationService
{
    /// <summary>Creates the STIG library folder under the app data folder when it is missing.</summary>
    public static Task InitializeAsync() => Task.Run(() => filePathFunctions.stiglibPath());
}
