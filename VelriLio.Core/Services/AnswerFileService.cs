using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.Extensions.Logging;
using VelriLio.Core.Helpers;
using VelriLio.Core.Messages;
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

/// <summary>
/// Manages opening, editing and saving of Evaluate-STIG answer files. An answer file is an XML
/// document whose <c>&lt;STIGComments&gt;</c> root element wraps Evaluate-STIG answers (one <c>&lt;Vuln ID=...&gt;</c> element per
/// checked item, holding named <c>&lt;AnswerKey&gt;</c> groups of <c>&lt;Answer&gt;</c> answers).<para/>
/// A single instance shares its open files across the whole application and announces every
/// added, edited or removed answer through the messenger.
/// </summary>
public sealed class AnswerFileService : IAnswerFileService
{
    // STIG VulnID (V-######) or RuleID (SV-######r#_rule) identifiers.
    private static readonly Regex VulnIdPattern = new(@"^([Vv]-\d{4,6}|[Ss][Vv]-\d{4,6}[Rr]\d+_[Rr][Uu][Ll][Ee])$", RegexOptions.Compiled);

    /// <summary>
    /// Settings store that persists the list of open file paths between sessions; rewritten after
    /// every open, register, close and reopen pass.
    /// </summary>
    private readonly ISettingsService _settings;
    private readonly Microsoft.Extensions.Logging.ILogger<AnswerFileService>? _logger;
    /// <summary>
    /// Keyed by full path and compared case-insensitively, so two spellings of the same path map to
    /// a single open file and reopening replaces the earlier entry.
    /// </summary>
    private readonly ConcurrentDictionary<string, LoadedAnswerFile> _loaded = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Serializes writes so two saves never write the same file at once; it is taken only around
    /// disk writes, not around document edits.
    /// </summary>
    private readonly SemaphoreSlim _fileLock = new(1, 1);

    public AnswerFileService(ISettingsService settings, Microsoft.Extensions.Logging.ILogger<AnswerFileService>? logger = null)
    {
        _settings = settings;
        _logger = logger;
    }

    /// <summary>
    /// Snapshot copy, so callers can enumerate it while files are opened or closed.
    /// </summary>
    public IReadOnlyList<LoadedAnswerFile> LoadedFiles => _loaded.Values.ToList();

    /// <summary>Human-readable description of the most recent <see cref="OpenAsync"/> failure, or null.</summary>
    public string? LastOpenError { get; private set; }

    /// <summary>True when <paramref name="id"/> looks like a STIG V- or SV- identifier.</summary>
    public static bool IsValidVulnId(string id) => !string.IsNullOrWhiteSpace(id) && VulnIdPattern.IsMatch(id.Trim());

    private static void RaiseFilesChanged() => WeakReferenceMessenger.Default.Send(new AnswerFilesChangedMessage());
    private static void RaiseAnswersChanged(string vulnId) => WeakReferenceMessenger.Default.Send(new AnswersChangedMessage(vulnId));

    /// <summary>
    /// Every dictionary lookup goes through this, so relative paths from callers still hit the key
    /// stored at open time.
    /// </summary>
    private static string Normalize(string path) => Path.GetFullPath(path);

    /// <summary>Reopens the files remembered in settings from the previous session.</summary>
    public async Task InitializeAsync()
    {
        // Copied first because each OpenAsync rewrites the settings list being enumerated.
        foreach (var path in _settings.AnswerFilePaths.ToList())
        {
            if (!_loaded.ContainsKey(Normalize(path)))
                await OpenAsync(path);
        }

        // Drop any open file that no longer exists on disk.
        bool dropped = false;
        // Keys are copied so entries can be removed during the loop.
        foreach (var key in _loaded.Keys.ToList())
        {
            if (!File.Exists(key))
            {
                _loaded.TryRemove(key, out _);
                dropped = true;
            }
        }
        // Always rewritten, so paths that failed to open or were dropped vanish from settings.
        RememberOpenFiles();
        if (dropped) RaiseFilesChanged();
    }

