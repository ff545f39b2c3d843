using System.Text.Json;
using Microsoft.Maui.Storage;

namespace STIGreviewerMAUI.Models;

public partial class FormSectionSettings : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
{
    /// <summary>
    /// Preferences key holding the whole settings object as one JSON string; changing it orphans
    /// previously saved choices.
    /// </summary>
    private const string PrefKey = "FormViewSectionSettings";
    /// <summary>
    /// Suppresses Save() while Load() copies values in, so restoring six properties does not write
    /// six times.
    /// </summary>
    private bool _loading;

    // Set to true only while the JSON deserializer is populating an instance.
    // ThreadStaticAttribute isolates each thread, preventing unrelated
    // concurrent deserializations from skipping their own Load() call
    // (which would leave checkboxes showing Default values).
    [ThreadStatic]
    private static bool _isDeserializing;

    // [ObservableProperty] generates the full property implementation and the
    // OnXxxChanged(bool value) partial hooks — no manual boilerplate needed.

    [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
    private bool showNotes = true;

    [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
    private bool showAnswerFile = true;

    [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
    private bool showDiscussion = true;

    [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
    private bool showCheck = true;

    [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
    private bool showFix = true;

    [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
    private bool showReferences = true;

    public FormSectionSettings()
    {
        // Skip Load() during JSON deserialization — prevents the parameterless
        // constructor from overwriting the saved preferences with defaults.
        if (_isDeserializing)
            return;

        Load();
    }

    /// <summary>
    /// Called from every property change hook; a serialization or storage failure is swallowed and
    /// the in-memory value stays.
    /// </summary>
    private void Save()
    {
        if (_loading) return;
        try
        {
            var json = JsonSerializer.Serialize(this);
            Preferences.Set(PrefKey, json);
        }
        catch { }
    }

    /// <summary>
    /// Reads the saved JSON into a temporary instance and copies each flag across; with nothing
    /// stored or a null result, the field defaults of true remain.
    /// </summary>
    private void Load()
    {
        try
        {
            var json = Preferences.Get(PrefKey, string.Empty);
            if (string.IsNullOrEmpty(json)) return;
            // The deserializer calls the parameterless constructor, which would otherwise call
            // Load() again and recurse without end.
            _isDeserializing = true;
            FormSectionSettings settings;
            try { settings = JsonSerializer.Deserialize<FormSectionSettings>(json); }
            finally { _isDeserializing = false; }
            if (settings is null) return;
            // Set after deserialization so only the copy-back phase is silenced; the finally below
            // always clears it, even when parsing throws.
            _loading = true;
            ShowNotes = settings.ShowNotes;
            ShowAnswerFile = settings.ShowAnswerFile;
            ShowDiscussion = settings.ShowDiscussion;
            ShowCheck = settings.ShowCheck;
            ShowFix = settings.ShowFix;
            ShowReferences = settings.ShowReferences;
        }
        catch { }
        finally { _loading = false; }
    }

    /// <summary>
    /// Each generated change hook persists the full set, so toggling any one section saves all six.
    /// </summary>
    partial void OnShowNotesChanged(bool value) => Save();
    partial void OnShowAnswerFileChanged(bool value) => Save();
    partial void OnShowDiscussionChanged(bool value) => Save();
    partial void OnShowCheckChanged(bool value) => Save();
    partial void OnShowFixChanged(bool value) => Save();
    partial void OnShowReferencesChanged(bool value) => Save();
}
