using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using System.Collections.Specialized;
using System.ComponentModel;

namespace VelriLio.Maui.DataGridKit.Behaviors;

/// <summary>
/// The pin icon on the column header, next to the title. Tap it to freeze ↔ unfreeze THAT column;
/// a frozen column stays visible while scrolling HORIZONTALLY. It toggles <c>column.IsFrozen</c>
/// on the SAME column instance the grid owns.
/// The glyphs come from <see cref="IconFontFamily"/>, which the host must register as a font.
/// </summary>
public static class GridHeaderPins
{
    /// <summary>Glyph font for the pin. Switchable so you can swap it without rebuilding.</summary>
    public static string IconFontFamily { get; set; } = "TelerikFontExamples";

    /// <summary>
    /// Default for the per-grid <see cref="EnabledProperty"/> when it isn't set.
    /// A grid can opt out explicitly by setting Enabled to false.
    /// </summary>
    public static bool EnabledByDefault { get; set; } = true;

    /// <summary>
    /// Turns the pins on or off for ONE grid. Columns that already have their own header
    /// template keep it.
    /// </summary>
    public static readonly BindableProperty EnabledProperty =
        BindableProperty.CreateAttached("Enabled", typeof(bool), typeof(RadDataGrid), false, propertyChanged: OnEnabledChanged);

    /// <summary>
    /// Typed as owned by RadDataGrid, unlike the other behaviors which use their own class.
    /// </summary>
    public static bool GetEnabled(BindableObject bo) => (bool)bo.GetValue(EnabledProperty);
    public static void SetEnabled(BindableObject bo, bool value) => bo.SetValue(EnabledProperty, value);

    // Marks a column whose header template THIS behavior built, so only those are ever cleared.
    static readonly BindableProperty PinnedTemplateProperty =
        BindableProperty.CreateAttached("PinnedTemplate", typeof(bool), typeof(RadDataGrid), false);
    // Frozen = primary colour, unfrozen = the app's surface colour, both from the app's resources.
    const double UnfrozenOpacity = 0.75;
    const double FrozenOpacity = 1.0;
    const string UnfrozenColorKey = "RadOnAppSurfaceColor"; // unselected — app surface grey
    const string FrozenColorKey = "RadPrimaryColor";        // selected — primary

    /// <summary>
    /// Both glyphs live in IconFontFamily; any other font shows something else.
    /// </summary>
    const string PinnedGlyph = "\uE88F";
    const string UnpinnedGlyph = "\uE88E";

    /// <summary>Pin glyph, opacity and color for a state.</summary>
    static void ApplyPinState(Label pin, bool isFrozen)
    {
        pin.Text = isFrozen ? PinnedGlyph : UnpinnedGlyph;
        pin.Opacity = isFrozen ? FrozenOpacity : UnfrozenOpacity;
        // Dynamic resource so the colour follows theme changes without rebuilding the header.
        pin.SetDynamicResource(Label.TextColorProperty, isFrozen ? FrozenColorKey : UnfrozenColorKey);
    }

    /// <summary>
    /// True = pin this grid: the explicitly set <c>Enabled</c> value of the grid, otherwise
    /// <see cref="EnabledByDefault"/>.
    /// </summary>
    static bool IsPinned(RadDataGrid grid) =>
        grid.IsSet(EnabledProperty) ? GetEnabled(grid) : EnabledByDefault;

    public static void AutoAttach(RadDataGrid grid)
    {
        // A grid with an explicit Enabled value is already hooked by OnEnabledChanged, so it is
        // skipped.
        if (grid == null || grid.IsSet(EnabledProperty)) return;
        // Remove-then-add keeps exactly one handler however often this runs.
        grid.Loaded -= OnGridLoaded;       // avoid double-subscribing if AutoAttach runs twice
        grid.Loaded += OnGridLoaded;       // bound columns may appear AFTER construction
        grid.Columns.CollectionChanged -= OnColumnsChanged;
        grid.Columns.CollectionChanged += OnColumnsChanged;
        _ = ApplyWhenReadyAsync(grid);
    }