    /// <summary>Opens an existing answer file. Returns null on failure (see <see cref="LastOpenError"/>).</summary>
    public async Task<LoadedAnswerFile?> OpenAsync(string filePath)
    {
        // Cleared up front so a success never leaves a stale message from an earlier failure.
        LastOpenError = null;
        if (string.IsNullOrWhiteSpace(filePath))
        {
            LastOpenError = "No file path was provided.";
            return null;
        }
        if (!File.Exists(filePath))
        {
            LastOpenError = $"File not found:\n{filePath}";
            return null;
        }

        try
        {
            XDocument doc;
            // Folder access is held only while reading; the stream is disposed before the scope
            // ends.
            using (SecurityScopedFileAccess.BeginFolderAccess(Path.GetDirectoryName(filePath) ?? string.Empty))
            {
                await using var stream = File.OpenRead(filePath);
                doc = await XDocument.LoadAsync(stream, LoadOptions.None, CancellationToken.None);
            }

            // The root name check ignores case and namespace, so only the local name matters.
            if (doc.Root is null || !string.Equals(doc.Root.Name.LocalName, "STIGComments", StringComparison.OrdinalIgnoreCase))
            {
                LastOpenError = "Not an Evaluate-STIG answer file (root element must be <STIGComments>).";
                return null;
            }
            // Files without a STIG Name are refused, because the scanner matches answers to a
            // product by this attribute.
            if (string.IsNullOrWhiteSpace(doc.Root.Attribute("Name")?.Value))
            {
                LastOpenError = "The <STIGComments> element has no Name attribute (STIG ShortName).";
                return null;
            }

            var key = Normalize(filePath);
            var file = new LoadedAnswerFile(key, doc);
            // Overwrites an already open copy of the same path, discarding any unsaved in-memory
            // state.
            _loaded[key] = file;
            RememberOpenFiles();
            RaiseFilesChanged();
            return file;
        }
        catch (Exception ex)
        {
            // Parse and IO errors surface as the raw exception message; the caller only sees null.
            LastOpenError = ex.Message;
            _logger?.LogError(ex, "Failed to open answer file {FilePath}", filePath);
            return null;
        }
    }

    /// <summary>Registers an already-parsed document (eg. created by the new-file flow) as an open file.</summary>
    public LoadedAnswerFile RegisterLoaded(string filePath, XDocument document)
    {
        // Not checked against disk or validated; the document is trusted as given and saved only
        // on the next edit.
        var key = Normalize(filePath);
        var file = new LoadedAnswerFile(key, document);
        _loaded[key] = file;
        RememberOpenFiles();
        RaiseFilesChanged();
        return file;
    }

    public void Close(string filePath)
    {
        // Only announces a change when something was actually open.
        if (_loaded.TryRemove(Normalize(filePath), out _))
        {
            RememberOpenFiles();
            RaiseFilesChanged();
        }
    }

