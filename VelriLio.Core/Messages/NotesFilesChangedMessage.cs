/*
 * Parameterless record that carries no data, so any two instances compare equal.
 */
namespace VelriLio.Core.Messages;

public record NotesFilesChangedMessage;
