/*
 * Shows a checklist of vulnerability fields to include when copying, and stores the choices as one
 * JSON string in app preferences. The constructor reads the saved choices into CopyFields, adding
 * one item per field in a fixed order. It then binds the view to itself so the list drives the UI.
 * Select all and deselect all change only the in-memory items, and nothing is stored until Save.
 * Save writes the JSON, raises PreferencesSaved and closes the host popup, while Cancel only
 * closes it; SetParentPopup must be called first for either to close anything.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Sharpnado.MaterialFrame;
using STIGreviewerMAUI.Helpers;
using STIGreviewerMAUI.Services;
using VelriLio.Core.Models;
using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Views
{
    public partial class CopyFieldSelectorView : ContentView
    {
        /// <summary>
        /// One key holds the whole serialized CopyFieldPreferences object, shared by the load path,
        /// the save path and the static reader.
        /// </summary>
        private const string PreferencesKey = "VulnerabilityCopyFieldPreferences";

        /// <summary>
        /// May stay null; both close handlers check it before use.
        /// </summary>
        private RadPopup _parentPopup;

        public ObservableCollection<CopyFieldItem> CopyFields { get; set; }

        public event EventHandler<CopyFieldPreferences> PreferencesSaved;

        public CopyFieldSelectorView()
        {
            InitializeComponent();
            PopupSizing.TrackWindowSize(this, 350d, 32d);
            // The blur style is chosen from the theme current at construction and is not updated
            // here if the theme changes later.
            PopupFrame.MaterialBlurStyle = ThemeService.IsDark(ThemeService.CurrentTheme)
                ? MaterialFrame.BlurStyle.Dark
                : MaterialFrame.BlurStyle.Light;
            // The collection must exist before LoadPreferences fills it, and BindingContext is set
            // last so the bindings see the filled list.
            CopyFields = new ObservableCollection<CopyFieldItem>();
            LoadPreferences();
            BindingContext = this;
        }

        public void SetParentPopup(RadPopup popup)
        {
            _parentPopup = popup;
        }

        private void LoadPreferences()
        {
            var preferences = GetSavedPreferences();
            CopyFields.Clear();
            // The first argument is the key SavePreferences looks up with First. Each name added
            // here must match a name read there, or saving throws InvalidOperationException.
            AddField("VulnID", "VulnID", preferences.IncludeVulnID);
            AddField("RuleID", "Rule ID", preferences.IncludeRuleID);
            AddField("Control", "Control", preferences.IncludeControl);
            AddField("STIGID", "STIG ID", preferences.IncludeSTIGID);
            AddField("Severity", "Severity", preferences.IncludeSeverity);
            AddField("CCI", "CCI", preferences.IncludeCCI);
            AddField("Title", "Title", preferences.IncludeTitle);
            AddField("Discussion", "Discussion", preferences.IncludeDiscussion);
            AddField("Check", "Check", preferences.IncludeCheck);
            AddField("Fix", "Fix", preferences.IncludeFix);
            AddField("Revisions", "Revisions", preferences.IncludeRevisions);
            AddField("References", "References", preferences.IncludeReferences);
            AddField("FindingDetails", "Finding Details", preferences.IncludeFindingDetails);
            AddField("Comments", "Comments", preferences.IncludeComments);
        }

        private void AddField(string fieldName, string displayName, bool isIncluded)
        {
            CopyFields.Add(new CopyFieldItem
            {
                FieldName = fieldName,
                DisplayName = displayName,
                IsIncluded = isIncluded
            });
        }

        /// <summary>
        /// Public and static so other code can read the choices without creating the view. It
        /// returns a new CopyFieldPreferences when nothing is stored, when the JSON is the literal
        /// null, or when parsing throws, so callers always get a non-null object.
        /// </summary>
        public static CopyFieldPreferences GetSavedPreferences()
        {
            string json = Preferences.Get(PreferencesKey, string.Empty);
            if (string.IsNullOrEmpty(json))
            {
                return new CopyFieldPreferences();
            }

            try
            {
                return JsonSerializer.Deserialize<CopyFieldPreferences>(json) ?? new CopyFieldPreferences();
            }
            catch
            {
                return new CopyFieldPreferences();
            }
        }

        private void SavePreferences()
        {
            // Each call scans the fourteen items for the matching name.
            bool IsIncluded(string fieldName) => CopyFields.First(f => f.FieldName == fieldName).IsIncluded;

            var preferences = new CopyFieldPreferences
            {
                IncludeVulnID = IsIncluded("VulnID"),
                IncludeRuleID = IsIncluded("RuleID"),
                IncludeControl = IsIncluded("Control"),
                IncludeSTIGID = IsIncluded("STIGID"),
                IncludeSeverity = IsIncluded("Severity"),
                IncludeCCI = IsIncluded("CCI"),
                IncludeTitle = IsIncluded("Title"),
                IncludeDiscussion = IsIncluded("Discussion"),
                IncludeCheck = IsIncluded("Check"),
                IncludeFix = IsIncluded("Fix"),
                IncludeRevisions = IsIncluded("Revisions"),
                IncludeReferences = IsIncluded("References"),
                IncludeFindingDetails = IsIncluded("FindingDetails"),
                IncludeComments = IsIncluded("Comments")
            };

            string json = JsonSerializer.Serialize(preferences);
            Preferences.Set(PreferencesKey, json);
            // Subscribers receive the same object that was just stored, and only after the write.
            PreferencesSaved?.Invoke(this, preferences);
        }

        private void OnSelectAllClicked(object sender, EventArgs e)
        {
            foreach (var field in CopyFields)
            {
                field.IsIncluded = true;
            }
        }

        private void OnDeselectAllClicked(object sender, EventArgs e)
        {
            foreach (var field in CopyFields)
            {
                field.IsIncluded = false;
            }
        }

        private void OnSaveClicked(object sender, EventArgs e)
        {
            // If serializing or storing throws, the popup stays open, because the close runs only
            // after the save.
            SavePreferences();
            if (_parentPopup != null)
            {
                _parentPopup.IsOpen = false;
            }
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            if (_parentPopup != null)
            {
                _parentPopup.IsOpen = false;
            }
        }
    }
}
