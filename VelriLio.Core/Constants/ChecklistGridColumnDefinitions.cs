/*
 * Holds the checklist grid's column keys, column widths and header captions as compile-time
 * constants. The outer class holds the column names, ColumnWidths holds the widths and HeaderText
 * holds the captions shown in the grid and its details panel. A column is linked across the three
 * groups only by sharing a member name such as FileName, so renaming or adding a member in one
 * group does not carry over to the others.
 */
namespace VelriLio.Core.Constants;

public static class ChecklistGridColumnDefinitions
{
    // Column Names (match DataTable column names)
    public const string FileName = "FileName";
    public const string FileId = "FileId";
    public const string Status = "Status";
    public const string Category = "Category";
    public const string Owner = "Owner";
    public const string VersionRelease = "VersionRelease";
    public const string STIGReleaseDate = "STIGReleaseDate";
    public const string FileModifiedDate = "FileModifiedDate";
    public const string DetailHostname = "DetailHostname";
    public const string DetailHostIP = "DetailHostIP";
    public const string DetailHostMAC = "DetailHostMAC";
    public const string DetailSTIGTitle = "DetailSTIGTitle";
    public const string FullPath = "FullPath";
    /// <summary>
    /// The member is spelled VulnId but the value is VulnID, the same string as
    /// DataTableConstants.ChecklistGridTable.VulnID, so both constants name one column.
    /// </summary>
    public const string VulnId = "VulnID";
    public const string Severity = "Severity";
    public const string StigTitle = "StigTitle";
    public const string RuleName = "RuleName";
    public const string RuleTitle = "RuleTitle";
    public const string Discussion = "Discussion";
    public const string VulnDiscuss = "Vuln_Discuss";
    public const string CheckContent = "CheckContent";
    /// <summary>
    /// Check_Content and CheckContent, like Fix_Text and FixText, are two different column names,
    /// so a lookup with one spelling will not find a column created with the other.
    /// </summary>
    public const string Check_Content = "Check_Content";
    public const string FixText = "FixText";
    public const string Fix_Text = "Fix_Text";
    /// <summary>
    /// The value contains a space and equals DataTableConstants.ChecklistGridTable.FindingDetails.
    /// </summary>
    public const string FindingDetails = "Finding Details";

    /// <summary>
    /// These three values are the same strings as the host columns in
    /// DataTableConstants.ChecklistGridTable and FilesTable, unlike the Detail-prefixed names
    /// above.
    /// </summary>
    public const string Hostname = "Hostname";
    public const string HostIP = "HostIP";
    public const string HostMAC = "HostMAC";

    /// <summary>
    /// Differs from FileName only in letter case; its value equals
    /// DataTableConstants.ChecklistGridTable.Filename.
    /// </summary>
    public const string Filename = "Filename";
    public const string STIGFilename = "STIGFilename";
    /// <summary>
    /// These underscore forms are different strings from the grid-table names RuleID, STIGID and
    /// VulnID.
    /// </summary>
    public const string Vuln_Num = "Vuln_Num";
    public const string Rule_ID = "Rule_ID";
    public const string STIG_ID = "STIG_ID";
    public const string Rule_Title = "Rule_Title";
    public const string CCI_REF = "CCI_REF";

    // Column Widths
    public static class ColumnWidths
    {
        public const double FileName = 300;
        public const double FileId = 150;
        public const double Status = 120;
        public const double Category = 150;
        public const double Owner = 180;
        public const double VersionRelease = 120;
        public const double STIGReleaseDate = 140;
        public const double FileModifiedDate = 140;
        public const double DetailHostname = 150;
        public const double DetailHostIP = 120;
        public const double DetailHostMAC = 150;
        public const double DetailSTIGTitle = 250;
        public const double FullPath = 300;
        /// <summary>
        /// Actions has a width here but no matching column-name constant in the outer class.
        /// </summary>
        public const double Actions = 120;
        public const double VulnId = 100;
        public const double RuleTitle = 400;
        public const double Severity = 100;
        public const double FindingDetails = 300;
    }

    // Header Texts
    public static class HeaderText
    {
        public const string FileName = "File Name";
        public const string FileId = "File ID";
        /// <summary>
        /// The Status column is captioned as a completion percentage rather than by its key name.
        /// </summary>
        public const string Status = "% Complete";
        /// <summary>
        /// The Category column is captioned Asset Type, the same text as the AssetType column name
        /// in DataTableConstants.
        /// </summary>
        public const string Category = "Asset Type";
        public const string Owner = "Owner";
        public const string VulnId = "Vuln ID";
        public const string Severity = "Severity";
        public const string StigTitle = "STIG Title";
        public const string RuleName = "Rule Name";
        public const string RuleTitle = "Rule Title";
        public const string Discussion = "Discussion";
        public const string CheckContent = "Check Content";
        public const string FixText = "Fix Text";
        public const string FindingDetails = "Finding Details";

        // Details Panel Headers
        public const string VersionRelease = "Version/Release";
        public const string STIGReleaseDate = "STIG Release Date";
        public const string FileModifiedDate = "File Modified Date";
        public const string DetailHostname = "Hostname";
        public const string DetailHostIP = "Host IP";
        public const string DetailHostMAC = "Host MAC";
        /// <summary>
        /// Same caption as StigTitle, so the grid and the details panel show identical header text.
        /// </summary>
        public const string DetailSTIGTitle = "STIG Title";
        public const string FullPath = "Full Path";
    }
}
