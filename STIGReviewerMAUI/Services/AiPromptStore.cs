/*
 * Keeps the AI prompt templates in one list: the three built-in prompts first, then the user's
 * prompts read from Preferences when the store is built. Save and Delete change that list and
 * rewrite only the user prompts as JSON under one key, so built-ins are never stored and can't be
 * changed or removed through the store.
 */
using System.Text.Json;
using VelriLio.Core.Models;

namespace STIGreviewerMAUI.Services;

/// <summary>
/// The AI prompt templates: three built-in prompts (one per finding status, read-only) followed by the
/// user's prompts, which are kept as JSON in Preferences.
/// </summary>
public class AiPromptStore
{
    private const string UserPromptsKey = "AiPrompts_User";

    /// <summary>
    /// The shared tail of each built-in template; the braced names are placeholders, kept literally
    /// in the text.
    /// </summary>
    private const string Row = "\n\nRule: {Title}\nVuln ID: {VulnID}  Rule ID: {RuleID}  STIG ID: {StigID}  Severity: {Severity}\n\nDiscussion:\n{Discussion}\n\nCheck:\n{CheckText}\n\nFix:\n{FixText}\n\nCurrent finding details:\n{FindingDetails}";

    private static readonly AiPrompt[] BuiltIns =
    {
        new() { Id = "builtin-not-a-finding", Name = "Not a Finding", IsBuiltIn = true,
            Template = "You are helping a security reviewer fill a DISA STIG checklist. The check below was reviewed and is Not a Finding. In two to four plain sentences, state what was checked and how the system meets the requirement. Do not invent values that are not given." + Row },
        new() { Id = "builtin-open-finding", Name = "Open Finding", IsBuiltIn = true,
            Template = "You are helping a security reviewer fill a DISA STIG checklist. The check below is Open. In two to four plain sentences, state what was checked, what does not meet the requirement, and what the fix requires. Do not invent values that are not given." + Row },
        new() { Id = "builtin-not-applicable", Name = "Not Applicable", IsBuiltIn = true,
            Template = "You are helping a security reviewer fill a DISA STIG checklist. The check below is Not Applicable. In one to three plain sentences, state why the requirement does not apply to this system, based on the check text. Do not invent values that are not given." + Row },
    };

    /// <summary>
    /// The list copies the array's references, so built-ins sit at indices 0 to 2, ahead of any
    /// user prompt.
    /// </summary>
    private readonly List<AiPrompt> _prompts = new(BuiltIns);

    public AiPromptStore()
    {
        var json = Preferences.Get(UserPromptsKey, string.Empty);
        // An absent key reads as the empty string and adds nothing; stored JSON of null also adds
        // nothing.
        if (!string.IsNullOrEmpty(json))
            _prompts.AddRange(JsonSerializer.Deserialize<List<AiPrompt>>(json) ?? new List<AiPrompt>());
    }

    public IReadOnlyList<AiPrompt> Prompts => _prompts;

    /// <summary>
    /// The first match wins, so a built-in hides any user prompt with the same id.
    /// </summary>
    public AiPrompt? FindById(string id) => _prompts.FirstOrDefault(p => p.Id == id);

    /// <summary>Adds the prompt, or keeps its new name and template if it is already in the store.</summary>
    public void Save(AiPrompt prompt)
    {
        if (prompt.IsBuiltIn) return;
        // An instance already held is not added again, but Persist still runs, so changes the
        // caller made to it are written out.
        if (!_prompts.Contains(prompt)) _prompts.Add(prompt);
        Persist();
    }

    public void Delete(AiPrompt prompt)
    {
        // Persist runs only when a prompt was actually removed.
        if (!prompt.IsBuiltIn && _prompts.Remove(prompt)) Persist();
    }

    private void Persist() => Preferences.Set(UserPromptsKey, JsonSerializer.Serialize(_prompts.Where(p => !p.IsBuiltIn).ToList()));
}
