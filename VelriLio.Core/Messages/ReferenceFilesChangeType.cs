/*
 * Kinds of change to the set of loaded reference files.
 */
namespace VelriLio.Core.Messages;

public enum ReferenceFilesChangeType
{
    Added,
    Removed,
    Cleared
}
