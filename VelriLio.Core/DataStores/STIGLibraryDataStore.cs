/*
 * Keeps a library of imported STIG files in three parallel stores keyed by file path: a DataTable
 * for display, a list of item models carrying the checkbox flags, and a cache of parsed
 * benchmarks. AddSTIGToLibrary, RemoveSTIG and ClearLibrary update all three together to keep them
 * in step. Flags flow one way, from items to rows, through UpdateSTIGItem, and the Get methods
 * read the items. RemoveOutdatedSTIGs deletes the files of older copies of a STIG ID from disk and
 * drops them from the library.
 */
using System.Data;
using VelriLio.Core.Models;

namespace VelriLio.Core.DataStores
{
    /// <summary>
    /// STIG Library Data Store - Global repository for all STIGs (manual and auto-mapped)
    /// </summary>
    public class STIGLibraryDataStore
    {
        private DataTable _dtSTIGLibrary;
        private readonly List<STIGLibraryItemModel> _stigLibraryItems;
        /// <summary>
        /// Cache keys ignore case, so two paths that differ only in case share one cache slot.
        /// </summary>
        private readonly Dictionary<string, STIGBenchmark> _benchmarkCache;

        public DataTable STIGLibraryTable => _dtSTIGLibrary;
        public List<STIGLibraryItemModel> STIGLibraryItems => _stigLibraryItems;
        public Dictionary<string, STIGBenchmark> BenchmarkCache => _benchmarkCache;

        public STIGLibraryDataStore()
        {
            _stigLibraryItems = new List<STIGLibraryItemModel>();
            _benchmarkCache = new Dictionary<string, STIGBenchmark>(StringComparer.OrdinalIgnoreCase);
            CreateSTIGLibraryDataTable();
        }

        private void CreateSTIGLibraryDataTable()
        {
            _dtSTIGLibrary = new DataTable("STIGLibrary");
            _dtSTIGLibrary.Columns.Add("Remove", typeof(bool));
            _dtSTIGLibrary.Columns.Add("Create", typeof(bool));
            _dtSTIGLibrary.Columns.Add("Auto Create", typeof(bool));
            _dtSTIGLibrary.Columns.Add("STIGID", typeof(string));
            _dtSTIGLibrary.Columns.Add("Date", typeof(DateTime));
            _dtSTIGLibrary.Columns.Add("Title", typeof(string));
            _dtSTIGLibrary.Columns.Add("Filename", typeof(string));
            _dtSTIGLibrary.Columns.Add("Version", typeof(string));
            _dtSTIGLibrary.Columns.Add("Release", typeof(string));
            _dtSTIGLibrary.Columns.Add("STIG Release Date", typeof(DateTime));
            _dtSTIGLibrary.Columns.Add("STIG Release Info", typeof(string));
            _dtSTIGLibrary.Columns.Add("FilePath", typeof(string));
            _dtSTIGLibrary.Columns.Add("BenchmarkId", typeof(string));
            _dtSTIGLibrary.Columns.Add("Has Update", typeof(bool));

            // Making FilePath the primary key lets Rows.Find look rows up by path, and adding a
            // second row with the same path throws a ConstraintException.
            _dtSTIGLibrary.PrimaryKey = new[] { _dtSTIGLibrary.Columns["FilePath"]! };
        }

