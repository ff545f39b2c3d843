/*
 * Maps each setting property onto Preferences, keyed by the property's own name through
 * CallerMemberName. Nothing is cached: every get reads Preferences and returns the given default
 * when the key is unset, and every set writes straight through. List settings are stored as a JSON
 * string array under their key.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// The application settings, kept in Preferences under each property's name (lists as JSON).
/// </summary>
public sealed class SettingsService : ISettingsService
{
    /// <summary>
    /// Called from a property accessor, CallerMemberName fills key with the property name, for
    /// example "DefaultClassification", so renaming a property changes where its value is kept.
    /// </summary>
    private static T Get<T>(T defaultValue, [CallerMemberName] string key = "") => Preferences.Default.Get(key, defaultValue);

    private static void Set<T>(T value, [CallerMemberName] string key = "") => Preferences.Default.Set(key, value);

    /// <summary>
    /// A missing key, or JSON that deserializes to null, yields defaultValue; otherwise a fresh
    /// list is built on each read.
    /// </summary>
    private static List<string> GetList(List<string> defaultValue, [CallerMemberName] string key = "") =>
        Preferences.Get(key, (string?)null) is { } json ? JsonSerializer.Deserialize<List<string>>(json) ?? defaultValue : defaultValue;

    /// <summary>
    /// The whole list is serialized and rewritten on each set.
    /// </summary>
    private static void SetList(List<string> value, [CallerMemberName] string key = "") => Preferences.Set(key, JsonSerializer.Serialize(value));

    /// <summary>
    /// Strings default to the empty string or a fixed value, and no setter checks its input.
    /// </summary>
    public string DefaultClassification { get => Get("UNCLASSIFIED"); set => Set(value); }
    public string STIGLibraryPath { get => Get(string.Empty); set => Set(value); }
    public bool AskForHostInfo { get => Get(true); set => Set(value); }
    public bool LoadNewChecklistsOnCreation { get => Get(true); set => Set(value); }
    public string ChecklistType { get => Get("CKLB"); set => Set(value); }
    public string AutoCreatePath { get => Get(string.Empty); set => Set(value); }
    public string LastDialogFolderPath { get => Get(string.Empty); set => Set(value); }
    public string STIGRevisionsFilePath { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// Each get returns a new list, so adding to the returned list is not saved until the list is
    /// assigned back to the property.
    /// </summary>
    public List<string> NotesFilePaths { get => GetList([]); set => SetList(value); }
    public List<string> AnswerFilePaths { get => GetList([]); set => SetList(value); }
    public bool RequireCompletedFindingDetailsInPercentComplete { get => Get(false); set => Set(value); }
    public bool RequireHostnameInHostInfo { get => Get(true); set => Set(value); }
    public bool RequireIPAddressInHostInfo { get => Get(false); set => Set(value); }
    public bool RequireMACAddressInHostInfo { get => Get(false); set => Set(value); }
    public bool RequireFQDNInHostInfo { get => Get(false); set => Set(value); }
    public bool EnsureHostnameInFilename { get => Get(false); set => Set(value); }
    public bool UseSeverityOverride { get => Get(false); set => Set(value); }
    public bool ReportSeverityOverrideAsIssue { get => Get(false); set => Set(value); }
    public bool ShowResultClassification { get => Get(false); set => Set(value); }
    public string eMASSURL { get => Get(string.Empty); set => Set(value); }
    /// <summary>
    /// The default markings are the five that the classification colour converters recognise.
    /// </summary>
    public List<string> ClassificationValues { get => GetList(["UNCLASSIFIED", "CUI", "CONFIDENTIAL", "SECRET", "TOP SECRET"]); set => SetList(value); }
    public bool ImportCKLStatus { get => Get(true); set => Set(value); }
    public bool ImportCKLStatusOpen { get => Get(true); set => Set(value); }
    public bool ImportCKLStatusNotAFinding { get => Get(true); set => Set(value); }
    public bool ImportCKLStatusNotApplicable { get => Get(true); set => Set(value); }
    public bool ImportCKLStatusNotReviewed { get => Get(true); set => Set(value); }
    public bool ImportCKLFindingDetails { get => Get(true); set => Set(value); }
    /// <summary>
    /// The mode integers default to 0; this class only stores them and gives them no meaning.
    /// </summary>
    public int ImportCKLFindingDetailsMode { get => Get(0); set => Set(value); }
    public bool ImportCKLComments { get => Get(true); set => Set(value); }
    public int ImportCKLCommentsMode { get => Get(0); set => Set(value); }
    public bool UpdateCKLOpen { get => Get(true); set => Set(value); }
    public bool UpdateCKLNotAFinding { get => Get(true); set => Set(value); }
    public bool UpdateCKLNotApplicable { get => Get(true); set => Set(value); }
    public bool UpdateCKLNotReviewed { get => Get(true); set => Set(value); }
    public bool ImportScapTestResult { get => Get(false); set => Set(value); }
    /// <summary>
    /// Destination strings are stored as given; the defaults send the SCAP test result to "Finding
    /// Details" and the tool result to "Comments".
    /// </summary>
    public string ImportScapTestResultDestination { get => Get("Finding Details"); set => Set(value); }
    public int ImportScapTestResultMode { get => Get(0); set => Set(value); }
    public bool ImportScapToolResult { get => Get(false); set => Set(value); }
    public string ImportScapToolResultDestination { get => Get("Comments"); set => Set(value); }
    public int ImportScapToolResultMode { get => Get(0); set => Set(value); }
}
