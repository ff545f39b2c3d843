/*
 * Lists the saved layout profiles of a bound grid and lets the user save, apply or delete them
 * through GridPersistenceManager. Setting AssociatedDataGrid copies the grid into _grid and
 * reloads the list, and every handler works on that field. Each action shows the busy indicator
 * while it awaits the persistence call. Save and delete then reload the list. The empty-state
 * label follows the list because every collection change re-runs RefreshEmptyState.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Telerik.Maui.Controls;

namespace VelriLio.Maui.DataGridKit.Controls
{
    /// <summary>
    /// A small select-and-apply control for saved <see cref="GridPersistenceManager"/> layouts.
    /// Bind <see cref="AssociatedDataGrid"/> to the grid you want to snapshot / apply.
    /// </summary>
    public partial class LayoutManagerChooser : ContentView
    {
        /// <summary>Bindable property for the grid this control snapshots and applies layouts to.</summary>
        public static readonly BindableProperty AssociatedDataGridProperty =
            BindableProperty.Create(nameof(AssociatedDataGrid), typeof(RadDataGrid), typeof(LayoutManagerChooser),
                propertyChanged: OnAssociatedDataGridChanged);

        /// <summary>Gets or sets the <see cref="RadDataGrid"/> associated with this chooser.</summary>
        public RadDataGrid? AssociatedDataGrid
        {
            get => (RadDataGrid?)GetValue(AssociatedDataGridProperty);
            set => SetValue(AssociatedDataGridProperty, value);
        }

        /// <summary>
        /// Set only by the AssociatedDataGrid change callback. While it is null, every action
        /// returns early and the list stays empty.
        /// </summary>
        private RadDataGrid? _grid;
        private readonly ObservableCollection<ProfileEntry> _entries = new();

        /// <summary>Initializes a new instance of the <see cref="LayoutManagerChooser"/> class.</summary>
        public LayoutManagerChooser()
        {
            InitializeComponent();
            PART_ProfileList.ItemsSource = _entries;
            // Clear and Add both raise CollectionChanged, so the empty label follows each change
            // to the list without extra calls.
            _entries.CollectionChanged += (_, _) => RefreshEmptyState();
        }

        /// <summary>Saves the typed name as a layout (Enter in the name box).</summary>
        public ICommand SaveCommand => new Command(() => OnSaveClicked(this, EventArgs.Empty));

        private static void OnAssociatedDataGridChanged(BindableObject bindable, object? oldValue, object? newValue)
        {
            if (bindable is not LayoutManagerChooser chooser)
            {
                return;
            }

            chooser._grid = newValue as RadDataGrid;
            // The load is not awaited, so the callback returns before the profiles arrive.
            _ = chooser.LoadProfilesAsync();
        }

        /// <summary>Refreshes the list of saved layout profiles from the persistence store.</summary>
        public async Task RefreshAsync()
        {
            await LoadProfilesAsync();
        }

        private async Task LoadProfilesAsync()
        {
            // Clearing before the null check means that switching to no grid also empties the
            // list.
            _entries.Clear();
            if (_grid is null)
            {
                return;
            }

            // ConfigureAwait(false) can resume off the UI thread, so the list is filled through
            // BeginInvokeOnMainThread.
            var profiles = await GridPersistenceManager.ListProfilesAsync(_grid).ConfigureAwait(false);
            Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
            {
                // Clears again inside the posted callback so that each load replaces the list and
                // never appends to entries another load already added.
                _entries.Clear();
                foreach (var name in profiles)
                {
                    _entries.Add(new ProfileEntry(name));
                }

                RefreshEmptyState();
            });
        }

        private void RefreshEmptyState()
        {
            PART_EmptyLabel.IsVisible = _entries.Count == 0;
        }

        private void SetBusy(bool busy)
        {
            PART_Busy.IsVisible = busy;
        }

        private async void OnSaveClicked(object? sender, EventArgs e)
        {
            // Trimming saves " A " as "A", and a name of only spaces is rejected by the check
            // below.
            var name = PART_ProfileNameEntry.Text?.Trim();
            if (string.IsNullOrWhiteSpace(name) || _grid is null)
            {
                return;
            }

            SetBusy(true);
            try
            {
                await GridPersistenceManager.SaveProfileAsync(_grid, name);
                // Reached only after a successful save, so a failed save keeps the typed name.
                PART_ProfileNameEntry.Text = string.Empty;
                await LoadProfilesAsync();
            }
            catch (Exception ex)
            {
                // The typed name stays in the entry so the save can be retried.
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                SetBusy(false);
            }
        }

        private async void OnLoadClicked(object? sender, EventArgs e)
        {
            // Each row's BindingContext is the ProfileEntry from _entries, which tells the handler
            // which profile was tapped.
            if (sender is not VisualElement visual || visual.BindingContext is not ProfileEntry entry || _grid is null)
            {
                return;
            }

            SetBusy(true);
            try
            {
                // Errors are not caught here as they are in save, but the finally block still
                // hides the busy indicator.
                await GridPersistenceManager.ApplyProfileAsync(_grid, entry.Name);
            }
            finally
            {
                SetBusy(false);
            }
        }

        private async void OnDeleteClicked(object? sender, EventArgs e)
        {
            if (sender is not VisualElement visual || visual.BindingContext is not ProfileEntry entry || _grid is null)
            {
                return;
            }

            SetBusy(true);
            try
            {
                await GridPersistenceManager.DeleteProfileAsync(_grid, entry.Name);
                // Reloads so the deleted name leaves the list.
                await LoadProfilesAsync();
            }
            finally
            {
                SetBusy(false);
            }
        }

        /// <summary>
        /// Holds one profile name as the binding context of one row in PART_ProfileList.
        /// </summary>
        private sealed class ProfileEntry(string name) : INotifyPropertyChanged
        {
            public string Name { get; } = name;

            public event PropertyChangedEventHandler? PropertyChanged;

            private void OnPropertyChanged([CallerMemberName] string? n = null) =>
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(n));
        }
    }
}
