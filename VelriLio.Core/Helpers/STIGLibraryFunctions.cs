using VelriLio.Core.DataStores;
using VelriLio.Core.Models;

namespace VelriLio.Core.Helpers
{
    /// <summary>
    /// Newest-version queries over the STIG library table, by STIG ID.
    /// </summary>
    public class STIGLibraryFunctions
    {
        private readonly STIGLibraryDataStore _stigLibraryDataStore;

        public STIGLibraryFunctions(STIGLibraryDataStore stigLibraryDataStore)
        {
            _stigLibraryDataStore = stigLibraryDataStore;
        }

        /// <summary>
        /// "Yes" when the library holds a newer version or release of the STIG than the one
        /// given, otherwise "No" (the value of the "Updated STIG Version Available?" column).
        /// </summary>
        public string IsNewestSTIGVersion(string stigId, float version, float release)
        {
            var newest = GetNewest(stigId);
            if (newest == null) return "No";

            var (v, r) = VersionOf(newest);
            return v > version || (v == version && r > release) ? "Yes" : "No";
        }

        /// <summary>
        /// The newest library file for the STIG ID, relative to the library folder, or null.
        /// </summary>
        public string? GetNewestSTIGFilePath(string stigId) => GetNewest(stigId)?.Filename;

        /// <summary>
        /// The newest library file name for the STIG ID without its extension, or "" when none.
        /// </summary>
        public string GetNewestSTIGFileName(string stigId)
        {
            var newest = GetNewest(stigId);
            return newest == null ? string.Empty : Path.GetFileNameWithoutExtension(newest.Filename);
        }

        private STIGLibraryItemModel? GetNewest(string stigId)
        {
            if (string.IsNullOrWhiteSpace(stigId)) return null;

            // Same ordering as STIGLibraryDataStore.GetOutdatedSTIGs: version, then release.
            return _stigLibraryDataStore.STIGLibraryItems
                .Where(x => string.Equals(x.STIGId, stigId, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(x => VersionOf(x).Version)
                .ThenByDescending(x => VersionOf(x).Release)
                .FirstOrDefault();
        }

        private static (float Version, float Release) VersionOf(STIGLibraryItemModel item)
        {
            float.TryParse(item.Version, out float v);
            float.TryParse(item.Release, out float r);
            return (v, r);
        }
    }
}
