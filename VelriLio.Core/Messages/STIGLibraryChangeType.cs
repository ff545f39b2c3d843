/*
 * Kinds of change made to the STIG library's set of entries.
 */
namespace VelriLio.Core.Messages;

public enum STIGLibraryChangeType
{
    Added,
    Removed,
    Cleared
}
