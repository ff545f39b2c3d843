namespace VelriLio.Core.Helpers
{
    /// <summary>
    /// Seam for holding "security-scoped" access to user-selected files and folders, such as
    /// the macOS sandbox requires. Handlers default to no-ops; the platform app host wires in
    /// the native implementations.
    /// </summary>
    public static class SecurityScopedFileAccess
    {
        /// <summary>
        /// Platform hook: start scoped access to a folder, returning a handle that releases it.
        /// Default: no scoping.
        /// </summary>
        public static Func<string, IDisposable> BeginFolderAccessHandler { get; set; } =
            _ => NullScope.Instance;

        /// <summary>
        /// Platform hook: start scoped access to a single file, returning a handle that
        /// releases it. Default: no scoping.
        /// </summary>
        public static Func<string, IDisposable> BeginFileAccessHandler { get; set; } =
            _ => NullScope.Instance;

        /// <summary>
        /// Platform hook: sync a working file back to its original. Default: reports success.
        /// </summary>
        public static Func<string, bool> SyncBackToOriginalHandler { get; set; } =
            _ => true;

        /// <summary>Begins scoped access to the containing folder for the scope's lifetime.</summary>
        public static IDisposable BeginFolderAccess(string folderPath) =>
            BeginFolderAccessHandler(folderPath);

        /// <summary>Begins scoped access to a single file.</summary>
        public static IDisposable BeginFileAccess(string filePath) =>
            BeginFileAccessHandler(filePath);

        /// <summary>Syncs a working file back to its original through the platform hook.</summary>
        public static bool SyncBackToOriginal(string workingPath) =>
            SyncBackToOriginalHandler(workingPath);

        /// <summary>
        /// A shared do-nothing handle, so the default hooks allocate nothing and disposing
        /// repeatedly has no effect.
        /// </summary>
        private sealed class NullScope : IDisposable
        {
            public static readonly NullScope Instance = new NullScope();
            public void Dispose() { }
        }
    }
}
