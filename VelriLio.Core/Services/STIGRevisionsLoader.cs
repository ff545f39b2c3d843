/*
 * Loads a STIG revisions JSON file into the shared revisions data store, as one table row per
 * release item, and records the file path in settings. LoadAsync checks the path, deserialises the
 * file into the private nested classes and resets the store. It then copies the top-level cycle
 * and walks stigs, releases and items in that order, skipping any level that is null.
 * ParseQuarterNumber turns quarter text into a number from 1 to 4, or 0. The settings path is
 * updated only after every row has been added, so an early return or a cancellation leaves it
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using VelriLio.Core.DataStores;

namespace VelriLio.Core.Services
{
    public sealed class STIGRevisionsLoader : ISTIGRevisionsLoader
    {
        private readonly STIGRevisionsDataStore _dataStore;
        private readonly ISettingsService _settingsService;

        public STIGRevisionsLoader(STIGRevisionsDataStore dataStore, ISettingsService settingsService)
        {
            _dataStore = dataStore;
            _settingsService = settingsService;
        }

        public async Task LoadAsync(string filePath, CancellationToken cancellationToken = default)
        {
            // Blank or whitespace-only paths are rejected before the file system is checked.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("File path is required.", nameof(filePath));
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("STIG revisions JSON file not found.", filePath);
            }

            cancellationToken.ThrowIfCancellationRequested();

            // A JsonException from malformed text or a wrongly typed value, such as a version
            // written as "1" in quotes, propagates to the caller.
            var root = JsonSerializer.Deserialize<StigRevisionsRoot>(
                await File.ReadAllTextAsync(filePath, cancellationToken),
                new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

            // The store is cleared only once the file has parsed, so a file that fails to
            // deserialise leaves the earlier revisions and path in place.
            _dataStore.Reset();
            // This is set even when the file has no revisionCycle, so the store can name a file
            // while holding no rows.
            _dataStore.SourceFilePath = filePath;

            // A missing revisionCycle, or further down a missing stigs list, ends loading with an
            // empty table and without updating the settings path.
            if (root?.RevisionCycle == null)
            {
                return;
            }

            // Set store-level metadata
            _dataStore.Quarter = root.RevisionCycle.Quarter ?? string.Empty;
            // A missing year deserialises as 0, giving "0", while 2026 gives "2026". Quarter keeps
            // its raw text, such as "Q4", whereas row quarters are numeric.
            _dataStore.Year = root.RevisionCycle.Year.ToString();

            var dt = _dataStore.STIGRevisionsTable;

            if (root.Stigs == null)
            {
                return;
            }

            foreach (var stig in root.Stigs)
            {
                // Cancellation is checked at every stig, release and item, so a cancelled load
                // keeps the rows added so far and skips the settings update.
                cancellationToken.ThrowIfCancellationRequested();

                if (stig?.Releases == null)
                {
                    continue;
                }

                foreach (var release in stig.Releases)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    if (release?.Items == null)
                    {
                        continue;
                    }

                    foreach (var item in release.Items)
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Each item becomes its own row, carrying its stig's names and its
                        // release's cycle, version and number; a stig with two releases of three
                        // items each adds six rows. These column names must exist in the store's
                        // table, or the indexer throws.
                        var row = dt.NewRow();
                        row["STIG Name"] = stig.StigName ?? string.Empty;
                        row["STIG Name ID"] = stig.StignameId ?? string.Empty;
                        row["Quarter"] = ParseQuarterNumber(release.Cycle?.Quarter);
                        // A release without a cycle gets Quarter 0 and Year 0.
                        row["Year"] = release.Cycle?.Year ?? 0;
                        row["Version"] = release.Version;
                        row["Release"] = release.Release;
                        row["STIGID"] = item.StigId ?? string.Empty;
                        row["Revision"] = item.RevisionText ?? string.Empty;

                        dt.Rows.Add(row);
                    }
                }
            }

            // Persist in settings
            _settingsService.STIGRevisionsFilePath = filePath;
        }

        // Expected top-level JSON shape:
        // {
        //   "revisionCycle": { "quarter": "Q4", "year": 2026 },
        //   "stigs": [
        //     {
        //       "stigName": "...",
        //       "stignameId": "...",
        //       "releases": [
        //         { "version": 1, "release": 1, "cycle": { "quarter": "Q1", "year": 2026 }, "items": [ ... ] }
        //       ]
        //     }
        //   ]
        // }

        private sealed class StigRevisionsRoot
        {
            [JsonPropertyName("revisionCycle")] public RevisionCycle? RevisionCycle { get; set; }
            [JsonPropertyName("stigs")] public List<StigEntry>? Stigs { get; set; }
        }

        private sealed class RevisionCycle
        {
            [JsonPropertyName("quarter")] public string? Quarter { get; set; }
            /// <summary>
            /// This int is not nullable, so a missing year loads as 0.
            /// </summary>
            [JsonPropertyName("year")] public int Year { get; set; }
        }

        private sealed class StigEntry
        {
            [JsonPropertyName("stigName")] public string? StigName { get; set; }
            [JsonPropertyName("stignameId")] public string? StignameId { get; set; }
            [JsonPropertyName("releases")] public List<StigRelease>? Releases { get; set; }
        }

        private sealed class StigRelease
        {
            /// <summary>
            /// These ints are not nullable either, so absent version or release fields load as 0.
            /// </summary>
            [JsonPropertyName("version")] public int Version { get; set; }
            [JsonPropertyName("release")] public int Release { get; set; }
            [JsonPropertyName("cycle")] public ReleaseCycle? Cycle { get; set; }
            [JsonPropertyName("items")] public List<StigReleaseItem>? Items { get; set; }
        }

        private sealed class ReleaseCycle
        {
            [JsonPropertyName("quarter")] public string? Quarter { get; set; }
            [JsonPropertyName("year")] public int Year { get; set; }
        }

        private sealed class StigReleaseItem
        {
            [JsonPropertyName("stigId")] public string? StigId { get; set; }
            [JsonPropertyName("revisionText")] public string? RevisionText { get; set; }
        }

        /// <summary>
        /// Examples: " q3 " is trimmed and gives 3, and "4" gives 4. "Q5" gives 0 without trying
        /// the numeric fallback, and "Q10" fails both the two-character test and the fallback, so
        /// it also gives 0.
        /// </summary>
        private static int ParseQuarterNumber(string? quarter)
        {
            if (string.IsNullOrWhiteSpace(quarter))
            {
                return 0;
            }

            quarter = quarter.Trim();

            // e.g. "Q1" .. "Q4"
            if (quarter.Length == 2 &&
                (quarter[0] == 'Q' || quarter[0] == 'q') &&
                char.IsDigit(quarter[1]))
            {
                var q = quarter[1] - '0';
                return q is >= 1 and <= 4 ? q : 0;
            }

            // Fallback: plain number "1".."4"
            if (int.TryParse(quarter, out var qn) && qn is >= 1 and <= 4)
            {
                return qn;
            }

            return 0;
        }

        /// <summary>
        /// "12" gives 12, while blank or non-numeric text gives 0, the same as "0".
        /// </summary>
        private static int ParseNullableInt(string? value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0;
            }

            return int.TryParse(value, out var result) ? result : 0;
        }
    }
}
