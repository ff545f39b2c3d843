/*
 * Two states for the STIG revisions data: loaded or unloaded.
 */
namespace VelriLio.Core.Messages;

public enum STIGRevisionsChangeType
{
    Loaded,
    Unloaded
}
