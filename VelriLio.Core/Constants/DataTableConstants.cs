/*
 * Collects the column names of the application's DataTables as string constants, one nested static
 * class per table. Each value is the exact column name, including letter case, spaces and
 * punctuation such as '?', '/', '&' and '*'. Code that reads or writes a column through these
 * constants therefore depends on the string, not on the member name. Several tables repeat the
 * same strings, such as STIGID, Title and the host fields. A value changed in one nested class
 * stops matching its twin in another.
 */
namespace VelriLio.Core.Constants;

public static class DataTableConstants
{
    #region APTable Constants
    /// <summary>
    /// Names are lowercase, unlike the capitalised CCI, AP and rev4AP columns in
    /// ChecklistGridTable.
    /// </summary>
    public static class APTable
    {
        /// <summary>
        /// The cci, ap and rev4ap values are identical in APTable and CCITable, so both classes
        /// name the same columns.
        /// </summary>
        public const string CCI = "cci";
        public const string AP = "ap";
        public const string rev4AP = "rev4ap";
    }
    #endregion

    #region CCITable Constants
    public static class CCITable
    {
        public const string CCI = "cci";
        public const string Title = "title";
        public const string Definition = "definition";
        public const string Index = "index";
        public const string Family = "family";
        public const string Control = "control";
        public const string Reference = "reference";
        public const string AP = "ap";
        public const string rev4AP = "rev4ap";
        /// <summary>
        /// controlkey has no counterpart in APTable or in the checklist tables.
        /// </summary>
        public const string ControlKey = "controlkey";
    }
    #endregion

    #region ChecklistGrid Constants
    /// <summary>
    /// Widest set of columns here: host fields, rule text, status and comments, CCI mapping and
    /// file identity all in one row layout.
    /// </summary>
    public static class ChecklistGridTable
    {
        public const string Hostname = "Hostname";
        public const string HostIP = "HostIP";
        public const string HostMAC = "HostMAC";
        public const string HostFQDN = "HostFQDN";
        /// <summary>
        /// The value contains spaces, and FilesTable uses the same string.
        /// </summary>
        public const string WebSiteOrDBInstance = "Web Site or DB Instance";
        public const string TargetComment = "Target Comment";
        public const string AssetType = "Asset Type";
        public const string Role = "Role";
        public const string TechnologyArea = "Technology Area";
        public const string IsWebOrDatabase = "Is Web or Database";
        public const string VulnID = "VulnID";
        public const string Severity = "Severity";
        public const string RuleID = "RuleID";
        public const string STIGID = "STIGID";
        public const string Title = "Title";
        public const string Discussion = "Discussion";
        public const string Check = "Check";
        public const string Fix = "Fix";
        public const string Status = "Status";
        public const string FindingDetails = "Finding Details";
        /// <summary>
        /// Finding details and comments each have their own classification column, separate from
        /// the Classification column further down.
        /// </summary>
        public const string FindingDetailsClassification = "Finding Details Classification";
        public const string FindingComments = "Finding Comments";
        public const string CommentsClassification = "Comments Classification";
        public const string CCI = "CCI";
        public const string ControlFamily = "Control Family";
        public const string Control = "Control";
        public const string Reference = "Reference";
        /// <summary>
        /// AP and rev4AP use mixed case, which differs from the lowercase ap and rev4ap in APTable
        /// and CCITable.
        /// </summary>
        public const string AP = "AP";
        public const string rev4AP = "rev4AP";
        public const string Source = "Source";
        public const string STIGFilename = "STIGFilename";
        public const string Filename = "Filename";
        public const string ID = "ID";
        public const string Classification = "Classification";
        public const string SeverityOverride = "Severity Override";
        public const string SeverityJustification = "Severity Justification";
        /// <summary>
        /// The question mark is part of the column name, and ChecklistTable repeats this value and
        /// IneMassPOAM.
        /// </summary>
        public const string Revised = "Revised?";
        public const string IneMassPOAM = "In eMASS POA&M?";
    }
    #endregion

    #region ChecklistTable Constants
    /// <summary>
    /// Every value here also appears, with identical spelling, in ChecklistGridTable.
    /// </summary>
    public static class ChecklistTable
    {
        public const string VulnID = "VulnID";
        public const string Severity = "Severity";
        public const string RuleID = "RuleID";
        public const string STIGID = "STIGID";
        public const string Title = "Title";
        public const string ControlFamily = "Control Family";
        public const string Control = "Control";
        public const string AP = "AP";
        public const string rev4AP = "rev4AP";
        public const string Source = "Source";
        public const string Revised = "Revised?";
        public const string IneMassPOAM = "In eMASS POA&M?";
    }
    #endregion

    #region FilesTable Constants
    public static class FilesTable
    {
        /// <summary>
        /// No space after the percent sign, whereas the grid header caption reads "% Complete".
        /// </summary>
        public const string PercentComplete = "%Complete";
        public const string UpdatedSTIGVersionAvailable = "Updated STIG Version Available?";
        /// <summary>
        /// These host fields match ChecklistGridTable, except that FilesTable has no Role column.
        /// </summary>
        public const string Hostname = "Hostname";
        public const string HostIP = "HostIP";
        public const string HostMAC = "HostMAC";
        public const string HostFQDN = "HostFQDN";
        public const string WebSiteOrDBInstance = "Web Site or DB Instance";
        public const string TargetComment = "Target Comment";
        public const string AssetType = "Asset Type";
        public const string TechnologyArea = "Technology Area";
        public const string IsWebOrDatabase = "Is Web or Database";
        public const string Title = "Title";
        public const string Version = "Version";
        public const string Release = "Release";
        public const string STIGReleaseDate = "STIG Release Date";
        public const string STIGID = "STIGID";
        public const string STIGFilename = "STIGFilename";
        public const string Filename = "Filename";
        /// <summary>
        /// Filename/Path is separate from Filename; the slash is part of the name.
        /// </summary>
        public const string FilenamePath = "Filename/Path";
        public const string ID = "ID";
        public const string Classification = "Classification";
        public const string FileModifiedDate = "File Modified Date";
        /// <summary>
        /// The count columns from here down are per-file totals, separate from the per-finding
        /// Severity Override column in ChecklistGridTable.
        /// </summary>
        public const string SeverityOverrideCount = "Severity Override Count";
        public const string OpenCatI = "Open CAT I";
        public const string OpenCatII = "Open CAT II";
        public const string OpenCatIII = "Open CAT III";
        public const string IntegrityIssues = "Integrity Issues";
    }
    #endregion

