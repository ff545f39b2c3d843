namespace VelriLio.Core.Messages;

/// <summary>
/// Sent when the revision data changes; carries the kind of change and, where
/// relevant, the affected file path, quarter and year.
/// </summary>
public record STIGRevisionsChangedMessage(STIGRevisionsChangeType ChangeType, string? FilePath = null, string? Quarter = null, string? Year = null);
