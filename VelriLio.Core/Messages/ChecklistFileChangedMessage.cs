/*
 * Immutable record carrying a checklist file's old path, plus an optional new path, completion
 * percentage, open category counts and host and target details.
 */
namespace VelriLio.Core.Messages;

/// <summary>
/// Only OldFilePath must be supplied; every other member defaults to null when omitted.
/// </summary>
public record ChecklistFileChangedMessage(
	string OldFilePath,
	string? NewFilePath = null,
	decimal? PercentComplete = null,
	int? SeverityOverrideCount = null,
	int? OpenCatI = null,
	int? OpenCatII = null,
	int? OpenCatIII = null,
	string? Hostname = null,
	string? HostIP = null,
	string? HostMAC = null,
	string? HostFQDN = null,
	string? TargetComment = null,
	string? TechnologyArea = null,
	string? AssetType = null,
	string? IsWebOrDatabase = null,
	string? WebSiteOrDBInstance = null,
	string? Classification = null);
