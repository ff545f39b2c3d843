/*
 * Immutable record tying one answer entry to its source file and vulnerability ID.
 */
namespace VelriLio.Core.Models;

public sealed record AnswerFileAnswerView (
    string FilePath, 
    string VulnId,
    AnswerEntry Answer, 
    string FileDisplayName
);
