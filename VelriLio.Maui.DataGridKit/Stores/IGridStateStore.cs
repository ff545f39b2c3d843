/*
 * Asynchronous, cancellable storage of grid state, kept per key under named profiles;
 * DefaultProfile supplies a reserved profile name, and ListProfilesAsync enumerates a key's
 * profiles.
 */
using VelriLio.Maui.DataGridKit.Models;

namespace VelriLio.Maui.DataGridKit.Stores;

public interface IGridStateStore
{
    public const string DefaultProfile = "__auto__";

    Task<GridState?> LoadAsync(string key, string profile, CancellationToken ct = default);
    Task SaveAsync(string key, string profile, GridState state, CancellationToken ct = default);
    Task DeleteAsync(string key, string profile, CancellationToken ct = default);
    Task<IReadOnlyList<string>> ListProfilesAsync(string key, CancellationToken ct = default);
}
