/*
 * Reads CKL (XML) and CKLB (JSON) checklist files into host, STIG and finding records and turns
 * them into DataTable rows. ParseAndLoadFilesAsync is the batch path: it waits for the shared
 * control data, skips paths already in the files table, and for each supported file calls
 * ParseAndAddFilesRowAsync. That method reads the file through ReadChecklistFileDataAsync and
 * writes one summary row per embedded STIG, holding percent complete, open counts by severity, a
 * newer-version flag and integrity issues. ParseChecklistFileAsync instead builds a fresh grid
 * table with one row per finding, enriched with control metadata and a POA&M status from
 * GetPOAMStatus. Findings keep their raw file status; translation and validity checks happen only
 * when rows are built.
 */
using System.Data;
using System.IO;
using System.Text.Json;
using System.Xml.Linq;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;

namespace VelriLio.Core.Services
{
    /// <summary>
    /// Service for parsing and loading CKL/CKLB checklist files.
    /// </summary>
    public class ChecklistParserService : IChecklistParserService
    {
        /// <summary>
        /// Source handed to ControlDataLookup.GetCCIInfo when grid rows resolve each CCI into
        /// family, control, reference and AP values.
        /// </summary>
        private readonly ControlInformationDataStore controlInfoDataStore;
        /// <summary>
        /// Nullable: when it is null, CalculatePercentComplete treats the "require completed
        /// finding details" setting as off.
        /// </summary>
        private readonly ISettingsService? settingsService;
        /// <summary>
        /// Consulted through IsNewestSTIGVersion to fill "Updated STIG Version Available?" on each
        /// files-table row.
        /// </summary>
        private readonly STIGLibraryFunctions stigLibraryFunctions;

        // A control data load that never completes would otherwise hang the caller permanently.
        // Bounded so control data lookups degrade gracefully (empty control family/AP columns)
        // rather than deadlocking callers.
        private static readonly TimeSpan ControlDataWaitTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Stores the three collaborators as given, with no validation; a null settingsService is
        /// tolerated later, the others are dereferenced directly.
        /// </summary>
        public ChecklistParserService(ControlInformationDataStore controlInfoDataStore, ISettingsService settingsService, STIGLibraryFunctions stigLibraryFunctions)
        {
            this.controlInfoDataStore = controlInfoDataStore;
            this.settingsService = settingsService;
            this.stigLibraryFunctions = stigLibraryFunctions;
        }

