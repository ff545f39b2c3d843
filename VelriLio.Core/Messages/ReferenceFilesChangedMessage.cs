/*
 * Pairs a ReferenceFilesChangeType with an affected count that defaults to zero when omitted.
 */
namespace VelriLio.Core.Messages;

public record ReferenceFilesChangedMessage(ReferenceFilesChangeType ChangeType, int AffectedCount = 0);