        /// <summary>
        /// Add a new STIG to the library
        /// </summary>
        public void AddSTIGToLibrary(STIGBenchmark benchmark, string filePath)
        {
            // A path already in the table is skipped silently, so re-importing a file keeps the
            // first benchmark and its flags.
            var existing = _dtSTIGLibrary.Rows.Find(filePath);
            if (existing != null)
            {
                // File already in library, skip
                return;
            }

            // Parse version info
            string version = benchmark.Version;
            // Release stays "0" and the release date stays unset when ReleaseInfo is empty or
            // lacks the expected tokens.
            string release = "0";
            DateTime? releaseDate = null;

            if (!string.IsNullOrEmpty(benchmark.ReleaseInfo))
            {
                // Splits on single spaces: for "Release: 3 Benchmark Date: 24 Jan 2024", the token
                // after "Release:" gives "3" and the three tokens after "Date:" form "24 Jan 2024"
                // for TryParse; double spaces create empty tokens and shift these positions.
                var parts = benchmark.ReleaseInfo.Split(' ');
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i] == "Release:" && i + 1 < parts.Length)
                    {
                        release = parts[i + 1];
                    }
                    else if (parts[i] == "Date:" && i + 3 < parts.Length)
                    {
                        string dateStr = $"{parts[i + 1]} {parts[i + 2]} {parts[i + 3]}";
                        // TryParse uses the current culture, and a string it cannot read leaves
                        // releaseDate null rather than throwing.
                        if (DateTime.TryParse(dateStr, out DateTime date))
                        {
                            releaseDate = date;
                        }
                    }
                }
            }

            // A missing release date becomes DateTime.MinValue in both the item and the row, not
            // DBNull.
            var item = new STIGLibraryItemModel
            {
                STIGId = benchmark.Id,
                Title = benchmark.Title,
                Filename = Path.GetFileName(filePath),
                FilePath = filePath,
                BenchmarkId = benchmark.DcIdentifier,
                Version = version,
                Release = release,
                STIGReleaseInfo = benchmark.ReleaseInfo,
                Date = benchmark.StatusDate,
                STIGReleaseDate = releaseDate ?? DateTime.MinValue,
                Description = benchmark.Description,
                ImportedDate = DateTime.Now
            };

            var newRow = _dtSTIGLibrary.NewRow();
            newRow["Remove"] = false;
            newRow["Create"] = false;
            newRow["Auto Create"] = false;
            newRow["STIGID"] = item.STIGId;
            newRow["Date"] = item.Date;
            newRow["Title"] = item.Title;
            newRow["Filename"] = item.Filename;
            newRow["Version"] = item.Version;
            newRow["Release"] = item.Release;
            newRow["STIG Release Date"] = item.STIGReleaseDate;
            newRow["STIG Release Info"] = item.STIGReleaseInfo;
            newRow["FilePath"] = item.FilePath;
            newRow["BenchmarkId"] = item.BenchmarkId;
            newRow["Has Update"] = false;

            _dtSTIGLibrary.Rows.Add(newRow);
            _stigLibraryItems.Add(item);
            _benchmarkCache[filePath] = benchmark;
        }

        /// <summary>
        /// Remove a STIG from the library
        /// </summary>
        public void RemoveSTIG(string filePath)
        {
            // Each of the three removals tolerates an absent path, so removing an unknown path
            // changes nothing.
            _stigLibraryItems.RemoveAll(x => x.FilePath == filePath);

            var existing = _dtSTIGLibrary.Rows.Find(filePath);
            if (existing != null)
            {
                _dtSTIGLibrary.Rows.Remove(existing);
            }

            _benchmarkCache.Remove(filePath);
        }

        /// <summary>
        /// Clear all STIGs from library
        /// </summary>
        public void ClearLibrary()
        {
            _stigLibraryItems.Clear();
            // DataTable.Clear drops the rows but keeps the columns and primary key, so the table
            // stays ready for new adds.
            _dtSTIGLibrary.Clear();
            _benchmarkCache.Clear();
        }

        /// <summary>
        /// Get all STIGs marked for removal
        /// </summary>
        public List<STIGLibraryItemModel> GetMarkedForRemoval()
        {
            // Reads the flags on the item models; this class copies flags only from items to rows,
            // so a checkbox changed in the table reaches the items only if something updates them.
            return _stigLibraryItems.Where(x => x.Remove).ToList();
        }

        /// <summary>
        /// Get all STIGs marked to create checklists from
        /// </summary>
        public List<STIGLibraryItemModel> GetMarkedForCreate()
        {
            return _stigLibraryItems.Where(x => x.Create).ToList();
        }

        /// <summary>
        /// Get all STIGs marked for auto-create
        /// </summary>
        public List<STIGLibraryItemModel> GetMarkedForAutoCreate()
        {
            return _stigLibraryItems.Where(x => x.AutoCreate).ToList();
        }

        /// <summary>
        /// Update a STIG item and sync to grid
        /// </summary>
        public void UpdateSTIGItem(string filePath, Action<STIGLibraryItemModel> updateAction)
        {
            var item = _stigLibraryItems.FirstOrDefault(x => x.FilePath == filePath);
            if (item != null)
            {
                // The caller's action changes the item in place; afterwards only the four flag
                // columns are copied to the row, so other fields it changes do not appear in the
                // table.
                updateAction(item);

                // Sync to grid
                var row = _dtSTIGLibrary.Rows.Find(filePath);
                if (row != null)
                {
                    row["Remove"] = item.Remove;
                    row["Create"] = item.Create;
                    row["Auto Create"] = item.AutoCreate;
                    row["Has Update"] = item.HasUpdate;
                }
            }
        }

        /// <summary>
        /// Get cached benchmark
        /// </summary>
        public STIGBenchmark? GetBenchmark(string filePath)
        {
            return _benchmarkCache.GetValueOrDefault(filePath);
        }

        /// <summary>
        /// Check for outdated STIGs (same STIG ID with older version)
        /// </summary>
        public List<STIGLibraryItemModel> GetOutdatedSTIGs()
        {
            var outdated = new List<STIGLibraryItemModel>();

            // Group by STIG ID
            var groups = _stigLibraryItems.GroupBy(x => x.STIGId).Where(g => g.Count() > 1);

            // Only STIG IDs held by two or more items form a group, and IDs are compared with
            // exact, case-sensitive string equality.
            foreach (var group in groups)
            {
                // Sort by version descending (numeric sort: Version -> Release)
                var sorted = group.OrderByDescending(x =>
                {
                    // A version or release that is not a number parses as 0 and sorts below any
                    // numeric one; for example, versions "2", "2", "1" with releases "1", "4", "9"
                    // sort as 2/4, 2/1, 1/9, and the last two are returned as outdated.
                    float.TryParse(x.Version, out float v);
                    return v;
                })
                .ThenByDescending(x =>
                {
                    float.TryParse(x.Release, out float r);
                    return r;
                })
                .ToList();

                // Keep the first (latest), mark others as outdated
                outdated.AddRange(sorted.Skip(1));
            }

            // The sorts are stable, so on a tie in both keys the item added first stays first and
            // is kept.
            return outdated;
        }

        /// <summary>
        /// Remove all outdated STIGs
        /// </summary>
        public void RemoveOutdatedSTIGs()
        {
            var outdated = GetOutdatedSTIGs();
            foreach (var item in outdated)
            {
                // Delete file from disk
                if (!string.IsNullOrEmpty(item.FilePath) && File.Exists(item.FilePath))
                {
                    // A failed delete is ignored and the item is still removed from the library
                    // below, so the file can remain on disk while the library no longer lists it.
                    try
                    {
                        File.Delete(item.FilePath);
                    }
                    catch { }
                }

                // Runs whether or not the file existed, so entries whose file is already gone are
                // still cleared.
                RemoveSTIG(item.FilePath);
            }
        }
    }
}
