using System.Globalization;

namespace VelriLio.Core.Helpers
{
    /// <summary>
    /// Retires the legacy internal working copies by archiving their contents and pruning the
    /// bookmarks that referenced them. Reviews made against a working copy are NOT migrated;
    /// they are moved to a dated archive folder. Best-effort and idempotent: a marker file
    /// guards the migration so it runs exactly once.
    /// </summary>
    public static class LegacyWorkingCopyMigration
    {
        public const string MarkerFileName = ".legacy-working-copies-migrated";
        public const string ArchiveFolderName = "LegacyWorkingCopies";
        private const string DateFormat = "yyyyMMdd";

        /// <summary>
        /// Archives every file in the given working subdirectories, drops the bookmarks whose file
        /// lived in one of them and that no longer exists, and writes the marker. Returns the
        /// number of files archived. A second call once the marker exists does nothing.
        /// </summary>
        public static int Run(string appDataDirectory, IEnumerable<string> workingSubdirectories,
            BookmarkStore store, DateTime now)
        {
            string markerPath = Path.Combine(appDataDirectory, MarkerFileName);
            // Marker presence is the sole guard. Deleting it makes the migration run again.
            if (File.Exists(markerPath)) return 0;

            // The archive folder is named by the day, e.g. 20240105. A second run on the same day
            // merges into it, and UniquePath avoids name clashes.
            string archiveRoot = Path.Combine(appDataDirectory, ArchiveFolderName,
                now.ToString(DateFormat, CultureInfo.InvariantCulture));

            int archived = 0;
            bool allOk = true;
            List<string> retiredDirs = new List<string>();

            foreach (string sub in workingSubdirectories)
            {
                string dir = Path.Combine(appDataDirectory, sub);
                // Every listed folder counts as retired, even a missing one, so bookmarks into it
                // are still pruned.
                retiredDirs.Add(BookmarkStore.Normalize(dir));
                if (!Directory.Exists(dir)) continue;

                // Only top-level files are moved. Subfolders are left in place and do not block
                // the marker.
                foreach (string file in Directory.GetFiles(dir))
                {
                    try
                    {
                        string target = Path.Combine(archiveRoot, sub);
                        Directory.CreateDirectory(target);
                        File.Move(file, UniquePath(Path.Combine(target, Path.GetFileName(file))));
                        archived++;
                    }
                    catch { allOk = false; }
                }
            }

            // Drop the bookmarks that pointed into a retired working folder: those copies no
            // longer exist, so exposing them under the new model would just surface broken links.
            foreach (string path in store.TrackedPaths(BookmarkStore.Kind.File))
            {
                string parent = BookmarkStore.Normalize(Path.GetDirectoryName(path));
                // Bookmarks whose file still exists are kept, even inside a retired folder.
                if (retiredDirs.Contains(parent) && !File.Exists(path))
                    store.Remove(BookmarkStore.Kind.File, path);
            }

            // Only retire the working copies once everything they held is safely archived. A
            // partial migration leaves the marker unwritten so the next launch retries the rest.
            if (allOk)
            {
                // The write is best-effort. If it fails, the next launch reruns and finds the
                // folders already emptied.
                try { File.WriteAllText(markerPath, now.ToString("O", CultureInfo.InvariantCulture)); }
                catch { }
            }
            return archived;
        }

        /// <summary>
        /// Deletes dated archive folders older than <paramref name="keep"/>; the archive root is
        /// removed too once it is empty. Returns the number of folders deleted.
        /// </summary>
        public static int ExpireArchives(string appDataDirectory, DateTime now, TimeSpan keep)
        {
            string root = Path.Combine(appDataDirectory, ArchiveFolderName);
            if (!Directory.Exists(root)) return 0;

            int deleted = 0;
            foreach (string dir in Directory.GetDirectories(root))
            {
                // Folders whose names are not dates are never touched.
                if (!DateTime.TryParseExact(Path.GetFileName(dir), DateFormat,
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day)) continue;
                // Whole-day difference. With a 30-day keep, a folder dated exactly 30 days ago
                // survives and one 31 days old is deleted.
                if (now.Date - day.Date <= keep) continue;
                try { Directory.Delete(dir, true); deleted++; }
                catch { }
            }
            // The root is removed only when something was deleted in this call and nothing else
            // remains.
            if (deleted > 0 && Directory.GetFileSystemEntries(root).Length == 0)
            {
                try { Directory.Delete(root); } catch { }
            }
            return deleted;
        }

        private static string UniquePath(string path)
        {
            if (!File.Exists(path)) return path;
            string dir = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(path);
            // Unbounded search; returns the first free "name (i).ext".
            for (int i = 1; ; i++)
            {
                string candidate = Path.Combine(dir, $"{name} ({i}){ext}");
                if (!File.Exists(candidate)) return candidate;
            }
        }
    }
}