    #region STIGLibrary Constants
    /// <summary>
    /// Remove, Create and Auto Create are column names listed alongside the STIG metadata.
    /// </summary>
    public static class STIGLibraryTable
    {
        public const string Remove = "Remove";
        public const string Create = "Create";
        public const string AutoCreate = "Auto Create";
        /// <summary>
        /// The values from STIGID through ID are identical to those in STIGsTable.
        /// </summary>
        public const string STIGID = "STIGID";
        public const string Date = "Date";
        public const string Title = "Title";
        public const string Filename = "Filename";
        public const string Version = "Version";
        public const string Release = "Release";
        public const string STIGReleaseDate = "STIG Release Date";
        public const string STIGReleaseInfo = "STIG Release Info";
        public const string ID = "ID";
        public const string FilePath = "FilePath";
        /// <summary>
        /// BenchmarkId is written as one word, unlike the space-separated names around it.
        /// </summary>
        public const string BenchmarkId = "BenchmarkId";
        public const string HasUpdate = "Has Update";
    }
    #endregion

    #region STIGRevisions Constants
    /// <summary>
    /// STIG Name and STIG Name ID are two different columns.
    /// </summary>
    public static class STIGRevisionsTable
    {
        public const string STIGName = "STIG Name";
        public const string STIGNameID = "STIG Name ID";
        public const string Quarter = "Quarter";
        public const string Year = "Year";
        public const string Version = "Version";
        public const string Release = "Release";
        public const string STIGID = "STIGID";
        public const string Revision = "Revision";
    }
    #endregion

    #region STIGs Constants
    /// <summary>
    /// Has the same metadata strings as STIGLibraryTable, but without the action, path, benchmark
    /// and update columns.
    /// </summary>
    public static class STIGsTable
    {
        public const string STIGID = "STIGID";
        public const string Date = "Date";
        public const string Title = "Title";
        public const string Filename = "Filename";
        public const string Version = "Version";
        public const string Release = "Release";
        public const string STIGReleaseDate = "STIG Release Date";
        public const string STIGReleaseInfo = "STIG Release Info";
        public const string ID = "ID";
    }
    #endregion

    #region eMassPOAM Constants
    /// <summary>
    /// Many names here begin with '*', so Control "*Control" differs from the plain "Control"
    /// column in ChecklistTable.
    /// </summary>
    public static class eMassPOAMTable
    {
        public const string OpenInTestResults = "*Open in Test Results";
        public const string ControlFromSTIGs = "*Control from STIGs";
        public const string CCIFromSTIGs = "*CCI from STIGs";
        public const string SeverityFromSTIGs = "*Severity from STIGs";
        public const string SecurityCheckIDIncorrect = "*Security Check ID Incorrect";
        /// <summary>
        /// The ampersand in POA&amp;M is part of the stored column name.
        /// </summary>
        public const string POAMItemID = "POA&M Item ID";
        public const string ControlVulnerabilityDescription = "Control Vulnerability Description";
        public const string ControlsAPs = "Controls / APs";
        public const string Control = "*Control";
        public const string ControlFamily = "*Control Family";
        public const string OfficeOrg = "Office/Org";
        public const string SecurityChecks = "Security Checks";
        public const string ResourcesRequired = "Resources Required";
        public const string ScheduledCompletionDate = "Scheduled Completion Date";
        public const string MilestoneWithCompletionDates = "Milestone with Completion Dates";
        public const string MilestoneChanges = "Milestone Changes";
        /// <summary>
        /// This value ends with a space, so any lookup by this name must include that space.
        /// </summary>
        public const string SourceIdentifyingVulnerability = "Source Identifying Vulnerability ";
        public const string Status = "Status";
        /// <summary>
        /// Comments and Comments2 ("*Comments") are two different columns, told apart only by the
        /// leading asterisk.
        /// </summary>
        public const string Comments = "Comments";
        public const string RawSeverity = "Raw Severity";
        public const string DevicesAffected = "Devices Affected";
        public const string Mitigations = "Mitigations (in-house and in conjunction with the Navy CSSP)";
        public const string PredisposingConditions = "Predisposing Conditions";
        public const string Severity = "Severity";
        public const string RelevanceOfThreat = "Relevance of Threat";
        public const string ThreatDescription = "Threat Description";
        public const string Likelihood = "Likelihood";
        public const string Impact = "Impact";
        public const string ImpactDescription = "Impact Description";
        public const string ResidualRiskLevel = "Residual Risk Level";
        public const string Recommendations = "Recommendations";
        public const string ResultingResidualRisk = "Resulting Residual Risk after Proposed Mitigations";
        public const string ID = "ID";
        public const string Comments2 = "*Comments";
        /// <summary>
        /// secid is lowercase, unlike the other names in this class.
        /// </summary>
        public const string SecID = "secid";
        public const string LastMilestoneDate = "Last Milestone Date";
    }
    #endregion
}
