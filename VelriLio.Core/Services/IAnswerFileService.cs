using VelriLio.Core.Models;
using System.Xml.Linq;

namespace VelriLio.Core.Services;

/// <summary>
/// Loads, mutates, and writes Evaluate-STIG answer files — the XML files
/// Evaluate-STIG consumes to pre-answer manual checks.
/// </summary>
public interface IAnswerFileService
{
    /// <summary>Backed-by-disk answer files currently in memory, in insertion order.</summary>
    IReadOnlyList<LoadedAnswerFile> LoadedFiles { get; }

    /// <summary>Recover any answer-file paths persisted by a previous session
    /// and re-open them.</summary>
    Task InitializeAsync();

    /// <summary>Parse the file at <paramref name="filePath"/> and add it
    /// to <see cref="LoadedFiles"/>. Returns the loaded model on success; null + an
    /// <see cref="LastOpenError"/> on failure.</summary>
    Task<LoadedAnswerFile?> OpenAsync(string filePath);

    /// <summary>
    /// Add an already-parsed answer-file model to the in-memory set without
    /// re-parsing.
    /// </summary>
    LoadedAnswerFile? RegisterLoaded(string filePath, XDocument document);

    /// <summary>Drop a file from <see cref="LoadedFiles"/> (doesn't touch disk).</summary>
    void Close(string filePath);

    /// <summary>
    /// Find answers across every loaded file that match the given
    /// <paramref name="vulnId"/> and <paramref name="ruleId"/>.
    /// </summary>
    IReadOnlyList<AnswerFileAnswerView> GetAnswers(string vulnId, string ruleId);

    /// <summary>Add a new answer or replace an existing one.</summary>
    Task<bool> AddOrUpdateAnswerAsync(
        string filePath, string vulnElementId, string ruleId, AnswerEntry entry,
        string? originalKeyName = null, string? originalIndex = null);

    /// <summary>Remove the answer for the given (vulnId, ruleId, keyName, index).</summary>
    Task<bool> DeleteAnswerAsync(string filePath, string vulnId, string ruleId, string keyName, string index);

    /// <summary>Persist mutations to disk.</summary>
    Task SaveAsync(string filePath);

    /// <summary>Most recent open error message, or null if none.</summary>
    string? LastOpenError { get; }
}
