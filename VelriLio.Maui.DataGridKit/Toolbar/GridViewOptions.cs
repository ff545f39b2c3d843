using System.ComponentModel;
using System.Runtime.CompilerServices;
using VelriLio.Maui.DataGridKit.Grouping;

namespace VelriLio.Maui.DataGridKit.Toolbar;

/// <summary>
/// The toolbar's View menu state: row height, details on click and group size, plus which of
/// these options the menu shows for the attached grid.
/// </summary>
public sealed class GridViewOptions : INotifyPropertyChanged
{
    private bool _autoFitRowHeight;
    private bool _detailsOnRowClick = true;
    private bool _largestGroupsFirst;
    private int _minimumGroupSize = 1;
    private bool _showRowHeightOption;
    private bool _showDetailsOnClickOption;
    private bool _showGroupSizeOption;

    public event PropertyChangedEventHandler? PropertyChanged;

    public bool AutoFitRowHeight { get => _autoFitRowHeight; set => Set(ref _autoFitRowHeight, value); }

    public bool DetailsOnRowClick { get => _detailsOnRowClick; set => Set(ref _detailsOnRowClick, value); }

    public bool LargestGroupsFirst { get => _largestGroupsFirst; set => Set(ref _largestGroupsFirst, value); }

    /// <summary>Smallest group kept on screen; 1 keeps every group.</summary>
    public int MinimumGroupSize
    {
        get => _minimumGroupSize;
        set
        {
            if (!Set(ref _minimumGroupSize, value)) return;
            OnPropertyChanged(nameof(DuplicatesOnly));
            OnPropertyChanged(nameof(MinimumGroupSizeValue));
        }
    }

    /// <summary>True while only groups of two or more are kept.</summary>
    public bool DuplicatesOnly
    {
        get => MinimumGroupSize >= GroupSizeRules.DuplicatesMinimum;
        set
        {
            if (value != DuplicatesOnly)
                MinimumGroupSize = value ? GroupSizeRules.DuplicatesMinimum : 1;
        }
    }

    /// <summary><see cref="MinimumGroupSize"/> as the double a numeric input binds to.</summary>
    public double MinimumGroupSizeValue
    {
        get => MinimumGroupSize;
        set => MinimumGroupSize = (int)Math.Round(value);
    }

    public bool ShowRowHeightOption
    {
        get => _showRowHeightOption;
        set { if (Set(ref _showRowHeightOption, value)) OnPropertyChanged(nameof(HasAnyOption)); }
    }

    public bool ShowDetailsOnClickOption
    {
        get => _showDetailsOnClickOption;
        set { if (Set(ref _showDetailsOnClickOption, value)) OnPropertyChanged(nameof(HasAnyOption)); }
    }

    public bool ShowGroupSizeOption
    {
        get => _showGroupSizeOption;
        set { if (Set(ref _showGroupSizeOption, value)) OnPropertyChanged(nameof(HasAnyOption)); }
    }

    public bool HasAnyOption => ShowRowHeightOption || ShowDetailsOnClickOption || ShowGroupSizeOption;

    /// <summary>Cell line cap: one line unless auto-fit is on.</summary>
    public static int ToMaxLines(bool autoFit, int maxLines) => autoFit ? maxLines : 1;

    /// <summary>Scope of the saved options: the layout group, else the grid's key.</summary>
    public static string? ResolveScopeKey(string? layoutGroupKey, string? key)
        => !string.IsNullOrWhiteSpace(layoutGroupKey) ? layoutGroupKey
            : !string.IsNullOrWhiteSpace(key) ? key
            : null;

    private bool Set<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(name);
        return true;
    }

    private void OnPropertyChanged(string? name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