    static void OnEnabledChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        if (bindable is not RadDataGrid grid) return;
        grid.Loaded -= OnGridLoaded;
        grid.Loaded += OnGridLoaded;
        grid.Columns.CollectionChanged -= OnColumnsChanged;
        grid.Columns.CollectionChanged += OnColumnsChanged;
        // Runs for both true and false so that false clears pins already applied.
        _ = ApplyWhenReadyAsync(grid);  // columns may be lazily generated
    }

    static async void OnGridLoaded(object? sender, EventArgs e)
    {
        // Re-apply after load: bound columns may be generated after the earlier pass.
        if (sender is RadDataGrid g) await ApplyWhenReadyAsync(g);
    }

    static void OnColumnsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Reset and Remove carry no new items, so there is nothing to pin.
        if (e.NewItems == null) return;
        // Only re-run when an added column already belongs to a grid.
        foreach (var col in e.NewItems)
            if (col is DataGridColumn c && c.DataGrid != null) { Apply(c.DataGrid); return; }
    }

    static async Task ApplyWhenReadyAsync(RadDataGrid grid)
    {
        // Waits at most 40 times 25 ms, about 1 s, for columns to appear, then applies anyway.
        for (int i = 0; i < 40 && grid.Columns.Count == 0; i++)
            await Task.Delay(25);
        Apply(grid);
    }

    static void Apply(RadDataGrid grid)
    {
        bool pinned = IsPinned(grid);
        foreach (var col in grid.Columns)
        {
            // no pin on the selection column.
            if (VelriLio.Maui.DataGridKit.Selection.GridRowSelection.IsSelectionColumn(col)) continue;
            // Pins are applied or cleared on every pass, so toggling Enabled is reversible.
            if (!pinned)
            {
                ClearPin(col);   // grid opts OUT → original header
                continue;
            }
            // don't clobber a handwritten/bound header template (idempotent + respects custom ones)
            if (((BindableObject)col).GetValue(PinnedTemplateProperty) is not true
                && col.HeaderContentTemplate == null)
            {
                col.HeaderContentTemplate = BuildTemplate(col);
                ((BindableObject)col).SetValue(PinnedTemplateProperty, true);
            }
        }
    }

    /// <summary>Undo a pin we applied: drop OUR template (restores the default header) and forget it.</summary>
    static void ClearPin(DataGridColumn column)
    {
        // Only templates this behavior built are removed; custom header templates stay.
        if (((BindableObject)column).GetValue(PinnedTemplateProperty) is not true) return; // never touch a non-pinned column
        ((BindableObject)column).ClearValue(DataGridColumn.HeaderContentTemplateProperty);  // back to the original default
        ((BindableObject)column).SetValue(PinnedTemplateProperty, false);
    }

    static DataTemplate BuildTemplate(DataGridColumn column) => new DataTemplate(() =>
    {
        // The pin icon: tapping it toggles IsFrozen of this column; its glyph and colour
        // follow the column's state.
        var pin = new Label
        {
            FontFamily = IconFontFamily,
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
            Padding = new Thickness(0, 0, 5, 0),
        };
        // Each template instance reads the current state, so a recycled header starts correct.
        ApplyPinState(pin, column.IsFrozen);
        ToolTipProperties.SetText(pin, "Freeze / unfreeze this column");
        var tap = new TapGestureRecognizer();
        // The closure captures the grid's own column, so the toggle affects the real column.
        tap.Tapped += (_, _) => column.IsFrozen = !column.IsFrozen;  // toggle this column on its own model instance
        pin.GestureRecognizers.Add(tap);
        if (column is INotifyPropertyChanged inpc)
        {
            PropertyChangedEventHandler handler = (_, args) =>
            {
                if (args.PropertyName == nameof(DataGridColumn.IsFrozen))
                    ApplyPinState(pin, column.IsFrozen);
            };
            inpc.PropertyChanged += handler;
            // Drop the subscription when this header is unloaded, otherwise the
            // column keeps a reference to the pin.
            pin.Unloaded += (_, _) => inpc.PropertyChanged -= handler;
            // Re-subscribe and refresh when it is loaded again.
            pin.Loaded += (_, _) =>
            {
                // Removing first keeps a single subscription if Loaded fires twice without
                // Unloaded.
                inpc.PropertyChanged -= handler;   // idempotent vs a double Loaded
                inpc.PropertyChanged += handler;
                // IsFrozen may have changed while the header was unloaded.
                ApplyPinState(pin, column.IsFrozen);
            };
        }

        // The column name. Its colour comes from a dynamic resource, so it follows theme changes.
        var title = new Label
        {
            Text = !string.IsNullOrEmpty(column.HeaderText)
                ? column.HeaderText
                : (column as DataGridTypedColumn)?.PropertyName ?? string.Empty,
            FontSize = 14,
            VerticalOptions = LayoutOptions.Center,
            LineBreakMode = LineBreakMode.TailTruncation,
        };
        // Uses the unfrozen colour key so the title matches the unfrozen pin and the theme.
        title.SetDynamicResource(Label.TextColorProperty, UnfrozenColorKey);

        // Pin plus name.
        var header = new HorizontalStackLayout { VerticalOptions = LayoutOptions.Center };
        // pin before title.
        header.Children.Add(pin);
        header.Children.Add(title);
        return header;
    });
}