    public IReadOnlyList<AnswerFileAnswerView> GetAnswers(string vulnId, string ruleId)
    {
        var result = new List<AnswerFileAnswerView>();
        // With neither ID there is nothing to match, so an empty list is returned instead of every
        // answer.
        if (string.IsNullOrWhiteSpace(vulnId) && string.IsNullOrWhiteSpace(ruleId)) return result;

        foreach (var file in _loaded.Values)
        {
            foreach (var vuln in MatchingVulns(file.Document, vulnId, ruleId))
            {
                // The element's own ID is reported, which may be the rule ID rather than the vuln
                // ID that was asked for.
                var elementId = vuln.Attribute("ID")?.Value ?? string.Empty;
                foreach (var keyEl in vuln.Elements("AnswerKey"))
                {
                    var keyName = keyEl.Attribute("Name")?.Value ?? string.Empty;
                    foreach (var answerEl in keyEl.Elements("Answer"))
                        result.Add(new AnswerFileAnswerView(file.FilePath, elementId, ReadAnswer(keyName, answerEl), file.DisplayName));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Adds a new answer under <paramref name="vulnElementId"/> (created when missing), or replaces
    /// the answer identified by its original key+index when one is given.
    /// Creates the named <c>&lt;AnswerKey&gt;</c> group when it does not already exist, then writes
    /// straight back to the file.
    /// </summary>
    /// <returns>False when the file is no longer open, the (key, index) pair is already taken by another answer, or the save fails.</returns>
    public async Task<bool> AddOrUpdateAnswerAsync(string filePath, string vulnElementId, string ruleId,
        AnswerEntry entry, string? originalKeyName = null, string? originalIndex = null)
    {
        var key = Normalize(filePath);
        // A file closed meanwhile, or one whose root is missing, rejects the edit without creating
        // anything.
        if (!_loaded.TryGetValue(key, out var file) || file.Document.Root is null) return false;
        var root = file.Document.Root;

        // Only the first matching element is edited, even if the file holds both a V- and an SV-
        // element for the check.
        var vuln = MatchingVulns(file.Document, vulnElementId, ruleId).FirstOrDefault();
        if (vuln is null)
        {
            // New elements take the given element ID even when the match could also have been by
            // rule ID.
            vuln = new XElement("Vuln", new XAttribute("ID", vulnElementId));
            root.Add(vuln);
        }

        XElement? answerEl = null;
        // Both original key and index are needed to edit; with either one missing the entry is
        // treated as new.
        if (originalKeyName is not null && originalIndex is not null)
        {
            answerEl = vuln.Elements("AnswerKey")
                .Where(k => AttrEquals(k, "Name", originalKeyName))
                .SelectMany(k => k.Elements("Answer"))
                .FirstOrDefault(a => AttrEquals(a, "Index", originalIndex));
        }

        // The target group is found or created before the duplicate check, so a rejected add can
        // still leave an empty AnswerKey in memory.
        var keyEl = vuln.Elements("AnswerKey").FirstOrDefault(k => AttrEquals(k, "Name", entry.AnswerKeyName));
        if (keyEl is null)
        {
            keyEl = new XElement("AnswerKey", new XAttribute("Name", entry.AnswerKeyName));
            vuln.Add(keyEl);
        }

        // The (key, index) pair must not be taken by another answer within the target group,
        // whether the answer is new or edited.
        if (keyEl.Elements("Answer").Any(a => !ReferenceEquals(a, answerEl) && AttrEquals(a, "Index", entry.Index)))
            return false;

        if (answerEl is null)
        {
            // New answers go at the end of their group; attributes and children are filled in
            // below.
            answerEl = new XElement("Answer");
            keyEl.Add(answerEl);
        }
        else if (!ReferenceEquals(answerEl.Parent, keyEl))
        {
            // Edited AnswerKey Name moved this answer to a different group - relocate it.
            var oldParent = answerEl.Parent;
            // Removed first because XElement.Add on a parented element would clone it rather than
            // move it.
            answerEl.Remove();
            keyEl.Add(answerEl);
            // The vacated group is pruned, but a Vuln left with no groups is kept.
            if (oldParent is not null && !oldParent.Elements("Answer").Any())
                oldParent.Remove();
        }

        WriteAnswer(answerEl, entry);
        // The document is changed in memory before saving; a failed save returns false, so memory
        // and disk can diverge.
        var saved = await SaveCoreAsync(key);
        // Announced under the stored element ID so listeners see the same ID as GetAnswers
        // reports.
        RaiseAnswersChanged(vuln.Attribute("ID")?.Value ?? vulnElementId);
        return saved;
    }

    /// <summary>
    /// Removes the answer addressed by the view model's (element ID, key, index) triple, also
    /// pruning the now-empty AnswerKey group (and the vuln element when it ends up without
    /// any AnswerKey), then saves.
    /// </summary>
    public async Task<bool> DeleteAnswerAsync(string filePath, string vulnId, string ruleId, string keyName, string index)
    {
        var key = Normalize(filePath);
        if (!_loaded.TryGetValue(key, out var file)) return false;

        // Materialized because removing elements while lazily enumerating siblings would break the
        // iteration.
        foreach (var vuln in MatchingVulns(file.Document, vulnId, ruleId).ToList())
        {
            var answerEl = vuln.Elements("AnswerKey")
                .Where(k => AttrEquals(k, "Name", keyName))
                .SelectMany(k => k.Elements("Answer"))
                .FirstOrDefault(a => AttrEquals(a, "Index", index));
            // Keeps searching other matching elements, e.g. both V- and SV- forms, until one holds
            // the answer.
            if (answerEl is null) continue;

            var keyEl = answerEl.Parent;
            answerEl.Remove();
            // Pruning runs bottom-up: empty group first, then a Vuln left with no groups at all.
            if (keyEl is not null && !keyEl.Elements("Answer").Any())
            {
                var vulnParent = keyEl.Parent;
                keyEl.Remove();
                if (vulnParent is not null && !vulnParent.Elements("AnswerKey").Any())
                    vulnParent.Remove();
            }
            var saved = await SaveCoreAsync(key);
            RaiseAnswersChanged(vulnId);
            // Only the first match is deleted; duplicates in other elements remain.
            return saved;
        }
        return false;
    }

    public async Task SaveAsync(string filePath)
    {
        await SaveCoreAsync(filePath);
    }

    private async Task<bool> SaveCoreAsync(string filePath)
    {
        var key = Normalize(filePath);
        // Saving a file that is not open is silently ignored.
        if (!_loaded.TryGetValue(key, out var file)) return false;

        await _fileLock.WaitAsync();
        try
        {
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  ",
                Encoding = new UTF8Encoding(false),
                Async = true,
            };
            using (SecurityScopedFileAccess.BeginFolderAccess(Path.GetDirectoryName(key) ?? string.Empty))
            {
                // File.Create truncates the existing file, so an exception mid-write can leave it
                // partial.
                await using var stream = File.Create(key);
                await using var writer = XmlWriter.Create(stream, settings);
                await file.Document.SaveAsync(writer, CancellationToken.None);
            }
            return true;
        }
        catch (Exception ex)
        {
            // Errors are logged and reported through the false result.
            _logger?.LogError(ex, "Failed to save answer file {FilePath}", key);
            return false;
        }
        finally { _fileLock.Release(); }
    }

    // ------------------- static helpers -------------------

    /// <summary>Inline explanatory comment placed at the top of a brand-new answer file.</summary>
    private const string TemplateHeader = """

This file contains answers for known opens and findings that cannot be evaluated through technical means.
<STIGComments>      - Top element. "Name" must match the STIG ShortName or Name in -ListSupportedProducts.
<Vuln>              - "ID" is the STIG VulnID (V-######) or RuleID (SV-######r#_rule). Unique per file.
<AnswerKey>         - "Name" is the key called by -AnswerKey. "DEFAULT" is used when -AnswerKey is not given.
<Answer>            - "Index" unique within the key. "ExpectedStatus" is required and must match the status
                      Evaluate-STIG determined, or the answer is ignored. Optional scope attributes:
                      Hostname, Instance, Database, Site, ResultHash (comma separation for multiples).
<ValidationCode>    - PowerShell returning a boolean, or a hashtable with "Valid" (bool) and "Results" (string) keys.
                      If blank, true is assumed.
<ValidTrueStatus>   - Status to set when validation returns true (blank = unchanged).
<ValidTrueComment>  - Text added to Comments when validation returns true.
<ValidFalseStatus>  - Status to set when validation does NOT return true (blank = unchanged).
<ValidFalseComment> - Text added to Comments when validation does NOT return true.

Valid Status formats:
    |     Status     | EvalSTIG |       CKL        |       CKLB       |      XCCDF      |
    | Not Reviewed   | "NR"     | "Not_Reviewed"   | "Not_Reviewed"   | "notchecked"    |
    | Not A Finding  | "NF"     | "NotAFinding"    | "not_a_finding"  | "pass"          |
    | Open           | "O"      | "Open"           | "Open"           | "fail"          |
    | Not Applicable | "NA"     | "Not_Applicable" | "Not_Applicable" | "notapplicable" |

Answer weighting: AnswerKey Name=16, Hostname=5, Instance=4, Database=3, Site=2, ResultHash=1.
ExpectedStatus is a hard requirement (weight 0) - if not a match, the answer is ignored.

""";

    /// <summary>Creates a brand-new, empty answer file document with the inline explanatory comments.</summary>
    public static XDocument CreateDocument(string stigShortName) =>
        new(
            new XDeclaration("1.0", "utf-8", null),
            new XComment(TemplateHeader),
            new XElement("STIGComments", new XAttribute("Name", stigShortName)));

    /// <summary>Loads the supported, non-deprecated STIG product list from a Evaluate-STIG STIGs/U_SRG-STIG_List.xml file.</summary>
    public static IReadOnlyList<StigProduct> LoadProducts(string stigListXmlPath)
    {
        var doc = XDocument.Load(stigListXmlPath);
        var products = new List<StigProduct>();
        // A missing root yields an empty list rather than an exception; a missing or unreadable
        // file still throws.
        foreach (var stig in doc.Root?.Elements("STIG") ?? Enumerable.Empty<XElement>())
        {
            var shortName = stig.Element("ShortName")?.Value?.Trim();
            // Entries without a ShortName are skipped, since that is the name answer files are
            // matched by.
            if (string.IsNullOrWhiteSpace(shortName)) continue;
            var disaStatus = stig.Element("DisaStatus")?.Value?.Trim() ?? string.Empty;
            if (string.Equals(disaStatus, "Deprecated", StringComparison.OrdinalIgnoreCase)) continue;
            products.Add(new StigProduct(shortName, stig.Element("Name")?.Value?.Trim() ?? string.Empty, disaStatus));
        }
        return products.OrderBy(p => p.ShortName, StringComparer.OrdinalIgnoreCase).ToList();
    }

    /// <summary>
    /// A missing attribute compares as empty, so an empty search value matches elements without it.
    /// </summary>
    private static bool AttrEquals(XElement el, string attr, string value) =>
        string.Equals(el.Attribute(attr)?.Value ?? string.Empty, value, StringComparison.OrdinalIgnoreCase);

    private static IEnumerable<XElement> MatchingVulns(XDocument doc, string vulnId, string ruleId)
    {
        if (doc.Root is null) yield break;
        foreach (var vuln in doc.Root.Elements("Vuln"))
        {
            var id = vuln.Attribute("ID")?.Value;
            // Elements without an ID can never be found, edited or deleted.
            if (string.IsNullOrWhiteSpace(id)) continue;
            if (!string.IsNullOrWhiteSpace(vulnId) && string.Equals(id, vulnId, StringComparison.OrdinalIgnoreCase))
                yield return vuln;
            else if (!string.IsNullOrWhiteSpace(ruleId) && string.Equals(id, ruleId, StringComparison.OrdinalIgnoreCase))
                yield return vuln;
        }
    }

    private static AnswerEntry ReadAnswer(string keyName, XElement answerEl) => new(
        keyName,
        answerEl.Attribute("Index")?.Value ?? string.Empty,
        answerEl.Attribute("ExpectedStatus")?.Value ?? string.Empty,
        answerEl.Attribute("Hostname")?.Value ?? string.Empty,
        answerEl.Attribute("Instance")?.Value ?? string.Empty,
        answerEl.Attribute("Database")?.Value ?? string.Empty,
        answerEl.Attribute("Site")?.Value ?? string.Empty,
        answerEl.Attribute("ResultHash")?.Value ?? string.Empty,
        answerEl.Element("ValidationCode")?.Value ?? string.Empty,
        answerEl.Element("ValidTrueStatus")?.Value ?? string.Empty,
        answerEl.Element("ValidTrueComment")?.Value ?? string.Empty,
        answerEl.Element("ValidFalseStatus")?.Value ?? string.Empty,
        answerEl.Element("ValidFalseComment")?.Value ?? string.Empty);

    /// <summary>Writes an entry's fields onto an &lt;Answer&gt; element, in Evaluate-STIG's own child element order.</summary>
    private static void WriteAnswer(XElement answerEl, AnswerEntry entry)
    {
        answerEl.SetAttributeValue("Index", entry.Index);
        answerEl.SetAttributeValue("ExpectedStatus", entry.ExpectedStatus);
        // Scope attributes are optional - blank means "match any host/instance/etc", so omit them entirely.
        answerEl.SetAttributeValue("Hostname", NullIfEmpty(entry.Hostname));
        answerEl.SetAttributeValue("Instance", NullIfEmpty(entry.Instance));
        answerEl.SetAttributeValue("Database", NullIfEmpty(entry.Database));
        answerEl.SetAttributeValue("Site", NullIfEmpty(entry.Site));
        answerEl.SetAttributeValue("ResultHash", NullIfEmpty(entry.ResultHash));

        // Validation children are always written, even blank, unlike the scope attributes.
        SetChild(answerEl, "ValidationCode", entry.ValidationCode);
        SetChild(answerEl, "ValidTrueStatus", entry.ValidTrueStatus);
        SetChild(answerEl, "ValidTrueComment", entry.ValidTrueComment);
        SetChild(answerEl, "ValidFalseStatus", entry.ValidFalseStatus);
        SetChild(answerEl, "ValidFalseComment", entry.ValidFalseComment);
        EnsureChildOrder(answerEl);
    }

    private static readonly string[] AnswerChildOrder =
        ["ValidationCode", "ValidTrueStatus", "ValidTrueComment", "ValidFalseStatus", "ValidFalseComment"];

    private static string? NullIfEmpty(string value) => string.IsNullOrWhiteSpace(value) ? null : value;

    private static void SetChild(XElement parent, string name, string value)
    {
        var child = parent.Element(name);
        if (child is null)
        {
            child = new XElement(name);
            parent.Add(child);
        }
        // Setting Value replaces all content of the child, including nested markup.
        child.Value = value ?? string.Empty;
    }

    /// <summary>
    /// Rewrites the five validation-related children in Evaluate-STIG's documented order,
    /// regardless of how an existing file had them laid out.
    /// </summary>
    private static void EnsureChildOrder(XElement answerEl)
    {
        // Collect first, then re-add, so moving the elements does not disturb the query.
        var ordered = AnswerChildOrder.Select(n => answerEl.Element(n)).Where(e => e is not null).Select(e => e!).ToList();
        foreach (var child in ordered) child.Remove();
        foreach (var child in ordered) answerEl.Add(child);
    }

    private void RememberOpenFiles()
    {
        // Stores normalized full paths, not the strings the user originally opened.
        _settings.AnswerFilePaths = _loaded.Keys.ToList();
    }
}
