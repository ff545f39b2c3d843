/*
 * Record carrying a single file path; two instances are equal when their paths match.
 */
namespace VelriLio.Core.Messages;

public record LoadNewChecklistMessage(string FilePath);