        /// <summary>
        /// Parses the specified files and adds one row per STIG to the data store's files table.
        /// </summary>
        public async Task<ParseResult> ParseAndLoadFilesAsync(
            IEnumerable<string> filePaths,
            ChecklistDataStore dataStore,
            IProgress<(double Progress, string Message)>? progressReporter = null)
        {
            // Collects file names into four buckets (loaded, empty, skipped, failed) plus
            // free-text warnings; the caller reads all of them after return.
            var result = new ParseResult();

            // The outer try turns any error outside the per-file handler, including one raised
            // while enumerating filePaths, into Success = false with the message appended to
            // SkippedFiles.
            try
            {
                // Make sure the background loader has finished publishing the control DataTables before
                // the files are parsed — otherwise an import can race the loader and parse against an
                // empty/partial dataset.
                await WaitForControlDataAsync();

                // The input is materialized once so the count used for progress matches the files
                // actually iterated, even if the source is lazy or single-pass.
                var filesToProcess = filePaths.ToList();
                // With zero files the loop body never runs, so none of the divisions by totalFiles
                // below execute; every bucket stays empty and Success ends up false.
                var totalFiles = filesToProcess.Count;
                var processedFiles = 0;

                // Progress scale: 0.05 at the start, each file owning an equal share of the 0.9
                // between 0.05 and 0.95, then 0.95 when the loop ends.
                progressReporter?.Report((0.05, "Initializing file processing..."));

                foreach (var filePath in filesToProcess)
                {
                    var fileName = Path.GetFileName(filePath);
                    // Fraction of files finished before this one. With 4 files, on the second file
                    // baseProgress is 0.25 and the reported value is 0.25 * 0.9 + 0.05 = 0.275.
                    var baseProgress = (double)processedFiles / totalFiles;

                    progressReporter?.Report((baseProgress * 0.9 + 0.05, $"Reading {fileName}..."));

                    // Check if file is already loaded
                    if (IsFileAlreadyLoaded(dataStore, filePath))
                    {
                        // A path already present in the files table is reported as skipped rather
                        // than reloaded, and it still advances processedFiles so later progress
                        // values stay proportional.
                        result.SkippedFiles.Add(fileName);
                        processedFiles++;
                        progressReporter?.Report(((double)processedFiles / totalFiles * 0.9 + 0.05, $"Skipped {fileName} (already loaded)"));
                        continue;
                    }

                    // Determine file type
                    var extension = Path.GetExtension(filePath).ToLowerInvariant();

                    // Moves 0.27 / totalFiles past the file's start, which is 30% of its 0.9 /
                    // totalFiles slot. With 4 files on the second file: 0.275 + 0.0675 = 0.3425.
                    progressReporter?.Report((baseProgress * 0.9 + 0.05 + 0.27 / totalFiles, $"Parsing {fileName}..."));

                    try
                    {
                        // The extension was lowercased, so ".CKL" also qualifies; any other
                        // extension goes to SkippedFiles without the file being opened.
                        if (extension == ".cklb" || extension == ".ckl")
                        {
                            // Rows are appended straight to the shared _dtFiles table, and
                            // integrity or invalid-status warnings go straight into
                            // result.Warnings.
                            var addedCount = await ParseAndAddFilesRowAsync(filePath, dataStore._dtFiles, result.Warnings);

                            if (addedCount > 0)
                            {
                                result.LoadedFiles.Add(fileName);
                            }
                            else
                            {
                                // Zero rows means no STIG block was found, for example a CKLB
                                // without a "stigs" array or a CKL without iSTIG elements; this is
                                // reported as empty rather than failed.
                                result.EmptyFiles.Add(fileName);
                            }
                        }
                        else
                        {
                            result.SkippedFiles.Add(fileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A read or parse error records "name: message" and the loop moves on to
                        // the next file. Any rows ParseAndAddFilesRowAsync had already added to
                        // _dtFiles for this file before the error remain in the table.
                        result.FailedFiles.Add($"{fileName}: {ex.Message}");
                    }

                    processedFiles++;
                    // Completion point for this file. With 4 files, finishing the second gives 2 /
                    // 4 * 0.9 + 0.05 = 0.5.
                    progressReporter?.Report(((double)processedFiles / totalFiles * 0.9 + 0.05, $"Completed {fileName}"));
                }

                progressReporter?.Report((0.95, "Processing complete"));
                // True whenever at least one file landed in any bucket, so a batch in which every
                // file failed still reports Success; only an empty input or the outer catch yields
                // false.
                result.Success = result.LoadedFiles.Count > 0 || result.SkippedFiles.Count > 0 ||
                                 result.EmptyFiles.Count > 0 || result.FailedFiles.Count > 0;
            }
            catch (Exception ex)
            {
                result.Success = false;
                // The outer error is reported through SkippedFiles with an "Error:" prefix, since
                // ParseResult has no separate field for it in this code.
                result.SkippedFiles.Add($"Error: {ex.Message}");
            }

            return result;
        }

        /// <summary>
        /// Parses a single checklist file and loads it into a per-file DataTable matching the
        /// CKL/CKLB grid layout, without touching the shared data store.
        /// </summary>
        public async Task<System.Data.DataTable> ParseChecklistFileAsync(string filePath, string? defaultCCI = null, System.Collections.Generic.ICollection<InvalidStatusWarning>? invalidStatuses = null)
        {
            // Ensure shared control tables are loaded before resolving per-finding CCI/control metadata.
            await WaitForControlDataAsync();

            // A throwaway ChecklistDataStore is created only to get the grid-table schema; the
            // caller's shared store is never touched by this path.
            var tempDataStore = new ChecklistDataStore();
            var dt = tempDataStore.CreateChecklistGridDataTable();
            var extension = Path.GetExtension(filePath).ToLowerInvariant();

            // Any other extension returns the empty, schema-only table instead of throwing.
            if (extension == ".cklb" || extension == ".ckl")
            {
                // invalidStatuses, when supplied, receives one warning per finding whose raw
                // status is not valid for the format; those findings are still added to the table.
                await ParseChecklistGridAsync(filePath, dt, defaultCCI, invalidStatuses);
            }

            return dt;
        }

        /// <summary>
        /// Parses a checklist file (CKL/CKLB) and adds it to the checklist grid data table.
        /// </summary>
        private async Task ParseChecklistGridAsync(
            string filePath,
            DataTable dt,
            string? defaultCCI,
            System.Collections.Generic.ICollection<InvalidStatusWarning>? invalidStatuses)
        {
            // This is the single-STIG view: stigInfo is the first STIG block only, so every row's
            // STIGFilename comes from it. The findings still cover the rules of every block in the
            // file.
            var (host, stigInfo, findings) = await ReadChecklistAsync(filePath, defaultCCI);
            var extension = Path.GetExtension(filePath).ToLowerInvariant();
            var fileName = Path.GetFileName(filePath);

            // One grid row per finding; the host columns are repeated on every row.
            foreach (var dataRow in findings)
            {
                var row = dt.NewRow();
                row["Hostname"] = host.Hostname;
                row["HostIP"] = host.HostIP;
                row["HostMAC"] = host.HostMAC;
                row["HostFQDN"] = host.HostFQDN;
                row["Web Site or DB Instance"] = host.WebSiteOrDBInstance;
                row["Target Comment"] = host.TargetComment;
                row["Asset Type"] = host.AssetType;
                row["Role"] = host.Role;
                row["Technology Area"] = host.TechnologyArea;
                row["Is Web or Database"] = host.IsWebOrDatabase;
                row["VulnID"] = dataRow.VulnId;
                // A null severity is treated as empty before translation to the display label.
                row["Severity"] = TranslationService.TranslateSeverityForDisplay(dataRow.Severity ?? "");
                row["RuleID"] = dataRow.RuleId;
                row["STIGID"] = dataRow.StigRuleId;
                row["Title"] = dataRow.Title;
                row["Discussion"] = dataRow.Discussion;
                row["Check"] = dataRow.Check;
                row["Fix"] = dataRow.Fix;
                // Record an unrecognized status so the caller can warn instead of letting
                // the finding silently show as Not Reviewed.
                if (!TranslationService.IsValidRawStatus(extension, dataRow.Status))
                {
                    // The warning carries the file path, the VulnId and the raw status, or an
                    // empty string when the status is null.
                    invalidStatuses?.Add(new InvalidStatusWarning(filePath, dataRow.VulnId, dataRow.Status ?? string.Empty));
                }
                // Uses the same per-format translation that CountOpenBySeverity uses, so the grid
                // and the open counts agree on what "Open" means.
                row["Status"] = NormalizeStatusForGrid(extension, dataRow.Status);
                row["Finding Details"] = dataRow.FindingDetails;
                row["Finding Details Classification"] = dataRow.FindingDetailsClassification;
                row["Finding Comments"] = dataRow.Comments;
                row["Comments Classification"] = dataRow.CommentsClassification;
                row["STIGFilename"] = stigInfo.StigFilename;
                row["Filename"] = fileName;
                row["Classification"] = host.Classification;
                // Built from the finding's own STIG tag. Title "Example STIG" with version 2 and
                // release 5 gives "Example STIG V2R5"; whole-number floats format without a
                // decimal point.
                row["Source"] = $"{dataRow.StigTitle} V{dataRow.StigVersion}R{dataRow.StigRelease}";

                // Lists every CCI on the finding, including ones the control store does not know.
                row["CCI"] = string.Join(", ", dataRow.Ccis);

                // CCIs for which GetCCIInfo returns null are dropped, so a finding whose CCIs are
                // all unknown gets empty control family, control, reference and AP cells.
                var ccis = dataRow.Ccis.Select(cci => ControlDataLookup.GetCCIInfo(cci, controlInfoDataStore))
                    .Where(info => info != null)
                    .ToList();

                // Distinct keeps first-seen order, so two CCIs in the same family yield that
                // family once.
                row["Control Family"] = string.Join(", ", ccis.Select(i => i!.Family).Distinct());
                row["Control"] = string.Join(", ", ccis.Select(i => i!.Control).Distinct());
                // Reference values are concatenated with no separator, unlike the comma-joined
                // columns around it.
                row["Reference"] = string.Join("", ccis.Select(i => i!.Reference).Distinct());
                row["AP"] = string.Join(", ", ccis.Select(i => i!.AP).Distinct());
                row["rev4AP"] = string.Join(", ", ccis.Select(i => i!.rev4AP).Distinct());

                // Null identifiers become empty strings, and GetPOAMStatus skips empty identifiers
                // in its matching.
                row["In eMASS POA&M?"] = GetPOAMStatus(host.Hostname ?? "", dataRow.VulnId ?? "", dataRow.RuleId ?? "", dataRow.StigRuleId ?? "");
                row["Severity Override"] = dataRow.SeverityOverride;
                row["Severity Justification"] = dataRow.SeverityJustification;

                dt.Rows.Add(row);
            }
        }

        /// <summary>
        /// Parses a checklist file and adds one row per STIG to dtFiles.
        /// </summary>
        /// <returns>Number of STIG rows added (at least 1 if any STIG found).</returns>
        private async Task<int> ParseAndAddFilesRowAsync(string filePath, DataTable dtFiles, List<string>? warnings = null)
        {
            // FileInfo supplies the bare name, the full path used for duplicate detection, and the
            // last-write time for each row.
            var fileInfo = new FileInfo(filePath);
            var fileName = Path.GetFileName(filePath);
            var extension = Path.GetExtension(filePath).ToLowerInvariant();

            // No defaultCCI is passed, so findings without CCIs keep empty lists; CCIs are not
            // used in these summary rows.
            var data = await ReadChecklistFileDataAsync(filePath);
            var addedCount = 0;

            // Compute integrity issues once per file and attach them to every row for this file's STIGs.
            var integrityIssues = ChecklistIntegrity.Check(data);
            // Computed once per file, and the same "; "-joined text is written on every STIG row
            // of the file; it is empty when Check reports nothing.
            var integrityIssuesText = string.Join("; ", integrityIssues);
            if (warnings != null)
            {
                // Each issue is also surfaced individually, prefixed with the file name so batch
                // warnings can be told apart.
                foreach (var issue in integrityIssues)
                {
                    warnings.Add($"{fileName}: {issue}");
                }
            }

            // An unrecognized raw status is stored as Not_Reviewed rather than throwing — warn so a
            // report doesn't silently show those findings as Not Reviewed.
            var invalidStatuses = data.Findings
                .Where(f => !TranslationService.IsValidRawStatus(extension, f.Status))
                .ToList();
            // Example: with 5 invalid findings, the first 3 are listed as "VulnId = 'status'"
            // followed by ", ..."; with 3 or fewer the list ends without the ellipsis.
            if (invalidStatuses.Count > 0)
            {
                var samples = string.Join(", ", invalidStatuses.Take(3).Select(f => $"{f.VulnId} = '{f.Status}'"));
                warnings?.Add($"{fileName}: {invalidStatuses.Count} finding(s) had a status the format does not allow and were loaded as Not Reviewed ({samples}{(invalidStatuses.Count > 3 ? ", ..." : "")}).");
            }

            // Add one row per STIG
            foreach (var stig in data.Stigs)
            {
                // Findings belong to a STIG by exact equality of title, version and release. Both
                // sides come from ParseReleaseInfo on the same file, so the float values agree.
                // Two blocks with identical triples would each receive the findings of both.
                var stigFindings = data.Findings.Where(f =>
                    f.StigTitle == stig.Title && f.StigVersion == stig.Version && f.StigRelease == stig.Release).ToList();

                // Percent complete, override count and open counts below are all per STIG, not per
                // file.
                var percentComplete = CalculatePercentComplete(extension, stigFindings);
                var stigSeverityOverrideCount = stigFindings.Count(f => !string.IsNullOrEmpty(f.SeverityOverride));
                // Each row gets its own answer from the STIG library, keyed by STIG id, version
                // and release.
                var isNew = stigLibraryFunctions.IsNewestSTIGVersion(stig.StigId, stig.Version, stig.Release);
                var (catI, catII, catII2) = CountOpenBySeverity(extension, stigFindings);

                var dataRow = dtFiles.NewRow();
                // Rounded to two places at storage: 1 of 3 complete gives 33.33.
                dataRow["%Complete"] = Math.Round(percentComplete, 2);
                dataRow["Updated STIG Version Available?"] = isNew;
                dataRow["Hostname"] = data.Host.Hostname;
                dataRow["HostIP"] = data.Host.HostIP;
                dataRow["HostMAC"] = data.Host.HostMAC;
                dataRow["HostFQDN"] = data.Host.HostFQDN;
                dataRow["Web Site or DB Instance"] = data.Host.WebSiteOrDBInstance;
                dataRow["Target Comment"] = data.Host.TargetComment;
                dataRow["Asset Type"] = data.Host.AssetType;
                dataRow["Technology Area"] = data.Host.TechnologyArea;
                dataRow["Is Web or Database"] = data.Host.IsWebOrDatabase;
                dataRow["Title"] = stig.Title;
                dataRow["Version"] = stig.Version;
                dataRow["Release"] = stig.Release;
                dataRow["STIG Release Date"] = stig.ReleaseDate;
                dataRow["STIGID"] = stig.StigId;
                dataRow["STIGFilename"] = stig.StigFilename;
                dataRow["Filename"] = fileInfo.Name;
                dataRow["Filename/Path"] = fileInfo.FullName;
                dataRow["Classification"] = data.Host.Classification;
                // LastWriteTime is in local time.
                dataRow["File Modified Date"] = fileInfo.LastWriteTime;
                dataRow["Severity Override Count"] = stigSeverityOverrideCount;
                dataRow["Open CAT I"] = catI;
                dataRow["Open CAT II"] = catII;
                dataRow["Open CAT III"] = catII2;
                dataRow["Integrity Issues"] = integrityIssuesText;

                dtFiles.Rows.Add(dataRow);
                // The returned count equals the number of STIG blocks, so a file with zero blocks
                // reports 0 and lands in EmptyFiles.
                addedCount++;
            }

            return addedCount;
        }

        /// <summary>
        /// Counts findings that are Open, broken out by effective severity (the severity override
        /// when one is set, otherwise the translated severity).
        /// </summary>
        private static (int CatI, int CatII, int CatIII) CountOpenBySeverity(string fileExtension, IReadOnlyList<ChecklistFinding> findings)
        {
            // Each open finding is counted at most once, under its effective severity.
            int catI = 0, catII = 0, catIII = 0;
            foreach (var finding in findings)
            {
                // Only findings whose translated status equals "Open" case-insensitively are
                // counted; every other status is skipped.
                if (!string.Equals(NormalizeStatusForGrid(fileExtension, finding.Status), "Open", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // A non-blank override wins; otherwise the raw severity is translated. The
                // null-forgiving operator holds because the override branch is only taken when it
                // is non-blank.
                var severity = (!string.IsNullOrWhiteSpace(finding.SeverityOverride) ? finding.SeverityOverride : TranslationService.TranslateSeverityForDisplay(finding.Severity ?? ""))!;
                // Trim plus upper-casing lets " cat ii " match; any label other than CAT I, II or
                // III is ignored. The third counter is returned as the CatIII element.
                switch (severity.Trim().ToUpperInvariant())
                {
                    case "CAT I": catI++; break;
                    case "CAT II": catII++; break;
                    case "CAT III": catIII++; break;
                }
            }
            return (catI, catII, catIII);
        }

        /// <summary>
        /// Calculates the percentage of completion for a STIG based on its findings.
        /// </summary>
        private decimal CalculatePercentComplete(string fileExtension, IReadOnlyList<ChecklistFinding> findings)
        {
            // An empty list returns 0 instead of dividing by zero, so a STIG block with no rules
            // shows 0%.
            if (findings.Count == 0)
            {
                return 0;
            }

            // Read on every call, so a settings change applies to the next file parsed.
            var requireFindingDetails = settingsService?.RequireCompletedFindingDetailsInPercentComplete ?? false;
            var completeCount = 0;

            foreach (var finding in findings)
            {
                if (IsFindingComplete(fileExtension, finding.Status, finding.FindingDetails, requireFindingDetails))
                {
                    completeCount++;
                }
            }

            // Decimal division: 3 of 4 gives 75, 1 of 3 gives 33.333…; rounding is left to the
            // caller.
            return (decimal)completeCount / findings.Count * 100;
        }

        /// <summary>
        /// Whether one finding counts toward %Complete: its status is recognized and isn't Not Reviewed
        /// (and, when <paramref name="requireFindingDetails"/> is on, its Finding Details are also populated).
        /// </summary>
        private static bool IsFindingComplete(string? fileExtension, string? rawStatus, string? rawFindingDetails, bool requireFindingDetails)
        {
            // An unrecognized status counts as Not Reviewed.
            if (!TranslationService.IsValidRawStatus(fileExtension, rawStatus))
            {
                // An unrecognized status counts as incomplete even when finding details are
                // present.
                return false;
            }

            // Both branches compare case-insensitively, so the two spellings behave the same; the
            // branch keeps each format's literal next to its extension.
            var isNotReviewed = string.Equals(fileExtension, ".cklb", StringComparison.OrdinalIgnoreCase)
                ? string.Equals(rawStatus, "not_reviewed", StringComparison.OrdinalIgnoreCase)
                : string.Equals(rawStatus, "Not_Reviewed", StringComparison.OrdinalIgnoreCase);

            if (isNotReviewed)
            {
                return false;
            }

            // Whitespace-only details count as missing when the setting is on.
            if (requireFindingDetails && string.IsNullOrWhiteSpace(rawFindingDetails))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Translates the raw checklist status into its display value for the grid.
        /// </summary>
        private static string NormalizeStatusForGrid(string fileExtension, string? rawStatus)
        {
            // Any extension other than .cklb, compared case-insensitively, uses the CKL
            // translation.
            if (string.Equals(fileExtension, ".cklb", StringComparison.OrdinalIgnoreCase))
            {
                return TranslationService.TranslateCKLBStatusForDisplay(rawStatus ?? "");
            }
            else
            {
                return TranslationService.TranslateCKLStatusForDisplay(rawStatus ?? "");
            }
        }

        /// <summary>
        /// Checks if a file is already loaded in the checklist DataTable by comparing file paths.
        /// </summary>
        private static bool IsFileAlreadyLoaded(ChecklistDataStore dataStore, string filePath)
        {
            // This is a linear scan over every loaded row per call. It uses an exact ordinal match
            // against "Filename/Path", which ParseAndAddFilesRowAsync fills with
            // FileInfo.FullName; a DBNull cell converts to an empty string.
            return dataStore._dtFiles.AsEnumerable().Any(row =>
                row["Filename/Path"]?.ToString() == filePath);
        }

        /// <summary>
        /// Waits for the control data loader to finish, giving up silently after <see cref="ControlDataWaitTimeout"/>.
        /// </summary>
        private static async Task WaitForControlDataAsync()
        {
            try
            {
                // Completes immediately if the loader already finished. WaitAsync raises
                // TimeoutException after 30 seconds without cancelling the loader, and the empty
                // catch swallows that and any fault of the loader task, so callers always proceed.
                await ControlDataLoader.ControlDataLoaded.Task.WaitAsync(ControlDataWaitTimeout);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the eMASS POA&M status for a checklist by comparing with the POA&M data using
        /// exact VulnID, RuleID, or STIGID matching first, then partial RuleID matching.
        /// </summary>
        public static string GetPOAMStatus(string hostname, string vulnID, string ruleID, string stigID)
        {
            // Shared static POA&M table; every finding row reads it, so its contents at parse time
            // fix the status written.
            var dt = ReferenceDataStore._dteMASSPOAM;

            if (dt == null || dt.Rows.Count == 0)
            {
                // A missing or empty table gets its own message, distinct from "No", so grids can
                // tell "not loaded" from "not listed".
                return "No eMASS POA&M loaded";
            }

            // Check if Security Checks column exists
            if (!dt.Columns.Contains("Security Checks"))
            {
                // Without a "Security Checks" column nothing can match, so every finding reports
                // "No".
                return "No";
            }

            // Check if hostname is in Devices Affected column
            bool IsHostnameInDevicesAffected(DataRow row)
            {
                // An empty hostname makes this false, so any match is reported with the "Hostname
                // not in Devices Affected" wording.
                if (string.IsNullOrEmpty(hostname))
                {
                    return false;
                }

                if (!dt.Columns.Contains("Devices Affected"))
                {
                    return false;
                }

                var devicesAffected = row["Devices Affected"]?.ToString() ?? "";
                // This is a case-insensitive substring test, so hostname "web1" is also found
                // inside "web10".
                return devicesAffected.Contains(hostname, StringComparison.OrdinalIgnoreCase);
            }

            var matchingRowsExact = new List<DataRow>();
            var matchingRowsPartial = new List<DataRow>();

            // Extract base of RuleID by removing everything starting at the first 'r'
            var ruleIDBase = ruleID ?? "";
            // Example: "SV-12345r2_rule" gives base "SV-12345". The search is case-sensitive. An
            // 'r' at index 0, or no 'r' at all, leaves the whole ID as the base.
            var firstRIndex = ruleIDBase.IndexOf('r');
            if (firstRIndex > 0)
            {
                ruleIDBase = ruleIDBase.Substring(0, firstRIndex);
            }

            foreach (DataRow row in dt.Rows)
            {
                // An empty or null cell yields "", which fails both match tests below.
                var securityChecks = dt.Columns.Contains("Security Checks")
                    ? row["Security Checks"]?.ToString() ?? ""
                    : "";

                bool exactMatch = false;

                // Check if SecurityChecks contains the VulnID, RuleID, or STIGID
                if (!string.IsNullOrEmpty(securityChecks))
                {
                    // These are ordinal, case-sensitive substring checks; any one non-empty
                    // identifier found in the cell is enough for an exact match.
                    if ((!string.IsNullOrEmpty(vulnID) && securityChecks.Contains(vulnID)) ||
                        (!string.IsNullOrEmpty(ruleID) && securityChecks.Contains(ruleID)) ||
                        (!string.IsNullOrEmpty(stigID) && securityChecks.Contains(stigID)))
                    {
                        exactMatch = true;
                    }
                }

                bool partialMatch = false;

                // Check for partial RuleID match; it only counts when there is no exact match
                if (!string.IsNullOrEmpty(securityChecks) && ruleIDBase.Length > 0)
                {
                    // The cell is cut at its own first 'r'. Because the whole cell is compared, a
                    // cell listing several IDs partial-matches only when its text before that 'r'
                    // equals the base exactly.
                    var securityChecksFirstR = securityChecks.IndexOf('r');
                    var securityChecksBase = securityChecks;
                    if (securityChecksFirstR > 0)
                    {
                        securityChecksBase = securityChecks.Substring(0, securityChecksFirstR);
                    }

                    // If base match but exact RuleID doesn't match (different version)
                    if (securityChecksBase == ruleIDBase && securityChecks != ruleID)
                    {
                        // Example: ruleID "SV-100r2_rule" and cell "SV-100r1_rule" share base
                        // "SV-100" and differ as whole strings, so this is a partial match.
                        partialMatch = true;
                    }
                }

                // A row that matches both ways counts only as exact, and any exact row makes the
                // partial rows irrelevant below.
                if (exactMatch)
                {
                    matchingRowsExact.Add(row);
                }
                else if (partialMatch)
                {
                    matchingRowsPartial.Add(row);
                }
            }

            // Check exact matches first
            if (matchingRowsExact.Count > 0)
            {
                // All requires the hostname to appear in every exact-matching row; a single row
                // without it switches to the qualified answer.
                var hostMatch = matchingRowsExact.All(IsHostnameInDevicesAffected);

                if (hostMatch)
                {
                    return "Yes";
                }
                else
                {
                    return "Yes (Hostname not in Devices Affected)";
                }
            }
            // Check partial matches if no exact match
            else if (matchingRowsPartial.Count > 0)
            {
                // Partial matches use the same every-row hostname rule and add the "different
                // version" suffix.
                var hostMatch = matchingRowsPartial.All(IsHostnameInDevicesAffected);

                if (hostMatch)
                {
                    return "Yes - (RuleID different version)";
                }
                else
                {
                    return "Yes (Hostname not in Devices Affected) - (RuleID different version)";
                }
            }
            else
            {
                // Reached when the table has rows but none matched by either rule.
                return "No";
            }
        }

        /// <summary>
        /// Reads the host info, STIG info, and findings from a CKL or CKLB file in a single pass.
        /// Returned findings use the file's raw status — no UI display translation.
        /// </summary>
        public Task<(ChecklistHostInfo Host, ChecklistStigInfo Stig, IReadOnlyList<ChecklistFinding> Findings)> ReadChecklistRawAsync(string filePath, string? defaultCCI = null)
        {
            // Public passthrough to the single-STIG reader; statuses are returned raw,
            // untranslated.
            return ReadChecklistAsync(filePath, defaultCCI);
        }

        /// <summary>
        /// Reads host info, STIG info, and findings (single-STIG view) for a CKL or CKLB file.
        /// </summary>
        private async Task<(ChecklistHostInfo Host, ChecklistStigInfo Stig, IReadOnlyList<ChecklistFinding> Findings)> ReadChecklistAsync(
            string filePath, string? defaultCCI = null)
        {
            // Dispatch is on the lowercased extension; anything other than .ckl or .cklb throws
            // NotSupportedException.
            var extension = Path.GetExtension(filePath).ToLowerInvariant();

            if (extension == ".ckl")
            {
                // Load failures arrive as exceptions from LoadCklXDocumentAsync rather than a null
                // document.
                var doc = await LoadCklXDocumentAsync(filePath);
                var host = ReadCklHostInfo(doc);
                var stig = ReadCklStigInfo(doc);
                var findings = ReadCklFindings(doc, defaultCCI);
                return (host, stig, findings);
            }
            else if (extension == ".cklb")
            {
                using var doc = await LoadCklbJsonDocumentAsync(filePath);
                var host = ReadCklbHostInfo(doc.RootElement);
                // All blocks are read and then only the first is kept; a file with none gets a
                // default ChecklistStigInfo.
                var allStigs = ReadAllCklbStigInfos(doc.RootElement);
                // Single-STIG view uses the first embedded STIG; multi-STIG files are handled by ReadChecklistFileDataAsync.
                var stig = allStigs.Count > 0 ? allStigs[0] : new ChecklistStigInfo();
                // Findings cover every block, each tagged with its own STIG title, version and
                // release.
                var findings = ReadCklbFindings(doc.RootElement, defaultCCI);
                return (host, stig, findings);
            }
            else
            {
                throw new NotSupportedException($"Unsupported checklist file type: {extension}");
            }
        }

        private static async Task<XDocument> LoadCklXDocumentAsync(string filePath)
        {
            // Use XMLfunctions to load the file directly.
            var result = await XMLfunctions.loadXDOC(filePath);

            // Check for exceptions
            if (result.Exception != null)
            {
                // Wraps the loader's reported exception as the inner exception so the per-file
                // catch shows its message.
                throw new Exception($"Error loading CKL file: {result.Exception.Message}", result.Exception);
            }

            // Check if XDocument is null
            if (result.XDocument == null)
            {
                // Guards the case where the loader reports neither an exception nor a document.
                throw new Exception("Failed to load CKL file: XDocument is null");
            }

            return result.XDocument;
        }

        private static async Task<JsonDocument> LoadCklbJsonDocumentAsync(string filePath)
        {
            // The whole file is read into memory and then parsed. JsonDocument.Parse throws
            // JsonException on malformed JSON, and the returned document is pooled, which is why
            // callers dispose it with using.
            var text = await File.ReadAllTextAsync(filePath);
            return JsonDocument.Parse(text);
        }

        private ChecklistHostInfo ReadCklHostInfo(XDocument doc)
        {
            // A missing root or ASSET element leaves every host field as an empty string rather
            // than throwing.
            var asset = doc.Root?.Element("ASSET");
            var webDbSite = asset?.Element("WEB_DB_SITE")?.Value ?? "";
            var webDbInstance = asset?.Element("WEB_DB_INSTANCE")?.Value ?? "";
            // The DB instance is preferred; the web/DB site is used only when the instance is
            // empty.
            var webSiteOrDBInstance = !string.IsNullOrEmpty(webDbInstance) ? webDbInstance : webDbSite;

            return new ChecklistHostInfo
            {
                Hostname = asset?.Element("HOST_NAME")?.Value ?? "",
                HostIP = asset?.Element("HOST_IP")?.Value ?? "",
                HostMAC = asset?.Element("HOST_MAC")?.Value ?? "",
                HostFQDN = asset?.Element("HOST_FQDN")?.Value ?? "",
                TargetComment = asset?.Element("TARGET_COMMENT")?.Value ?? "",
                Role = asset?.Element("ROLE")?.Value ?? "",
                TechnologyArea = asset?.Element("TECH_AREA")?.Value ?? "",
                AssetType = asset?.Element("ASSET_TYPE")?.Value ?? "",
                IsWebOrDatabase = asset?.Element("WEB_OR_DATABASE")?.Value ?? "",
                WebDBSite = webDbSite,
                WebDBInstance = webDbInstance,
                WebSiteOrDBInstance = webSiteOrDBInstance,
                Classification = asset?.Element("MARKING")?.Value ?? ""
            };
        }

        private ChecklistStigInfo ReadCklStigInfo(XDocument doc)
        {
            // Only the first iSTIG block is read here.
            var stigInfo = doc.Root?.Element("STIGS")?.Element("iSTIG")?.Element("STIG_INFO");
            var title = GetStigInfoValue(stigInfo, "title") ?? "";
            var version = GetStigInfoValue(stigInfo, "version") ?? "";
            var releaseInfo = GetStigInfoValue(stigInfo, "releaseinfo") ?? "";
            var stigId = GetStigInfoValue(stigInfo, "stigid") ?? "";
            var stigFilename = GetStigInfoValue(stigInfo, "filename") ?? "";

            var (versionNum, releaseNum, releaseDate) = ParseReleaseInfo(version, releaseInfo);

            return new ChecklistStigInfo
            {
                Title = title,
                StigId = stigId,
                Version = versionNum,
                Release = releaseNum,
                ReleaseDate = releaseDate,
                StigFilename = stigFilename
            };
        }

        private IReadOnlyList<ChecklistStigInfo> ReadAllCklStigInfos(XDocument doc)
        {
            // A missing STIGS element yields an empty sequence, so the result is an empty list.
            var istigs = doc.Root?.Element("STIGS")?.Elements("iSTIG") ?? Enumerable.Empty<XElement>();
            var results = new List<ChecklistStigInfo>();
            // Every STIG block in the file shares the asset's classification.
            var classification = doc.Root?.Element("ASSET")?.Element("MARKING")?.Value ?? "";
            foreach (var istig in istigs)
            {
                var stigInfo = istig.Element("STIG_INFO");
                var title = GetStigInfoValue(stigInfo, "title") ?? "";
                var version = GetStigInfoValue(stigInfo, "version") ?? "";
                var releaseInfo = GetStigInfoValue(stigInfo, "releaseinfo") ?? "";
                var stigId = GetStigInfoValue(stigInfo, "stigid") ?? "";
                var stigFilename = GetStigInfoValue(stigInfo, "filename") ?? "";
                var (versionNum, releaseNum, releaseDate) = ParseReleaseInfo(version, releaseInfo);

                results.Add(new ChecklistStigInfo
                {
                    Title = title,
                    StigId = stigId,
                    Version = versionNum,
                    Release = releaseNum,
                    ReleaseDate = releaseDate,
                    StigFilename = stigFilename,
                    Classification = classification
                });
            }

            return results;
        }

        private IReadOnlyList<ChecklistFinding> ReadCklFindings(XDocument doc, string? defaultCCI)
        {
            var findings = new List<ChecklistFinding>();
            var istigs = doc.Root?.Element("STIGS")?.Elements("iSTIG") ?? Enumerable.Empty<XElement>();

            foreach (var istig in istigs)
            {
                var stigInfo = istig.Element("STIG_INFO");
                var stigTitle = GetStigInfoValue(stigInfo, "title") ?? "";
                var version = GetStigInfoValue(stigInfo, "version") ?? "";
                var releaseInfo = GetStigInfoValue(stigInfo, "releaseinfo") ?? "";
                var (stigVersion, stigRelease, _) = ParseReleaseInfo(version, releaseInfo);

                foreach (var vuln in istig.Elements("VULN"))
                {
                    // CCIs come from STIG_DATA entries whose attribute is CCI_REF, with blank
                    // values dropped; defaultCCI is added only when none remain.
                    var ccis = vuln.Elements("STIG_DATA")
                        .Where(d => d.Element("VULN_ATTRIBUTE")?.Value == "CCI_REF")
                        .Select(d => d.Element("ATTRIBUTE_DATA")?.Value)
                        .Where(v => !string.IsNullOrWhiteSpace(v))
                        .ToList();

                    if (ccis.Count == 0 && !string.IsNullOrWhiteSpace(defaultCCI))
                    {
                        ccis.Add(defaultCCI);
                    }

                    // Attributes missing from a VULN stay empty strings.
                    string vulnNum = "", severity = "", ruleId = "", stigRuleId = "", title = "",
                           discussion = "", check = "", fix = "";

                    foreach (var data in vuln.Elements("STIG_DATA"))
                    {
                        var attribute = data.Element("VULN_ATTRIBUTE")?.Value;
                        var value = data.Element("ATTRIBUTE_DATA")?.Value ?? "";

                        // A repeated attribute keeps its last value; unknown attributes, including
                        // CCI_REF, are ignored in this pass.
                        switch (attribute)
                        {
                            case "Vuln_Num": vulnNum = value; break;
                            case "Severity": severity = value; break;
                            case "Rule_ID": ruleId = value; break;
                            case "Rule_Ver": stigRuleId = value; break;
                            case "Rule_Title": title = value; break;
                            case "Vuln_Discuss": discussion = value; break;
                            case "Check_Content": check = value; break;
                            case "Fix_Text": fix = value; break;
                        }
                    }

                    // CKL findings are always tagged "Unclassified". The override is translated at
                    // read time while Severity stays raw for later translation.
                    findings.Add(new ChecklistFinding
                    {
                        VulnId = vulnNum,
                        Severity = severity,
                        RuleId = ruleId,
                        StigRuleId = stigRuleId,
                        Title = title,
                        Discussion = discussion,
                        Check = check,
                        Fix = fix,
                        Status = vuln.Element("STATUS")?.Value ?? "",
                        FindingDetails = vuln.Element("FINDING_DETAILS")?.Value ?? "",
                        FindingDetailsClassification = vuln.Element("FINDING_DETAILS_CLASSIFICATION")?.Value ?? "",
                        Comments = vuln.Element("COMMENTS")?.Value ?? "",
                        CommentsClassification = vuln.Element("COMMENTS_CLASSIFICATION")?.Value ?? "",
                        SeverityOverride = TranslationService.TranslateSeverityForDisplay(vuln.Element("SEVERITY_OVERRIDE")?.Value ?? ""),
                        SeverityJustification = vuln.Element("SEVERITY_JUSTIFICATION")?.Value ?? "",
                        Classification = "Unclassified",
                        Ccis = ccis,
                        StigTitle = stigTitle,
                        StigVersion = stigVersion,
                        StigRelease = stigRelease
                    });
                }
            }

            return findings;
        }

        private ChecklistHostInfo ReadCklbHostInfo(JsonElement root)
        {
            // Newer CKLB shape nests host data under target_data; older files put web/host fields directly
            // on the root object — fall back to root when target_data is absent.
            var targetData = root;
            // Every host field below is then read from whichever object was chosen.
            if (root.TryGetProperty("target_data", out var td)) { targetData = td; }

            // A JSON null returns null from GetString, handled below with ??. A non-string value
            // makes GetString throw InvalidOperationException, which the batch loader records as a
            // failed file.
            var webDbSite = targetData.TryGetProperty("web_db_site", out var _ws) ? _ws.GetString() : "";
            var webDbInstance = targetData.TryGetProperty("web_db_instance", out var _wi) ? _wi.GetString() : "";
            var webSiteOrDBInstance = string.IsNullOrEmpty(webDbInstance) ? (webDbSite ?? "") : webDbInstance;

            // Accepts a string or a JSON boolean; any other kind, such as a number or null, leaves
            // "false".
            string isWebOrDatabase = "false";
            if (targetData.TryGetProperty("is_web_database", out var _wd))
            {
                if (_wd.ValueKind == JsonValueKind.String) isWebOrDatabase = _wd.GetString() ?? "false";
                else if (_wd.ValueKind == JsonValueKind.True) isWebOrDatabase = "true";
                else if (_wd.ValueKind == JsonValueKind.False) isWebOrDatabase = "false";
            }

            // Each missing property becomes an empty string.
            return new ChecklistHostInfo
            {
                Hostname = targetData.TryGetProperty("host_name", out var _hn) ? _hn.GetString() ?? "" : "",
                HostIP = targetData.TryGetProperty("ip_address", out var _ip) ? _ip.GetString() ?? "" : "",
                HostMAC = targetData.TryGetProperty("mac_address", out var _mac) ? _mac.GetString() ?? "" : "",
                HostFQDN = targetData.TryGetProperty("fqdn", out var _fq) ? _fq.GetString() ?? "" : "",
                TargetComment = targetData.TryGetProperty("comments", out var _cm) ? _cm.GetString() ?? "" : "",
                Role = targetData.TryGetProperty("role", out var _rl) ? _rl.GetString() ?? "" : "",
                TechnologyArea = targetData.TryGetProperty("technology_area", out var _ta) ? _ta.GetString() ?? "" : "",
                AssetType = targetData.TryGetProperty("target_type", out var _tt) ? _tt.GetString() ?? "" : "",
                IsWebOrDatabase = isWebOrDatabase,
                WebDBSite = webDbSite ?? "",
                WebDBInstance = webDbInstance ?? "",
                WebSiteOrDBInstance = webSiteOrDBInstance,
                Classification = targetData.TryGetProperty("classification", out var _cl) ? _cl.GetString() ?? "" : ""
            };
        }

        private ChecklistStigInfo ReadCklbStigInfo(JsonElement root)
        {
            // A missing, non-array or empty "stigs" value yields a default ChecklistStigInfo.
            if (!root.TryGetProperty("stigs", out var stigsBlocks) || stigsBlocks.ValueKind != JsonValueKind.Array || stigsBlocks.GetArrayLength() == 0)
            {
                return new ChecklistStigInfo();
            }

            // Only the first block is read.
            var stigsBlock = stigsBlocks[0];
            var title = stigsBlock.TryGetProperty("display_name", out var _dn) ? _dn.GetString() : "";
            var stigId = stigsBlock.TryGetProperty("stig_id", out var _si) ? _si.GetString() : "";
            var version = stigsBlock.TryGetProperty("version", out var _v) ? _v.GetString() : "";
            var releaseInfo = stigsBlock.TryGetProperty("release_info", out var _ri) ? _ri.GetString() : "";

            var (versionNum, releaseNum, releaseDate) = ParseReleaseInfo(version, releaseInfo);

            // Classification is taken from the root object here, while ReadAllCklbStigInfos
            // prefers target_data.
            var classification = root.TryGetProperty("classification", out var _cl) ? _cl.GetString() : string.Empty;
            // The STIG filename is read from the block's "filename" key in this method.
            var stigFilename = stigsBlock.TryGetProperty("filename", out var _fn) ? _fn.GetString() : "";

            return new ChecklistStigInfo
            {
                Title = title ?? "",
                StigId = stigId ?? "",
                Version = versionNum,
                Release = releaseNum,
                ReleaseDate = releaseDate,
                StigFilename = stigFilename ?? "",
                Classification = classification ?? string.Empty
            };
        }

        /// <summary>
        /// Reads everything from a CKL or CKLB file in a single pass: one entry per embedded STIG block
        /// (CKLB supports many; CKL implicitly has one) plus every finding, each tagged with its parent
        /// STIG's title/version/release, so a multi-STIG file isn't collapsed to its first block.
        /// </summary>
        public async Task<ChecklistFileData> ReadChecklistFileDataAsync(string filePath, string? defaultCCI = null)
        {
            // Same dispatch as ReadChecklistAsync, but every STIG block is returned so
            // ParseAndAddFilesRowAsync can write one row each.
            var extension = Path.GetExtension(filePath).ToLowerInvariant();

            if (extension == ".ckl")
            {
                var doc = await LoadCklXDocumentAsync(filePath);
                var host = ReadCklHostInfo(doc);
                var stigs = ReadAllCklStigInfos(doc);
                var findings = ReadCklFindings(doc, defaultCCI);
                return new ChecklistFileData { Host = host, Stigs = stigs, Findings = findings };
            }

            if (extension == ".cklb")
            {
                // The JsonDocument is disposed on return; the returned records hold copied
                // strings, not JsonElements.
                using var doc = await LoadCklbJsonDocumentAsync(filePath);
                var host = ReadCklbHostInfo(doc.RootElement);
                var stigs = ReadAllCklbStigInfos(doc.RootElement);
                var findings = ReadCklbFindings(doc.RootElement, defaultCCI);
                return new ChecklistFileData { Host = host, Stigs = stigs, Findings = findings };
            }

            // Reached for any extension other than .ckl or .cklb.
            throw new NotSupportedException($"Unsupported checklist file type: {extension}");
        }

        private IReadOnlyList<ChecklistStigInfo> ReadAllCklbStigInfos(JsonElement root)
        {
            // A missing or non-array "stigs" returns an empty array; ParseAndAddFilesRowAsync then
            // adds no rows and the file is reported as empty.
            if (!root.TryGetProperty("stigs", out var stigsBlocks) || stigsBlocks.ValueKind != JsonValueKind.Array)
            {
                return Array.Empty<ChecklistStigInfo>();
            }

            var results = new List<ChecklistStigInfo>();
            // Every STIG block in the file shares the classification kept under target_data (where
            // CreateCKLB and the save write it), or on the root for files without target_data.
            var classificationSource = root.TryGetProperty("target_data", out var _td) ? _td : root;
            var classification = classificationSource.TryGetProperty("classification", out var _cl) ? _cl.GetString() : "";

            foreach (var stigsBlock in stigsBlocks.EnumerateArray())
            {
                var title = stigsBlock.TryGetProperty("display_name", out var _dn) ? _dn.GetString() : "";
                var stigId = stigsBlock.TryGetProperty("stig_id", out var _si) ? _si.GetString() : "";
                var version = stigsBlock.TryGetProperty("version", out var _v) ? _v.GetString() : "";
                var releaseInfo = stigsBlock.TryGetProperty("release_info", out var _ri) ? _ri.GetString() : "";
                // The STIG filename comes from "stig_name" in this method.
                var stigFilename = stigsBlock.TryGetProperty("stig_name", out var _sn) ? _sn.GetString() : "";
                var (versionNum, releaseNum, releaseDate) = ParseReleaseInfo(version, releaseInfo);

                results.Add(new ChecklistStigInfo
                {
                    Title = title ?? "",
                    StigId = stigId ?? "",
                    Version = versionNum,
                    Release = releaseNum,
                    ReleaseDate = releaseDate,
                    StigFilename = stigFilename ?? "",
                    Classification = classification ?? ""
                });
            }

            return results;
        }

        private IReadOnlyList<ChecklistFinding> ReadCklbFindings(JsonElement root, string? defaultCCI)
        {
            // This local function hides the class-level GetStringOrEmpty inside this method; both
            // return empty for a missing or non-string property.
            static string GetStringOrEmpty(JsonElement obj, string propertyName)
            {
                if (!obj.TryGetProperty(propertyName, out var p) || p.ValueKind != JsonValueKind.String)
                {
                    return string.Empty;
                }

                return p.GetString() ?? string.Empty;
            }

            if (!root.TryGetProperty("stigs", out var stigsBlocks) || stigsBlocks.ValueKind != JsonValueKind.Array)
            {
                return new List<ChecklistFinding>(capacity: 0);
            }

            // A blank default is normalized to null so CollectCcis only needs a null check.
            var normalizedDefaultCci = string.IsNullOrWhiteSpace(defaultCCI) ? null : defaultCCI;

            // Start empty and grow the capacity per STIG from the size of its `rules` array.
            var findings = new List<ChecklistFinding>();

            foreach (var stigsBlock in stigsBlocks.EnumerateArray())
            {
                var stigTitle = stigsBlock.TryGetProperty("display_name", out var _dn) ? _dn.GetString() : "";
                var version = stigsBlock.TryGetProperty("version", out var _v) ? _v.GetString() : "";
                var releaseInfo = stigsBlock.TryGetProperty("release_info", out var _ri) ? _ri.GetString() : "";
                var (stigVersion, stigRelease, _) = ParseReleaseInfo(version, releaseInfo);

                // A block without a rules array adds no findings, but ReadAllCklbStigInfos still
                // reports it, giving a summary row at 0%.
                if (!stigsBlock.TryGetProperty("rules", out var rules) || rules.ValueKind != JsonValueKind.Array)
                {
                    continue;
                }

                if (rules.GetArrayLength() > 0)
                {
                    // Capacity is grown once per block to hold all of its rules, avoiding repeated
                    // resizing as findings are added.
                    int needed = findings.Count + rules.GetArrayLength();
                    if (findings.Capacity < needed) { findings.Capacity = needed; }
                }

                foreach (var rule in rules.EnumerateArray())
                {
                    // CollectCcis returns null only when there is no ccis array and no default;
                    // that case becomes an empty list.
                    var ccis = CollectCcis(rule, normalizedDefaultCci) ?? new List<string>(capacity: 0);

                    // group_id and rule_version may be missing, depending on the exporter that wrote the file;
                    // fall back to vuln_id and stig_id.
                    string rule_num = GetStringProperty(rule, "group_id", out var hasGroupId);
                    // The fallback runs only when group_id is missing or not a string; a present
                    // empty string is kept.
                    if (!hasGroupId)
                    {
                        rule_num = GetStringOrEmpty(rule, "vuln_id");
                    }

                    // Same rule for rule_version, falling back to stig_id.
                    string stig_rule_id = GetStringProperty(rule, "rule_version", out var hasRuleVersion);
                    if (!hasRuleVersion)
                    {
                        stig_rule_id = GetStringOrEmpty(rule, "stig_id");
                    }

                    var vulnNum = rule_num;
                    var severity = GetStringOrEmpty(rule, "severity");
                    var ruleId = GetStringOrEmpty(rule, "rule_id");
                    var stigRuleId = stig_rule_id;
                    var title = GetStringOrEmpty(rule, "rule_title");
                    var discussion = GetStringOrEmpty(rule, "discussion");
                    var check = GetStringOrEmpty(rule, "check_content");
                    var fix = GetStringOrEmpty(rule, "fix_text");
                    var status = GetStringOrEmpty(rule, "status");
                    var findingDetails = GetStringOrEmpty(rule, "finding_details");
                    var findingDetailsClassification = GetStringOrEmpty(rule, "finding_details_classification");
                    var comments = GetStringOrEmpty(rule, "comments");
                    var commentsClassification = GetStringOrEmpty(rule, "comments_classification");

                    // CKLB stores a severity override at rules[].overrides.severity.severity (+ .reason), unlike
                    // CKL's top-level SEVERITY_OVERRIDE element, so read it from that nested object.
                    var severityOverride = "";
                    var severityJustification = "";
                    // The override is read only when both "overrides" and its "severity" are
                    // objects; otherwise both values stay empty.
                    if (rule.TryGetProperty("overrides", out var overrides)
                        && overrides.ValueKind == JsonValueKind.Object
                        && overrides.TryGetProperty("severity", out var severityOverrideObj)
                        && severityOverrideObj.ValueKind == JsonValueKind.Object)
                    {
                        severityOverride = TranslationService.TranslateSeverityForDisplay(GetStringOrEmpty(severityOverrideObj, "severity"));
                        severityJustification = GetStringOrEmpty(severityOverrideObj, "reason");
                    }

                    // A missing or empty rule classification becomes "Unclassified".
                    findings.Add(new ChecklistFinding
                    {
                        VulnId = vulnNum,
                        Severity = severity,
                        RuleId = ruleId,
                        StigRuleId = stigRuleId,
                        Title = title,
                        Discussion = discussion,
                        Check = check,
                        Fix = fix,
                        Status = status,
                        FindingDetails = findingDetails,
                        FindingDetailsClassification = findingDetailsClassification,
                        Comments = comments,
                        CommentsClassification = commentsClassification,
                        SeverityOverride = severityOverride,
                        SeverityJustification = severityJustification,
                        Classification = GetStringOrEmpty(rule, "classification") is { Length: > 0 } cls ? cls : "Unclassified",
                        Ccis = ccis,
                        StigTitle = stigTitle ?? "",
                        StigVersion = stigVersion,
                        StigRelease = stigRelease
                    });
                }
            }

            return findings;
        }

        /// <summary>
        /// Reads CKLB rules into findings with the same id fallbacks, but it does not set the STIG
        /// tag, severity override or the two classification-marking fields. Values are read with
        /// GetString directly.
        /// </summary>
        private IReadOnlyList<ChecklistFinding> ReadCklbFindingsOld(JsonElement root, string? defaultCCI)
        {
            var findings = new List<ChecklistFinding>();
            if (!root.TryGetProperty("stigs", out var stigsBlocks) || stigsBlocks.ValueKind != JsonValueKind.Array)
            {
                return findings;
            }

            foreach (var stigsBlock in stigsBlocks.EnumerateArray())
            {
                if (stigsBlock.TryGetProperty("rules", out var rules) && rules.ValueKind == JsonValueKind.Array)
                {
                    foreach (var rule in rules.EnumerateArray())
                    {
                        // Blank CCI strings are skipped; defaultCCI is added when none remain and
                        // it is non-blank.
                        var ccis = new List<string>();
                        if (rule.TryGetProperty("ccis", out var ccisElement) && ccisElement.ValueKind == JsonValueKind.Array)
                        {
                            foreach (var element in ccisElement.EnumerateArray())
                            {
                                var ccio = element.GetString();
                                if (!string.IsNullOrWhiteSpace(ccio))
                                {
                                    ccis.Add(ccio);
                                }
                            }
                        }

                        if (ccis.Count == 0 && !string.IsNullOrWhiteSpace(defaultCCI))
                        {
                            ccis.Add(defaultCCI);
                        }

                        // group_id takes precedence over vuln_id even when its value is null; the
                        // same applies to rule_version over stig_id below.
                        var vulnNum = rule.TryGetProperty("group_id", out var _g) ? _g.GetString() : (rule.TryGetProperty("vuln_id", out var _vi) ? _vi.GetString() : "");
                        var ruleId = rule.TryGetProperty("rule_id", out var _ri) ? _ri.GetString() : "";
                        var stigRuleId = rule.TryGetProperty("rule_version", out var _rv) ? _rv.GetString() : (rule.TryGetProperty("stig_id", out var _si) ? _si.GetString() : "");

                        findings.Add(new ChecklistFinding
                        {
                            VulnId = vulnNum ?? "",
                            Severity = rule.TryGetProperty("severity", out var _s) ? _s.GetString() ?? "" : "",
                            RuleId = ruleId ?? "",
                            StigRuleId = stigRuleId ?? "",
                            Title = rule.TryGetProperty("rule_title", out var _t) ? _t.GetString() ?? "" : "",
                            Discussion = rule.TryGetProperty("discussion", out var _d) ? _d.GetString() ?? "" : "",
                            Check = rule.TryGetProperty("check_content", out var _c) ? _c.GetString() ?? "" : "",
                            Fix = rule.TryGetProperty("fix_text", out var _f) ? _f.GetString() ?? "" : "",
                            Status = rule.TryGetProperty("status", out var _st) ? _st.GetString() ?? "" : "",
                            FindingDetails = rule.TryGetProperty("finding_details", out var _fd) ? _fd.GetString() ?? "" : "",
                            Comments = rule.TryGetProperty("comments", out var _cm) ? _cm.GetString() ?? "" : "",
                            Classification = rule.TryGetProperty("classification", out var _cl) ? _cl.GetString() ?? "Unclassified" : "Unclassified",
                            Ccis = ccis
                        });
                    }
                }
            }

            return findings;
        }

        /// <summary>
        /// Linear search through SI_DATA for the first SID_NAME equal to key case-insensitively.
        /// Returns null for a null block, no match, or a match without SID_DATA.
        /// </summary>
        private static string? GetStigInfoValue(XElement? stigInfo, string key)
        {
            if (stigInfo == null)
            {
                return null;
            }

            foreach (var si in stigInfo.Elements("SI_DATA"))
            {
                var name = si.Element("SID_NAME")?.Value;
                if (name != null && name.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return si.Element("SID_DATA")?.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Unparseable or missing parts yield 0 for version and release and DateTime.MinValue for
        /// the date, never an exception.
        /// </summary>
        private static (float Version, float Release, DateTime ReleaseDate) ParseReleaseInfo(string? version, string? releaseInfo)
        {
            float versionNum = 0;
            float releaseNum = 0;
            DateTime? releaseDate = null;

            if (!string.IsNullOrWhiteSpace(version))
            {
                // TryParse follows the current culture's number format and leaves 0 on failure.
                float.TryParse(version, out versionNum);
            }

            if (!string.IsNullOrWhiteSpace(releaseInfo))
            {
                // Splits on single spaces, and tokens are compared exactly, so the "Release:" and
                // "Date:" labels must appear as separate, exactly cased words.
                var releaseParts = releaseInfo.Split(' ');
                for (int i = 0; i < releaseParts.Length; i++)
                {
                    if (releaseParts[i] == "Release:" && i + 1 < releaseParts.Length)
                    {
                        // Takes the token right after "Release:"; a later "Release:" token would
                        // overwrite it.
                        float.TryParse(releaseParts[i + 1], out releaseNum);
                    }
                    else if (releaseParts[i] == "Date:" && i + 3 < releaseParts.Length)
                    {
                        // The three tokens after "Date:" are joined with spaces and parsed under
                        // the current culture; with fewer than three following tokens the date is
                        // skipped.
                        if (DateTime.TryParse($"{releaseParts[i + 1]} {releaseParts[i + 2]} {releaseParts[i + 3]}", out var parsedDate))
                        {
                            releaseDate = parsedDate;
                        }
                    }
                }
            }

            // The MinValue fallback keeps the tuple non-nullable for callers.
            return (versionNum, releaseNum, releaseDate ?? DateTime.MinValue);
        }

        /// <summary>
        /// Returns the string value of a property, or an empty string when it is missing or not a string.
        /// </summary>
        internal static string GetStringOrEmpty(JsonElement obj, string propertyName)
        {
            // A JSON null, number or boolean returns empty just like a missing property.
            if (!obj.TryGetProperty(propertyName, out var prop) || prop.ValueKind != JsonValueKind.String)
            {
                return string.Empty;
            }

            return prop.GetString() ?? string.Empty;
        }

        /// <summary>
        /// Returns the string value of a property and reports through <paramref name="found"/> whether
        /// it was present as a string, so callers can fall back to an alternate key.
        /// </summary>
        internal static string GetStringProperty(JsonElement obj, string propertyName, out bool found)
        {
            // found is true only for a present string property, so callers can tell a missing or
            // non-string key from a present empty one.
            if (obj.TryGetProperty(propertyName, out var prop) && prop.ValueKind == JsonValueKind.String)
            {
                found = true;
                return prop.GetString() ?? string.Empty;
            }

            found = false;
            return string.Empty;
        }

        /// <summary>
        /// Collects the non-blank CCIs of a rule, using the default CCI when there are none.
        /// Returns null when the rule has no CCI array and there is no default.
        /// </summary>
        internal static List<string>? CollectCcis(JsonElement rule, string? defaultCciValue)
        {
            // A ccis property that is present but not an array is treated the same as a missing
            // one.
            if (rule.TryGetProperty("ccis", out var ccis) && ccis.ValueKind == JsonValueKind.Array)
            {
                var arrLen = ccis.GetArrayLength();
                // Sized to the array length, with a minimum of 1 so an empty array still has room
                // for the default.
                var list = new List<string>(arrLen > 0 ? arrLen : 1);

                foreach (var el in ccis.EnumerateArray())
                {
                    // Non-string elements are skipped silently instead of throwing.
                    if (el.ValueKind != JsonValueKind.String) { continue; }
                    var s = el.GetString();
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        list.Add(s);
                    }
                }

                // The default is added only when the array held no usable strings.
                if (list.Count == 0 && defaultCciValue != null)
                {
                    list.Add(defaultCciValue);
                }

                return list;
            }

            // A rule without a ccis array still gets the default when one is given.
            if (defaultCciValue != null)
            {
                return new List<string>(capacity: 1) { defaultCciValue };
            }

            // Null signals no CCIs and no default; ReadCklbFindings replaces it with an empty
            // list.
            return null;
        }
    }
}
