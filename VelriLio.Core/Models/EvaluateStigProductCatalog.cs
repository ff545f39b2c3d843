/*
 * Fixed product catalog in which each entry pairs a short name with a full name and a status
 * string. StigProduct formats its display text from those three values. The catalog builds its
 * list once at type initialization and keeps entries in the order written, with no sorting,
 * filtering or duplicate checks. Sunset entries stay in the list; they differ only in the label
 * DisplayText gives them. Consumers that need to hide or sort retired products must do it
 * themselves.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace VelriLio.Core.Models;

/// <summary>
/// Positional record, so two products are equal when all three strings match. DisplayText has no
/// backing field, so it takes no part in equality and is recomputed on each read.
/// </summary>
public sealed record StigProduct(
    string ShortName,
    string Name,
    string DisaStatus)
{
    /// <summary>
    /// The status test ignores case, so "sunset" or "SUNSET" are also tagged, and a null status is
    /// simply not sunset. For example, ("RHEL7", "Red Hat Enterprise Linux 7", "Sunset") gives "Red
    /// Hat Enterprise Linux 7 (RHEL7) [Sunset]", and the same entry marked "Active" gives "Red Hat
    /// Enterprise Linux 7 (RHEL7)".
    /// </summary>
    public string DisplayText =>
        string.Equals(DisaStatus, "Sunset", StringComparison.OrdinalIgnoreCase)
            ? $"{Name} ({ShortName}) [Sunset]"
            : $"{Name} ({ShortName})";
}

/// <summary>
/// Static holder with no behavior beyond the list itself; lookups by short name or status are left
/// to callers.
/// </summary>
public static class EvaluateStigProductCatalog
{
    /// <summary>
    /// The readonly field fixes the reference and the IReadOnlyList type offers no mutators.
    /// Because the entries are immutable records, callers can share them freely. Adding a product
    /// means appending a new line here with its short name, full name and status.
    /// </summary>
    public static readonly IReadOnlyList<StigProduct> All =
    [
        new("ADDomain", "Active Directory Domain", "Active"),
        new("ADForest", "Active Directory Forest", "Active"),
        new("AdobeAcrobatProDCContinuous", "Adobe Acrobat Professional DC Continuous Track", "Active"),
        new("AdobeReaderDCContinuous", "Adobe Acrobat Reader DC Continuous Track", "Active"),
        new("AL2023", "Amazon Linux 2023", "Active"),
        new("Apache24SvrUnix", "Apache Server 2.4 UNIX Server", "Active"),
        new("Apache24SiteUnix", "Apache Server 2.4 UNIX Site", "Active"),
        new("Apache24SvrWin", "Apache Server 2.4 Windows Server", "Active"),
        new("Apache24SiteWin", "Apache Server 2.4 Windows Site", "Active"),
        new("ApacheTomcatAS", "Apache Tomcat Application Server 9", "Active"),
        new("ArcGIS", "ArcGIS for Server 10.3", "Sunset"),
        new("Ubuntu18", "Canonical Ubuntu 18.04 LTS", "Sunset"),
        new("Ubuntu20", "Canonical Ubuntu 20.04 LTS", "Sunset"),
        new("Ubuntu22", "Canonical Ubuntu 22.04 LTS", "Active"),
        new("Ubuntu24", "Canonical Ubuntu 24.04 LTS", "Active"),
        new("CiscoIOSRtrNDM", "Cisco IOS Router NDM", "Active"),
        new("CiscoIOSRtrRTR", "Cisco IOS Router RTR", "Active"),
        new("CiscoIOSSwtchL2S", "Cisco IOS Switch L2S", "Active"),
        new("CiscoIOSSwtchNDM", "Cisco IOS Switch NDM", "Active"),
        new("CiscoIOSSwtchRTR", "Cisco IOS Switch RTR", "Active"),
        new("CiscoXERtrNDM", "Cisco IOS XE Router NDM", "Active"),
        new("CiscoXERtrRTR", "Cisco IOS XE Router RTR", "Active"),
        new("CiscoXESwtchL2S", "Cisco IOS XE Switch L2S", "Active"),
        new("CiscoXESwtchNDM", "Cisco IOS XE Switch NDM", "Active"),
        new("CiscoXESwtchRTR", "Cisco IOS XE Switch RTR", "Active"),
        new("CitrixWorkspace", "Citrix Virtual Apps and Desktop 7.x Workspace App", "Sunset"),
        new("Chrome", "Google Chrome Current Windows", "Active"),
        new("JBoss", "JBoss Enterprise Application Platform 6.3", "Active"),
        new("MSAccess2016", "Microsoft Access 2016", "Active"),
        new("MSDefender", "Microsoft Defender Antivirus", "Active"),
        new("DotNET4", "Microsoft DotNet Framework 4.0", "Active"),
        new("MSEdge", "Microsoft Edge", "Active"),
        new("MSExcel2016", "Microsoft Excel 2016", "Active"),
        new("MSExchange2016EdgeTP", "Microsoft Exchange 2016 Edge Transport Server", "Active"),
        new("MSExchange2016MB", "Microsoft Exchange 2016 Mailbox Server", "Active"),
        new("MSExchange2019Edge", "Microsoft Exchange 2019 Edge Server", "Active"),
        new("MSExchange2019MB", "Microsoft Exchange 2019 Mailbox Server", "Active"),
        new("IIS10Server", "Microsoft IIS 10.0 Server", "Active"),
        new("IIS10Site", "Microsoft IIS 10.0 Site", "Active"),
        new("IE11", "Microsoft Internet Explorer 11", "Active"),
        new("MSOffice365", "Microsoft Office 365 ProPlus", "Active"),
        new("MSOfficeSystem2016", "Microsoft Office System 2016", "Active"),
        new("MSOneDrive", "Microsoft OneDrive", "Sunset"),
        new("MSOneNote2016", "Microsoft OneNote 2016", "Active"),
        new("MSOutlook2016", "Microsoft Outlook 2016", "Active"),
        new("MSPowerPoint2016", "Microsoft PowerPoint 2016", "Active"),
        new("MSProject2016", "Microsoft Project 2016", "Active"),
        new("MSPublisher2016", "Microsoft Publisher 2016", "Active"),
        new("MSSkype2016", "Microsoft Skype for Business 2016", "Active"),
        new("SQL2022DB", "Microsoft SQL Server 2022 Database", "Active"),
        new("SQL2022Instance", "Microsoft SQL Server 2022 Instance", "Active"),
        new("MSVisio2016", "Microsoft Visio 2016", "Active"),
        new("Win10", "Microsoft Windows 10", "Active"),
        new("Win11", "Microsoft Windows 11", "Active"),
        new("WinFirewall", "Microsoft Windows Defender Firewall with Advanced Security", "Active"),
        new("WinServer2016", "Microsoft Windows Server 2016", "Sunset"),
        new("WinServer2019", "Microsoft Windows Server 2019", "Active"),
        new("WinServer2022", "Microsoft Windows Server 2022", "Active"),
        new("WinServerDNS", "Microsoft Windows Server Domain Name System (DNS)", "Active"),
        new("MSWord2016", "Microsoft Word 2016", "Active"),
        new("MongoDB3", "MongoDB Enterprise Advanced 3.x", "Sunset"),
        new("Firefox", "Mozilla Firefox", "Active"),
        new("SQL2014DB", "MS SQL Server 2014 Database", "Sunset"),
        new("SQL2014Instance", "MS SQL Server 2014 Instance", "Sunset"),
        new("SQL2016DB", "MS SQL Server 2016 Database", "Active"),
        new("SQL2016Instance", "MS SQL Server 2016 Instance", "Active"),
        new("Oracle7", "Oracle Linux 7", "Sunset"),
        new("Oracle8", "Oracle Linux 8", "Active"),
        new("Oracle9", "Oracle Linux 9", "Active"),
        new("PgSQL9x", "PostgreSQL 9.x", "Sunset"),
        new("RGSRKE2", "Rancher Government Solutions RKE2", "Active"),
        new("RHEL7", "Red Hat Enterprise Linux 7", "Sunset"),
        new("RHEL8", "Red Hat Enterprise Linux 8", "Active"),
        new("RHEL9", "Red Hat Enterprise Linux 9", "Active"),
        new("TrellixENS10xLocal", "Trellix ENS 10.x Local Client", "Active"),
        new("HorizonAgent", "VMware Horizon 7.13 Agent", "Sunset"),
        new("HorizonClient", "VMware Horizon 7.13 Client", "Sunset"),
        new("HorizonConnectionServer", "VMware Horizon 7.13 Connection Server", "Sunset")
    ];
}
