using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace VelriLio.Maui.DataGridKit.Controls;

/// <summary>
/// Reusable floating dialog hosted as an overlay above a page's main content.
///
/// <para>When open it renders a full-parent, semi-transparent scrim and places a header-draggable card inside it.
/// The header drag-moves the card; the right edge, bottom edge and corner grip drag-resize it; a double-click on
/// the header toggles between the sized dialog and the full overlay.</para>
///
/// <para>The card always opens centred. The chosen size is remembered per <see cref="SizeKey"/> and restored on
/// reopen; a size reached while maximised is never stored.</para>
/// </summary>
[ContentProperty(nameof(DialogContent))]
public partial class DialogOverlay : ContentView
{
    /// <summary>
    /// Size persistence backend. Defaults to <see cref="PreferencesDialogSizeStore"/>; an app can assign another
    /// store at startup.
    /// </summary>
    public static IDialogSizeStore SizeStore { get; set; } = new PreferencesDialogSizeStore();

    public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(
        nameof(IsOpen), typeof(bool), typeof(DialogOverlay), false, BindingMode.TwoWay,
        propertyChanged: (b, _, n) => ((DialogOverlay)b).OnIsOpenChanged((bool)n));

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title), typeof(string), typeof(DialogOverlay), string.Empty);

    /// <summary>
    /// Key under which this dialog's size is remembered. Bind to a stable per-dialog string so several dialogs
    /// keep independent sizes. A null or blank key disables persistence for this instance.
    /// </summary>
    public static readonly BindableProperty SizeKeyProperty = BindableProperty.Create(
        nameof(SizeKey), typeof(string), typeof(DialogOverlay), null);

    public static readonly BindableProperty DefaultWidthProperty = BindableProperty.Create(
        nameof(DefaultWidth), typeof(double), typeof(DialogOverlay), 900d);

    public static readonly BindableProperty DefaultHeightProperty = BindableProperty.Create(
        nameof(DefaultHeight), typeof(double), typeof(DialogOverlay), 600d);

    public static readonly BindableProperty MinDialogWidthProperty = BindableProperty.Create(
        nameof(MinDialogWidth), typeof(double), typeof(DialogOverlay), 360d);

    public static readonly BindableProperty MinDialogHeightProperty = BindableProperty.Create(
        nameof(MinDialogHeight), typeof(double), typeof(DialogOverlay), 240d);

    public static readonly BindableProperty CloseCommandProperty = BindableProperty.Create(
        nameof(CloseCommand), typeof(System.Windows.Input.ICommand), typeof(DialogOverlay));

    public static readonly BindableProperty CloseCommandParameterProperty = BindableProperty.Create(
        nameof(CloseCommandParameter), typeof(object), typeof(DialogOverlay));

    public static readonly BindableProperty ShowCloseButtonProperty = BindableProperty.Create(
        nameof(ShowCloseButton), typeof(bool), typeof(DialogOverlay), true);

    public static readonly BindableProperty CloseOnEscapeProperty = BindableProperty.Create(
        nameof(CloseOnEscape), typeof(bool), typeof(DialogOverlay), true);

    public static readonly BindableProperty ContentPaddingProperty = BindableProperty.Create(
        nameof(ContentPadding), typeof(Thickness), typeof(DialogOverlay), new Thickness(16, 0, 16, 16));

    /// <summary>
    /// The dialog body — a content property, so <c>&lt;controls:DialogOverlay&gt;&lt;Grid&gt;…</c> is valid XAML.
    /// Re-assigning it swaps the body.
    /// </summary>
    public static readonly BindableProperty DialogContentProperty = BindableProperty.Create(
        nameof(DialogContent), typeof(View), typeof(DialogOverlay), null,
        propertyChanged: (b, _, _) => ((DialogOverlay)b).OnContentSourceChanged());

    public static readonly BindableProperty ContentTemplateProperty = BindableProperty.Create(
        nameof(ContentTemplate), typeof(DataTemplate), typeof(DialogOverlay), null,
        propertyChanged: (b, _, _) => ((DialogOverlay)b).OnContentSourceChanged());

    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public string? Title { get => (string?)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public string? SizeKey { get => (string?)GetValue(SizeKeyProperty); set => SetValue(SizeKeyProperty, value); }
    public double DefaultWidth { get => (double)GetValue(DefaultWidthProperty); set => SetValue(DefaultWidthProperty, value); }
    public double DefaultHeight { get => (double)GetValue(DefaultHeightProperty); set => SetValue(DefaultHeightProperty, value); }
    public double MinDialogWidth { get => (double)GetValue(MinDialogWidthProperty); set => SetValue(MinDialogWidthProperty, value); }
    public double MinDialogHeight { get => (double)GetValue(MinDialogHeightProperty); set => SetValue(MinDialogHeightProperty, value); }
    public System.Windows.Input.ICommand? CloseCommand { get => (System.Windows.Input.ICommand?)GetValue(CloseCommandProperty); set => SetValue(CloseCommandProperty, value); }
    public object? CloseCommandParameter { get => GetValue(CloseCommandParameterProperty); set => SetValue(CloseCommandParameterProperty, value); }
    public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
    public bool CloseOnEscape { get => (bool)GetValue(CloseOnEscapeProperty); set => SetValue(CloseOnEscapeProperty, value); }
    public Thickness ContentPadding { get => (Thickness)GetValue(ContentPaddingProperty); set => SetValue(ContentPaddingProperty, value); }

    public View? DialogContent { get => (View?)GetValue(DialogContentProperty); set => SetValue(DialogContentProperty, value); }

    public DataTemplate? ContentTemplate { get => (DataTemplate?)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }

    private enum Drag { None, Move, ResizeBoth, ResizeRight, ResizeBottom }

    // Offsets/sizes are kept in dp. The scrim is full-parent, so they are used as the card's Margin and
    // WidthRequest/HeightRequest directly.
    private double _x, _y, _width, _height;
    /// <summary>Saved x/y/w/h while maximised; null while in the default/restored state.</summary>
    private (double X, double Y, double W, double H)? _restore;
    private bool _placed;

    private Drag _drag = Drag.None;
    private Point _dragStartPointer;
    private double _dragStartX, _dragStartY, _dragStartWidth, _dragStartHeight;
    private long _lastApplyTick;
    private bool _resizedThisDrag;

    public DialogOverlay()
    {
        InitializeComponent();

        // Re-clamp when the visible area resizes; this also places the card once the scrim first has a size.
        scrim.SizeChanged += (_, _) => OnHostSizeChanged();

        // The header drag-moves; the corner grip and the right/bottom edge strips drag-resize along their axis.
        AttachHandle(grip, Drag.ResizeBoth);
        AttachHandle(rightEdge, Drag.ResizeRight);
        AttachHandle(bottomEdge, Drag.ResizeBottom);
        // The header is attached last, but the handles overlap it only at the edges. Each press
        // starts the mode of the recognizer that received it.
        AttachHandle(header, Drag.Move);

        // Pointer moves/releases land on the full-parent scrim (it sits under the pressed surface), so always
        // track changes regardless of which surface started the drag.
        var sink = new PointerGestureRecognizer();
        sink.PointerMoved += OnPointerMoved;
        sink.PointerReleased += OnPointerReleased;
        scrim.GestureRecognizers.Add(sink);

        // Double-click / double-tap the header strip toggles between default size and full overlay,
        // matching Windows titlebar conventions.
        var headerDoubleTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
        headerDoubleTap.Tapped += (_, _) => ToggleMaximize();
        header.GestureRecognizers.Add(headerDoubleTap);

        scrim.HandlerChanged += (_, _) => HookPlatform();
        grip.HandlerChanged += (_, _) => SetCursor(grip, Drag.ResizeBoth);
        rightEdge.HandlerChanged += (_, _) => SetCursor(rightEdge, Drag.ResizeRight);
        bottomEdge.HandlerChanged += (_, _) => SetCursor(bottomEdge, Drag.ResizeBottom);
    }

    void OnIsOpenChanged(bool open)
    {
        if (open)
        {
            EnsureContent();
            // Every opening recentres and reloads the remembered size. The maximised state from a
            // previous session is discarded.
            _placed = false;
            _restore = null;
            // Opacity stays 0 until Apply. If the scrim has no size yet, Place returns early and
            // the card stays invisible until OnHostSizeChanged places it.
            card.Opacity = 0;   // hide until the first Place() so it never flashes at the unplaced default
            IsVisible = true;
            Place();
        }
        else
        {
            // Closing mid-drag cancels the drag without saving the size.
            EndDrag(persist: false);
            IsVisible = false;
        }
    }

    /// <summary>
    /// Closes the dialog: routes <see cref="CloseCommand"/> with <see cref="CloseCommandParameter"/>, falling back to
    /// simply dropping IsOpen. Decoupling the action from the flag lets the host own what "close" means, while hosts
    /// without a command keep the simple two-way IsOpen path.
    /// </summary>
    public void Close()
    {
        // Calling Close while already closed does nothing, so the command never runs for a closed
        // dialog.
        if (!IsOpen) return;
        var command = CloseCommand;
        // When a command is bound, IsOpen is never cleared here. The host must close through the
        // command, and if CanExecute is false the call does nothing.
        if (command != null) { if (command.CanExecute(CloseCommandParameter)) command.Execute(CloseCommandParameter); return; }
        IsOpen = false;
    }

    // Wired to the built-in close button.
    private void OnCloseClicked(object? sender, EventArgs e) => Close();

    void OnContentSourceChanged()
    {
        // A content property set in XAML can be applied before the named elements exist, so host
        // may still be null here.
        if (host == null) return;           // content set before InitializeComponent has emitted the tree
        // The current body is always dropped. A new one is built only if it is needed now, or if a
        // ready View exists; template content waits for the next opening.
        host.Content = null;
        if (IsOpen || DialogContent != null) EnsureContent();
    }

    void EnsureContent()
    {
        // Content is built once and kept across closing and reopening. A ContentTemplate is
        // instantiated again only after the source changes.
        if (host.Content != null) return;
        // An explicit DialogContent takes precedence over ContentTemplate. A template producing
        // something other than a View yields no body.
        host.Content = DialogContent ?? ContentTemplate?.CreateContent() as View;
    }

    void OnHostSizeChanged()
    {
        if (!IsOpen) return;
        // The first size change after opening does the deferred initial placement that Place
        // skipped while the scrim was zero-sized.
        if (!_placed) { Place(); return; }
        // While maximised, the card follows the scrim at full size. The saved restore geometry is
        // left untouched and is clamped only when restoring.
        if (_restore.HasValue)
        {
            var r = DialogGeometry.Maximized(scrim.Width, scrim.Height);
            _x = r.X; _y = r.Y; _width = r.Width; _height = r.Height;
        }
        else
        {
            (_width, _height) = DialogGeometry.ClampSize(_width, _height, MinDialogWidth, MinDialogHeight, scrim.Width, scrim.Height);
            (_x, _y) = DialogGeometry.ClampPosition(_x, _y, _width, HeaderHeight, scrim.Width, scrim.Height);
        }
        Apply();
    }

    void Place()
    {
        // A zero-sized scrim means no layout has happened yet. _placed stays false, so the next
        // scrim SizeChanged retries the placement.
        if (scrim.Width <= 0 || scrim.Height <= 0) return;

        // Remembered size (per SizeKey), else the default. The position always starts centred.
        var (w, h) = (!string.IsNullOrWhiteSpace(SizeKey) ? SizeStore.Load(SizeKey!) : null)
            ?? (DefaultWidth, DefaultHeight);

        (_width, _height) = DialogGeometry.ClampSize(w, h, MinDialogWidth, MinDialogHeight, scrim.Width, scrim.Height);
        (_x, _y) = DialogGeometry.Center(_width, _height, scrim.Width, scrim.Height);
        _placed = true;
        Apply();
    }

    void Apply()
    {
        card.WidthRequest = _width;
        card.HeightRequest = _height;
        // The Margin gives the card its offset, because the card is aligned Start/Start inside the
        // scrim.
        card.Margin = new Thickness(_x, _y, 0, 0);
        card.Opacity = 1;
    }

    // Header strip height for clamping; falls back to 44 before the first layout pass.
    double HeaderHeight => header.Height > 0 ? header.Height : 44;

    /// <summary>
    /// Double-click on the header toggles between the sized dialog and the full overlay. The pre-maximize
    /// position and size are restored on the second click, clamped to the current scrim bounds in case the
    /// available area changed while maximised.
    /// </summary>
    void ToggleMaximize()
    {
        // Maximising before the first placement is ignored, because there is no geometry yet to
        // save for restore.
        if (!IsOpen || !_placed) return;
        EndDrag(persist: false);

        if (_restore is { } saved)
        {
            _x = saved.X; _y = saved.Y; _width = saved.W; _height = saved.H;
            _restore = null;

            // Clamp in case the layout changed while maximised.
            (_width, _height) = DialogGeometry.ClampSize(_width, _height, MinDialogWidth, MinDialogHeight, scrim.Width, scrim.Height);
            (_x, _y) = DialogGeometry.ClampPosition(_x, _y, _width, HeaderHeight, scrim.Width, scrim.Height);
        }
        else
        {
            // The current geometry is saved before maximising. Clearing it on restore is what
            // marks the dialog as no longer maximised.
            _restore = (_x, _y, _width, _height);
            var r = DialogGeometry.Maximized(scrim.Width, scrim.Height);
            _x = r.X; _y = r.Y; _width = r.Width; _height = r.Height;
        }
        Apply();
    }

    void AttachHandle(View handle, Drag mode)
    {
        var rec = new PointerGestureRecognizer();
        rec.PointerPressed += (_, e) => BeginDrag(mode, e);
        rec.PointerMoved += OnPointerMoved;
        rec.PointerReleased += OnPointerReleased;
        handle.GestureRecognizers.Add(rec);
    }

    void BeginDrag(Drag mode, PointerEventArgs e)
    {
        if (!IsOpen || !_placed) return;
        // The drag reads deltas off the scrim, not the originally-pressed strip, so move/size continues cleanly
        // even when the pointer leaves the pressed surface. Dragging out of maximize drops the saved restore state.
        if (e.GetPosition(scrim) is not { } start) return;
        // A drag from a maximised card starts from the maximised geometry. The saved restore state
        // is dropped once the pointer actually moves, so a plain press or double-click keeps it.
        _drag = mode;
        _dragStartPointer = start;
        (_dragStartX, _dragStartY, _dragStartWidth, _dragStartHeight) = (_x, _y, _width, _height);
        _resizedThisDrag = false;
    }

    void OnPointerMoved(object? sender, PointerEventArgs e)
    {
        if (_drag == Drag.None) return;
        // Read the pointer off the scrim, not the (possibly no-longer-pressed) originating surface.
        if (e.GetPosition(scrim) is not { } p) return;

        // Rate-limit: several pointer-move args may queue in one frame and re-running Apply for each is visibly
        // jittery. Drop moves that land < 12 ms after the prior Apply() — the next move will catch up, and the
        // final position is forced through Update() on release regardless.
        long now = Environment.TickCount64;
        // Pointer-move events arriving within 12 ms of the last applied update are dropped.
        // Release always calls Update, so the final size or position is never lost, only
        // intermediate frames.
        if (now - _lastApplyTick < 12) return;
        _lastApplyTick = now;

        Update(p);
    }

    void OnPointerReleased(object? sender, PointerEventArgs e)
    {
        if (_drag == Drag.None) return;
        // A release without a position relative to the scrim still ends the drag, using the last
        // applied geometry.
        if (e.GetPosition(scrim) is { } p)
            Update(p);
        EndDrag(persist: true);
    }

    void Update(Point pointer)
    {
        // Deltas are measured from the press point against the sizes captured at press time, not
        // added up per event. Dropped or throttled moves therefore cause no drift.
        double dx = pointer.X - _dragStartPointer.X, dy = pointer.Y - _dragStartPointer.Y;
        if (dx != 0 || dy != 0) _restore = null;
        if (_drag == Drag.Move)
        {
            (_x, _y) = DialogGeometry.ClampPosition(_dragStartX + dx, _dragStartY + dy, _width, HeaderHeight, scrim.Width, scrim.Height);
        }
        else
        {
            (_width, _height) = DialogGeometry.ClampSizeAt(_x, _y,
                _drag == Drag.ResizeBottom ? _dragStartWidth : _dragStartWidth + dx,
                _drag == Drag.ResizeRight ? _dragStartHeight : _dragStartHeight + dy,
                MinDialogWidth, MinDialogHeight, scrim.Width, scrim.Height);
            // Only a move that reaches this branch marks the drag as a resize. A press and release
            // on a resize handle with no motion, or with every move throttled, saves nothing.
            _resizedThisDrag = true;
        }
        Apply();
    }

    void EndDrag(bool persist)
    {
        // The mode must be read before it is reset. Close and ToggleMaximize also end the drag,
        // but with persist false, so an interrupted resize is never saved.
        bool wasResize = _drag is Drag.ResizeBoth or Drag.ResizeRight or Drag.ResizeBottom;
        _drag = Drag.None;

        // Remember a user-chosen size per key (and only then, and never while maximised — the saved value is the
        // restore target, so a maximised size would otherwise overwrite the user's chosen size). Purely-size
        // persistence: position is not remembered, so the dialog always opens centred (see Place()).
        if (persist && wasResize && _resizedThisDrag && _restore is null
            && !string.IsNullOrWhiteSpace(SizeKey))
        {
            SizeStore.Save(SizeKey!, _width, _height);
        }
        _resizedThisDrag = false;
    }

    /// <summary>Clears the remembered size and, if open, re-places the dialog at the default size, centred.</summary>
    public void ResetSize()
    {
        // Reset with a blank key only recentres. No stored value is touched.
        if (!string.IsNullOrWhiteSpace(SizeKey)) SizeStore.Clear(SizeKey!);
        _restore = null;
        // Clearing _placed makes a later size change re-place the card if Place cannot run now.
        _placed = false;
        if (IsOpen) Place();
    }

    /// <summary>
    /// Hook for platform-specific setup once the scrim has a handler. Nothing is needed currently.
    /// </summary>
    void HookPlatform() { }

    /// <summary>
    /// Hook for per-edge resize cursors. Currently a no-op.
    /// </summary>
    static void SetCursor(View view, Drag mode) { }
}
