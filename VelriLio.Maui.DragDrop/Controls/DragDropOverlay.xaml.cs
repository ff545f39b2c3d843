/*
 * Drives a drag-and-drop overlay with two layers: a drop prompt shown while a file drag is over
 * the host, and an optional initial prompt shown otherwise. The host page forwards its drag events
 * to HandleDragOver, HandleDragLeave and HandleDropAsync. The drop path asks the helper for paths
 * filtered by the current extension set, then raises FilesDropped with the accepted ones.
 * _allowedExtensionSet is the shared state: it is rebuilt whenever AllowedExtensions changes, and
 * both the drop filter and the generated label text read it.
 */
using System.Diagnostics.CodeAnalysis;

using Microsoft.Maui.Graphics;

namespace VelriLio.Maui.DragDrop.Controls;

/// <summary>
/// A reusable full-screen drag-and-drop overlay. Subscribe to <see cref="FilesDropped"/> to
/// receive valid dropped file paths without reimplementing the show/hide lifecycle or
/// <c>DataPackage</c> extraction logic in each host page.
/// </summary>
public partial class DragDropOverlay : ContentView
{
    /// <summary>
    /// A change re-parses the comma-separated list into _allowedExtensionSet and regenerates the
    /// label text.
    /// </summary>
    public static readonly BindableProperty AllowedExtensionsProperty =
        BindableProperty.Create(
            nameof(AllowedExtensions),
            typeof(string),
            typeof(DragDropOverlay),
            defaultValue: string.Empty,
            propertyChanged: (b, _, n) => ((DragDropOverlay)b).OnAllowedExtensionsChanged((string?)n));

    public static readonly BindableProperty ShowInitialOverlayProperty =
        BindableProperty.Create(
            nameof(ShowInitialOverlay),
            typeof(bool),
            typeof(DragDropOverlay),
            defaultValue: false,
            propertyChanged: (b, _, n) => ((DragDropOverlay)b).OnShowInitialOverlayChanged((bool)n));

    public static readonly BindableProperty DropPromptTextProperty =
        BindableProperty.Create(nameof(DropPromptText), typeof(string), typeof(DragDropOverlay), defaultValue: "Drop files here to load");

    public static readonly BindableProperty InitialPromptTextProperty =
        BindableProperty.Create(nameof(InitialPromptText), typeof(string), typeof(DragDropOverlay), defaultValue: "Drag and Drop files here");

    /// <summary>
    /// When non-blank, this text replaces the generated extension list in ResolvedExtensionsText,
    /// so it is re-resolved on every change.
    /// </summary>
    public static readonly BindableProperty ExtensionsDisplayTextProperty =
        BindableProperty.Create(
            nameof(ExtensionsDisplayText),
            typeof(string),
            typeof(DragDropOverlay),
            defaultValue: null,
            propertyChanged: (b, _, n) => ((DragDropOverlay)b).RefreshExtensionLabels());

    public static readonly BindableProperty ResolvedExtensionsTextProperty =
        BindableProperty.Create(nameof(ResolvedExtensionsText), typeof(string), typeof(DragDropOverlay), defaultValue: string.Empty);

    /// <summary>
    /// Defaults to null, and the change callback ignores null, so setting the color back to null
    /// keeps whatever stroke was last applied.
    /// </summary>
    public static readonly BindableProperty BorderColorProperty =
        BindableProperty.Create(
            nameof(BorderColor),
            typeof(Color),
            typeof(DragDropOverlay),
            defaultValue: null,
            propertyChanged: (b, _, n) => ((DragDropOverlay)b).OnBorderColorChanged((Color)n));

    public string AllowedExtensions
    {
        get => (string)GetValue(AllowedExtensionsProperty);
        set => SetValue(AllowedExtensionsProperty, value);
    }

    public bool ShowInitialOverlay
    {
        get => (bool)GetValue(ShowInitialOverlayProperty);
        set => SetValue(ShowInitialOverlayProperty, value);
    }

    public string DropPromptText
    {
        get => (string)GetValue(DropPromptTextProperty);
        set => SetValue(DropPromptTextProperty, value);
    }

    public string InitialPromptText
    {
        get => (string)GetValue(InitialPromptTextProperty);
        set => SetValue(InitialPromptTextProperty, value);
    }

    public string ExtensionsDisplayText
    {
        get => (string)GetValue(ExtensionsDisplayTextProperty);
        set => SetValue(ExtensionsDisplayTextProperty, value);
    }

    /// <summary>
    /// Optional stroke color applied to both overlay borders. Leave <c>null</c> to keep the
    /// borders' default stroke.
    /// </summary>
    public Color BorderColor
    {
        get => (Color)GetValue(BorderColorProperty);
        set => SetValue(BorderColorProperty, value);
    }

    /// <summary>
    /// Read-only formatted extension list. Bound from XAML to the label shown beneath both
    /// <see cref="DropPromptText"/> and <see cref="InitialPromptText"/>.
    /// </summary>
    public string ResolvedExtensionsText
    {
        get => (string)GetValue(ResolvedExtensionsTextProperty);
        private set => SetValue(ResolvedExtensionsTextProperty, value);
    }

    /// <summary>
    /// Optional custom <see cref="IDragDropHelper"/>. Resolved lazily: if none is set,
    /// falls back to <see cref="DragDropFileHelper"/>.
    /// </summary>
    public IDragDropHelper? DragDropHelper { get; set; }

