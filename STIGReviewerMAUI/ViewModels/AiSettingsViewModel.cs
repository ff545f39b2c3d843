/*
 * Loads the saved LLM connection and the service's state at construction, copies the prompt store
 * into an observable list, and reads the status prompts and fill preferences from Preferences,
 * with built-in defaults. A generated change hook writes each of those preferences back as soon as
 * it changes. Prompt edits go through the store and then rebuild the list while keeping the status
 * pickers' choices. Connecting saves the settings first and reads the status back from the service
 * afterwards.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using STIGreviewerMAUI.Models;
using STIGreviewerMAUI.Services;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.ViewModels;

/// <summary>
/// The AI Settings page: the LLM connection (saved, then connected and tested), the prompt library, and the
/// editor's AI preferences (per-status prompts, auto-fill on status change, bulk-fill concurrency) under the
/// keys <see cref="EditChecklistViewModel"/> reads.
/// </summary>
public partial class AiSettingsViewModel : BaseViewModel
{
    private readonly LlmService _llmService;
    private readonly AiPromptStore _promptStore;

    [ObservableProperty] LlmProvider provider;
    [ObservableProperty] string endpoint = string.Empty;
    [ObservableProperty] string apiKey = string.Empty;
    [ObservableProperty] string modelId = string.Empty;
    [ObservableProperty] string statusText = string.Empty;
    [ObservableProperty] bool isReady;

    [ObservableProperty] AiPrompt? selectedPrompt;
    [ObservableProperty] string promptName = string.Empty;
    [ObservableProperty] string promptTemplate = string.Empty;

    [ObservableProperty] AiPrompt? notAFindingPrompt;
    [ObservableProperty] AiPrompt? openPrompt;
    [ObservableProperty] AiPrompt? notApplicablePrompt;
    [ObservableProperty] bool autoFillOnStatus;
    [ObservableProperty] double bulkConcurrency;

    /// <summary>
    /// Assigning the status prompts, auto-fill and concurrency here runs their change hooks, so the
    /// values just read, the clamped concurrency included, are written back to Preferences; when
    /// FindById gives null, that key is left as stored.
    /// </summary>
    public AiSettingsViewModel(LlmService llmService, AiPromptStore promptStore)
    {
        _llmService = llmService;
        _promptStore = promptStore;
        Title = "AI Settings";

        var s = _llmService.LoadSettings();
        (Provider, Endpoint, ApiKey, ModelId) = (s.Provider, s.Endpoint, s.ApiKey, s.ModelId);
        (IsReady, StatusText) = (_llmService.IsReady, _llmService.StatusText);

        Prompts = new ObservableCollection<AiPrompt>(_promptStore.Prompts);
        NotAFindingPrompt = _promptStore.FindById(Preferences.Get(EditChecklistViewModel.StatusNotAFindingPromptKey, "builtin-not-a-finding"));
        OpenPrompt = _promptStore.FindById(Preferences.Get(EditChecklistViewModel.StatusOpenPromptKey, "builtin-open-finding"));
        NotApplicablePrompt = _promptStore.FindById(Preferences.Get(EditChecklistViewModel.StatusNotApplicablePromptKey, "builtin-not-applicable"));
        AutoFillOnStatus = Preferences.Get(EditChecklistViewModel.AutoFillOnStatusKey, false);
        // A stored 12 shows as 8, and a stored 0 as 1.
        BulkConcurrency = Math.Clamp(Preferences.Get(EditChecklistViewModel.BulkConcurrencyKey, EditChecklistViewModel.BulkConcurrencyDefault), 1, 8);
    }

    public IReadOnlyList<LlmProvider> Providers { get; } = Enum.GetValues<LlmProvider>();

    public ObservableCollection<AiPrompt> Prompts { get; }

    /// <summary>The tokens a template may use, e.g. "{VulnID}".</summary>
    public string TokensText => string.Join("  ", AiPromptRenderer.TokenNames.Select(t => "{" + t + "}"));

    /// <summary>Saves the connection settings, then connects with them; the status line tells the outcome.</summary>
    [RelayCommand]
    private async Task ConnectAsync()
    {
        // The trimmed values are saved and used; the entry fields keep what was typed.
        var settings = new LlmConnectionSettings { Provider = Provider, Endpoint = Endpoint.Trim(), ApiKey = ApiKey.Trim(), ModelId = ModelId.Trim() };
        _llmService.SaveSettings(settings);
        IsBusy = true;
        StatusText = "Connecting...";
        // If ConnectAsync throws, IsBusy still clears, but the status refresh below is skipped and
        // the exception leaves the command.
        try { await _llmService.ConnectAsync(settings); }
        finally { IsBusy = false; }
        (IsReady, StatusText) = (_llmService.IsReady, _llmService.StatusText);
    }

    [RelayCommand]
    private void Disconnect()
    {
        _llmService.Disconnect();
        (IsReady, StatusText) = (_llmService.IsReady, _llmService.StatusText);
    }

    /// <summary>
    /// Loads the selection into the editor fields; null empties them.
    /// </summary>
    partial void OnSelectedPromptChanged(AiPrompt? value) =>
        (PromptName, PromptTemplate) = (value?.Name ?? string.Empty, value?.Template ?? string.Empty);

    /// <summary>
    /// Tuple targets are assigned left to right, so clearing SelectedPrompt empties the fields
    /// through its hook before the name is set to "New prompt".
    /// </summary>
    [RelayCommand]
    private void NewPrompt() => (SelectedPrompt, PromptName, PromptTemplate) = (null, "New prompt", string.Empty);

    /// <summary>Saves the name and template into the selected user prompt, or as a new prompt when a built-in or none is selected.</summary>
    [RelayCommand]
    private void SavePrompt()
    {
        if (string.IsNullOrWhiteSpace(PromptName) || string.IsNullOrWhiteSpace(PromptTemplate)) return;
        // A built-in prompt is never changed in place: editing one saves a new prompt with the
        // edited name and template.
        var prompt = SelectedPrompt is { IsBuiltIn: false } p ? p : new AiPrompt();
        (prompt.Name, prompt.Template) = (PromptName.Trim(), PromptTemplate);
        _promptStore.Save(prompt);
        // Selecting the saved prompt reruns the selection hook, so the name field then shows the
        // trimmed name.
        RefreshPrompts(prompt);
    }

    [RelayCommand]
    private void DeletePrompt()
    {
        // A built-in prompt or no selection deletes nothing.
        if (SelectedPrompt is not { IsBuiltIn: false } prompt) return;
        _promptStore.Delete(prompt);
        RefreshPrompts(null);
    }

    private void RefreshPrompts(AiPrompt? select)
    {
        // Read first so that Keep can test them against the rebuilt list.
        var (naf, open, na) = (NotAFindingPrompt, OpenPrompt, NotApplicablePrompt);
        Prompts.Clear();
        foreach (var p in _promptStore.Prompts) Prompts.Add(p);
        // Clearing the list can clear the pickers' selections; a deleted prompt falls back to the built-in.
        NotAFindingPrompt = Keep(naf, "builtin-not-a-finding");
        OpenPrompt = Keep(open, "builtin-open-finding");
        NotApplicablePrompt = Keep(na, "builtin-not-applicable");
        SelectedPrompt = select;
        // Example: if the Open picker held a user prompt that was just deleted, it is no longer in
        // Prompts, so OpenPrompt becomes the builtin-open-finding prompt and its hook saves that
        // id.
        AiPrompt? Keep(AiPrompt? p, string fallback) => p != null && Prompts.Contains(p) ? p : _promptStore.FindById(fallback);
    }

    partial void OnNotAFindingPromptChanged(AiPrompt? value) => SavePromptId(EditChecklistViewModel.StatusNotAFindingPromptKey, value);
    partial void OnOpenPromptChanged(AiPrompt? value) => SavePromptId(EditChecklistViewModel.StatusOpenPromptKey, value);
    partial void OnNotApplicablePromptChanged(AiPrompt? value) => SavePromptId(EditChecklistViewModel.StatusNotApplicablePromptKey, value);

    /// <summary>
    /// A null prompt saves nothing, so the key keeps its last id.
    /// </summary>
    private static void SavePromptId(string key, AiPrompt? prompt)
    {
        if (prompt != null) Preferences.Set(key, prompt.Id);
    }

    partial void OnAutoFillOnStatusChanged(bool value) => Preferences.Set(EditChecklistViewModel.AutoFillOnStatusKey, value);

    /// <summary>
    /// The slider's double is truncated, then clamped: 3.7 is stored as 3, and 9.2 as 8.
    /// </summary>
    partial void OnBulkConcurrencyChanged(double value) => Preferences.Set(EditChecklistViewModel.BulkConcurrencyKey, Math.Clamp((int)value, 1, 8));
}
