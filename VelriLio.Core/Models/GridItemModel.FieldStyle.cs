/*
 * Holds one grid row's finding data as observable properties for data binding, using
 * CommunityToolkit's source generators to create the public properties and their partial change
 * hooks. Edits to Status, FindingDetails and FindingComments are passed outward through callback
 * delegates keyed by VulnID, but only once IsInitializing is false. Chevron strings and inverted
 * flags are computed properties, so the hooks at the end raise their change notifications by hand.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace VelriLio.Core.Models
{
    public partial class GridItemModel : ObservableObject, ISelectableItem
    {
        /// <summary>
        /// Starts true so that filling the row does not fire the change callbacks; the owner must
        /// set it to false after loading, or edits are never passed on.
        /// </summary>
        public bool IsInitializing { get; set; } = true;

        /// <summary>
        /// Each field below becomes a generated PascalCase property (hostIP becomes HostIP) that
        /// raises PropertyChanged and calls its partial On...Changed hook.
        /// </summary>
        [ObservableProperty]
        private bool isSelected;

        [ObservableProperty]
        private string hostname;

        [ObservableProperty]
        private string hostIP;

        [ObservableProperty]
        private string assetType;

        [ObservableProperty]
        private string vulnID;

        [ObservableProperty]
        private string severity;

        [ObservableProperty]
        private string ruleID;

        [ObservableProperty]
        private string sTIGID;

        [ObservableProperty]
        private string source;

        [ObservableProperty]
        private string title;

        [ObservableProperty]
        private string discussion;

        [ObservableProperty]
        private string check;

        [ObservableProperty]
        private string fix;

        [ObservableProperty]
        private string status;

        [ObservableProperty]
        private string findingDetails;

        [ObservableProperty]
        private string findingComments;

        [ObservableProperty]
        private string cCI;

        [ObservableProperty]
        private string controlFamily;

        [ObservableProperty]
        private string control;

        [ObservableProperty]
        private string aP;

        [ObservableProperty]
        private string rev4AP;

        [ObservableProperty]
        private string revision;

        [ObservableProperty]
        private string ineMassPOAM;

        [ObservableProperty]
        private int notesCount;

        [ObservableProperty]
        private string notesText;

        [ObservableProperty]
        private bool isTreeExpanded;

        /// <summary>
        /// Computed, not generated, so it updates in the view only because OnIsTreeExpandedChanged
        /// raises its notification.
        /// </summary>
        public string TreeChevron => IsTreeExpanded ? "▼" : "▶";

        [ObservableProperty]
        private bool isDetailsExpanded;

        public string DetailsChevron => IsDetailsExpanded ? "▼" : "▶";

        [ObservableProperty]
        private bool isStatusExpanded = true;

        public string StatusChevron => IsStatusExpanded ? "▼" : "▶";

        [ObservableProperty]
        private bool isNotesExpanded = true;

        public string NotesChevron => IsNotesExpanded ? "▼" : "▶";

        [ObservableProperty]
        private int answersCount;

        [ObservableProperty]
        private bool isAnswersExpanded = true;

        public string AnswersChevron => IsAnswersExpanded ? "▼" : "▶";

        [ObservableProperty]
        private bool isAnswersActive;

        public bool IsAnswersInactive => !IsAnswersActive;

        [ObservableProperty]
        private bool isNotesActive;

        public bool IsNotesInactive => !IsNotesActive;

        /// <summary>
        /// Each callback gets the row's VulnID first and the new value second; an unset callback
        /// means the change goes nowhere.
        /// </summary>
        public System.Action<string, string>? StatusChangeRequested { get; set; }
        public System.Action<string, string>? FindingDetailsChangeRequested { get; set; }
        public System.Action<string, string>? FindingCommentsChangeRequested { get; set; }

        partial void OnStatusChanged(string oldValue, string newValue)
        {
            if (IsInitializing)
                return;
            // Both values must be non-empty, so a first assignment from "" or null to "Open" does
            // not fire, and neither does clearing a status.
            if (string.IsNullOrEmpty(oldValue) || string.IsNullOrEmpty(newValue))
                return;
            StatusChangeRequested?.Invoke(VulnID, newValue);
        }

        partial void OnFindingDetailsChanged(string value)
        {
            // Unlike Status, empty or null values are still passed on here, so clearing details is
            // reported.
            if (!IsInitializing)
                FindingDetailsChangeRequested?.Invoke(VulnID, value);
        }

        partial void OnFindingCommentsChanged(string value)
        {
            if (!IsInitializing)
                FindingCommentsChangeRequested?.Invoke(VulnID, value);
        }

        /// <summary>
        /// Each hook re-raises the dependent chevron so its arrow flips between ▼ and ▶ when the
        /// flag changes.
        /// </summary>
        partial void OnIsTreeExpandedChanged(bool value) => OnPropertyChanged(nameof(TreeChevron));
        partial void OnIsDetailsExpandedChanged(bool value) => OnPropertyChanged(nameof(DetailsChevron));
        partial void OnIsStatusExpandedChanged(bool value) => OnPropertyChanged(nameof(StatusChevron));
        partial void OnIsNotesExpandedChanged(bool value) => OnPropertyChanged(nameof(NotesChevron));
        partial void OnIsAnswersExpandedChanged(bool value) => OnPropertyChanged(nameof(AnswersChevron));

        /// <summary>
        /// Keeps the inverted flags in step with the flags they negate.
        /// </summary>
        partial void OnIsAnswersActiveChanged(bool value) => OnPropertyChanged(nameof(IsAnswersInactive));
        partial void OnIsNotesActiveChanged(bool value) => OnPropertyChanged(nameof(IsNotesInactive));
    }
}