    /// <summary>
    /// The first call stores the default helper in DragDropHelper, so later calls reuse that
    /// instance. A helper assigned before the first drag event is used instead.
    /// </summary>
    private IDragDropHelper ResolveHelper()
        => DragDropHelper ??= new DragDropFileHelper();

    public event EventHandler<FilesDroppedEventArgs>? FilesDropped;

    /// <summary>
    /// Starts empty and is replaced as a whole on each AllowedExtensions change rather than
    /// mutated, so a drop in progress keeps the set it was given.
    /// </summary>
    private IReadOnlySet<string> _allowedExtensionSet =
        new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    [SuppressMessage(
        "Reliability",
        "CA2007:Consider calling ConfigureAwait on the awaited task",
        Justification = ".NET MAUI UI components are bound to the main thread via a SynchronizationContext. Preserving context is intentional for facade methods.")]
    public DragDropOverlay()
    {
        InitializeComponent();
        // Bindable defaults do not raise propertyChanged, so the label text is resolved once here.
        // With no extensions it is the empty string.
        RefreshExtensionLabels();
    }

    [SuppressMessage(
        "Reliability",
        "CA2007:Consider calling ConfigureAwait on the awaited task",
        Justification = ".NET MAUI UI components are bound to the main thread via a SynchronizationContext. Preserving context is intentional for facade methods.")]
    public void HandleDragOver(DragEventArgs e)
    {
        // The drop prompt is shown only when the helper reports a file drag. For other drags the
        // initial prompt is left unchanged.
        var isValid = ResolveHelper().IsFileDrag(e);

        DropOverlay.IsVisible = isValid;
        if (isValid)
        {
            InitialOverlay.IsVisible = false;
        }
    }

    [SuppressMessage(
        "Reliability",
        "CA2007:Consider calling ConfigureAwait on the awaited task",
        Justification = ".NET MAUI UI components are bound to the main thread via a SynchronizationContext. Preserving context is intentional for facade methods.")]
    public void HandleDragLeave(DragEventArgs e)
    {
        // Returns to the idle state: the initial prompt shows only if the host asked for it.
        DropOverlay.IsVisible = false;
        InitialOverlay.IsVisible = ShowInitialOverlay;
    }

    [SuppressMessage(
        "Reliability",
        "CA2007:Consider calling ConfigureAwait on the awaited task",
        Justification = ".NET MAUI UI components are bound to the main thread via a SynchronizationContext. Preserving context is intentional for facade methods.")]
    public async Task HandleDropAsync(DropEventArgs e)
    {
        // The drop prompt is hidden before the await, so it does not linger while paths are
        // resolved.
        DropOverlay.IsVisible = false;

        try
        {
            var paths = await ResolveHelper().GetDroppedPathsAsync(e, _allowedExtensionSet);
            // An empty result, for example when every file had a disallowed extension, raises no
            // event.
            if (paths.Count > 0)
            {
                FilesDropped?.Invoke(this, new FilesDroppedEventArgs(paths));
            }
        }
        catch (Exception)
        {
            // Don't surface the error to the host; the overlay state is restored below.
        }
        finally
        {
            // Runs after success, an empty result or an exception, so the idle state is always
            // restored.
            InitialOverlay.IsVisible = ShowInitialOverlay;
        }
    }

    private void OnAllowedExtensionsChanged(string? raw)
    {
        _allowedExtensionSet = ParseExtensions(raw);
        RefreshExtensionLabels();
    }

    private void OnShowInitialOverlayChanged(bool show)
    {
        // While the drop prompt is showing, the new value is not applied at once; the next drag
        // leave or drop applies it.
        if (!DropOverlay.IsVisible)
        {
            InitialOverlay.IsVisible = show;
        }
    }

    private void OnBorderColorChanged(Color color)
    {
        if (color is null)
        {
            return;
        }

        // One brush is shared by both borders, so they always show the same color.
        var brush = new SolidColorBrush(color);
        DropBorder.Stroke = brush;
        InitialBorder.Stroke = brush;
    }

    private void RefreshExtensionLabels()
    {
        // Example: ExtensionsDisplayText " " counts as blank, so the set-based list is used
        // instead.
        ResolvedExtensionsText = !string.IsNullOrWhiteSpace(ExtensionsDisplayText)
            ? ExtensionsDisplayText
            : BuildExtensionsDisplay(_allowedExtensionSet);
    }

    /// <summary>
    /// Entries are trimmed, empty entries are dropped, and case is ignored. For example ".png,
    /// .JPG,,.jpg" yields two entries: the first spelling, ".JPG", is kept and ".jpg" is treated as
    /// a duplicate. No dot is added, so "png" and ".png" are different entries.
    /// </summary>
    private static IReadOnlySet<string> ParseExtensions(string? raw)
        => string.IsNullOrWhiteSpace(raw)
            ? new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            : new HashSet<string>(
                raw!.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries),
                StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Two entries come out as ".png  •  .jpg", in the set's enumeration order. An empty set gives
    /// the empty string.
    /// </summary>
    private static string BuildExtensionsDisplay(IReadOnlySet<string> extensions)
        => string.Join("  •  ", extensions);
}
