/*
 * Record carrying a STIG id string; instances compare by that value.
 */
namespace VelriLio.Core.Messages;

public record NotesChangedMessage(string StigId);
