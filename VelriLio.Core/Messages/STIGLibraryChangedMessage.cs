/*
 * Pairs an STIGLibraryChangeType with an affected count that defaults to zero when omitted.
 */
namespace VelriLio.Core.Messages;

public record STIGLibraryChangedMessage(STIGLibraryChangeType ChangeType, int AffectedCount = 0);
