// Stand-in for Telerik UI for MAUI (not served here): the toolbar, its items and the views that show them.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Telerik.Maui.Controls;

public enum ToolbarOverflowMode { None, Popup, Scroll }

public enum ToolbarItemDisplayOptions { Text, Image, Icon, All }

/// <summary>
/// A toolbar item (a model, not a view): the toolbar makes one <see cref="ToolbarItemView"/> for it,
/// styled with <see cref="Style"/> and following IsVisible and IsEnabled.
/// </summary>
public abstract class ToolbarItem : Element
{
    public static readonly BindableProperty StyleProperty = Bp.Of<ToolbarItem, Style?>(nameof(Style));
    public static readonly BindableProperty IsVisibleProperty = Bp.Of<ToolbarItem, bool>(nameof(IsVisible), true);
    public static readonly BindableProperty IsEnabledProperty = Bp.Of<ToolbarItem, bool>(nameof(IsEnabled), true);

    public Style? Style { get => (Style?)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
    public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

    /// <summary>Makes the view of this item; the owner calls it when it lays out its items.</summary>
    public ToolbarItemView CreateView()
    {
        var view = CreateViewCore();
        view.Item = this;
        view.StyleId = StyleId;
        if (AutomationId is not null) view.AutomationId = AutomationId;
        view.BindingContext = this;
        view.SetBinding(NavigableElement.StyleProperty, nameof(Style));
        view.SetBinding(VisualElement.IsVisibleProperty, nameof(IsVisible));
        view.SetBinding(VisualElement.IsEnabledProperty, nameof(IsEnabled));
        return view;
    }

    protected abstract ToolbarItemView CreateViewCore();

    /// <summary>Keeps an owner's items as its logical children, so they take its resources and binding context.</summary>
    internal static void Adopt(Element owner, NotifyCollectionChangedEventArgs e, Action<Element> add, Func<Element, bool> remove)
    {
        var old = e.Action == NotifyCollectionChangedAction.Reset
            ? ((IElementController)owner).LogicalChildren.OfType<ToolbarItem>().ToList()
            : e.OldItems?.OfType<ToolbarItem>() ?? [];
        foreach (var item in old) remove(item);
        foreach (var item in e.NewItems?.OfType<ToolbarItem>() ?? []) add(item);
    }
}

/// <summary>Item that shows a text (and an optional image).</summary>
public class LabelToolbarItem : ToolbarItem
{
    public static readonly BindableProperty TextProperty = Bp.Of<LabelToolbarItem, string?>(nameof(Text));
    public static readonly BindableProperty ImageSourceProperty = Bp.Of<LabelToolbarItem, ImageSource?>(nameof(ImageSource));

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public ImageSource? ImageSource { get => (ImageSource?)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }

    protected override ToolbarItemView CreateViewCore() => new LabelToolbarItemView();
}

/// <summary>Item that acts as a button: raises Clicked and runs Command.</summary>
public class ButtonToolbarItem : LabelToolbarItem
{
    public static readonly BindableProperty CommandProperty = Bp.Of<ButtonToolbarItem, ICommand?>(nameof(Command));
    public static readonly BindableProperty CommandParameterProperty = Bp.Of<ButtonToolbarItem, object?>(nameof(CommandParameter));

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

    public event EventHandler? Clicked;

    /// <summary>What a tap on the item's view does.</summary>
    public virtual void SendClicked()
    {
        if (!IsEnabled) return;
        Clicked?.Invoke(this, EventArgs.Empty);
        if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
    }

    protected override ToolbarItemView CreateViewCore() => new ButtonToolbarItemView();
}

/// <summary>Button item that opens its DropDownContentTemplate in a popup under the button.</summary>
public class DropDownButtonToolbarItem : ButtonToolbarItem
{
    public static readonly BindableProperty DropDownContentTemplateProperty = Bp.Of<DropDownButtonToolbarItem, ControlTemplate?>(nameof(DropDownContentTemplate));

    public ControlTemplate? DropDownContentTemplate { get => (ControlTemplate?)GetValue(DropDownContentTemplateProperty); set => SetValue(DropDownContentTemplateProperty, value); }

    RadPopup? _popup;

    public override void SendClicked()
    {
        base.SendClicked();
        if (!IsEnabled) return;
        if (_popup?.IsOpen == true) { _popup.IsOpen = false; return; }
        var content = new ContentView { ControlTemplate = DropDownContentTemplate, BindingContext = BindingContext };
        _popup = new RadPopup { Content = content, Placement = PlacementMode.Bottom, PlacementTarget = View };
        _popup.IsOpen = true;
    }

    internal ToolbarItemView? View { get; set; }

    protected override ToolbarItemView CreateViewCore() => View = new DropDownButtonToolbarItemView();
}

/// <summary>Item that holds other items.</summary>
[ContentProperty(nameof(Items))]
public class GroupToolbarItem : ToolbarItem
{
    public static readonly BindableProperty ControlTemplateProperty = Bp.Of<GroupToolbarItem, ControlTemplate?>(nameof(ControlTemplate));

    public GroupToolbarItem() => Items.CollectionChanged += (_, e) => Adopt(this, e, AddLogicalChild, RemoveLogicalChild);

    public ObservableCollection<ToolbarItem> Items { get; } = new();
    public ControlTemplate? ControlTemplate { get => (ControlTemplate?)GetValue(ControlTemplateProperty); set => SetValue(ControlTemplateProperty, value); }

    protected override ToolbarItemView CreateViewCore()
    {
        var view = new GroupToolbarItemView();
        view.SetBinding(TemplatedView.ControlTemplateProperty, nameof(ControlTemplate));
        var panel = new HorizontalStackLayout();
        view.SetBinding(GroupToolbarItemView.ItemSpacingProperty, new Binding(nameof(HorizontalStackLayout.Spacing), BindingMode.OneWayToSource, source: panel));
        view.Content = panel;
        void Fill()
        {
            panel.Children.Clear();
            foreach (var item in Items) panel.Children.Add(item.CreateView());
        }
        Items.CollectionChanged += (_, _) => Fill();
        Fill();
        return view;
    }
}

/// <summary>Toolbar: shows one view per item, in order, and keeps them in step with Items.</summary>
[ContentProperty(nameof(Items))]
public class RadToolbar : RadBorderContentView
{
    public static readonly BindableProperty BackNavigationButtonStyleProperty = Bp.Of<RadToolbar, Style?>(nameof(BackNavigationButtonStyle));
    public static readonly BindableProperty OverflowMenuButtonStyleProperty = Bp.Of<RadToolbar, Style?>(nameof(OverflowMenuButtonStyle));
    public static readonly BindableProperty ScrollBackwardButtonStyleProperty = Bp.Of<RadToolbar, Style?>(nameof(ScrollBackwardButtonStyle));
    public static readonly BindableProperty ScrollForwardButtonStyleProperty = Bp.Of<RadToolbar, Style?>(nameof(ScrollForwardButtonStyle));

    readonly HorizontalStackLayout _panel = new();

    public RadToolbar()
    {
        Content = _panel;
        Items.CollectionChanged += OnItemsChanged;
    }

    public ObservableCollection<ToolbarItem> Items { get; } = new();
    public double ItemSpacing { get => _panel.Spacing; set => _panel.Spacing = value; }
    /// <summary>
    /// OverflowMode is a plain property that nothing in this stub reads: the items always sit in
    /// one horizontal row, with no scrolling and no overflow menu. Telerik's RadToolbar instead
    /// scrolls the items or moves them into an overflow menu. The scroll and overflow button styles
    /// above are likewise only stored.
    /// </summary>
    public ToolbarOverflowMode OverflowMode { get; set; } = ToolbarOverflowMode.Scroll;
    public Style? BackNavigationButtonStyle { get => (Style?)GetValue(BackNavigationButtonStyleProperty); set => SetValue(BackNavigationButtonStyleProperty, value); }
    public Style? OverflowMenuButtonStyle { get => (Style?)GetValue(OverflowMenuButtonStyleProperty); set => SetValue(OverflowMenuButtonStyleProperty, value); }
    public Style? ScrollBackwardButtonStyle { get => (Style?)GetValue(ScrollBackwardButtonStyleProperty); set => SetValue(ScrollBackwardButtonStyleProperty, value); }
    public Style? ScrollForwardButtonStyle { get => (Style?)GetValue(ScrollForwardButtonStyleProperty); set => SetValue(ScrollForwardButtonStyleProperty, value); }

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        ToolbarItem.Adopt(this, e, AddLogicalChild, RemoveLogicalChild);
        _panel.Children.Clear();
        foreach (var item in Items) _panel.Children.Add(item.CreateView());
    }
}

/// <summary>View of one toolbar item.</summary>
public class ToolbarItemView : RadBorderContentView
{
    public ToolbarItem? Item { get; internal set; }
}

/// <summary>View of a label item: the item's text.</summary>
public class LabelToolbarItemView : ToolbarItemView
{
    /// <summary>
    /// DisplayOptions and ImageSpacing are only stored here, and this view shows the item's text
    /// but never its ImageSource. Telerik's view shows the text, the image or both, as
    /// DisplayOptions selects.
    /// </summary>
    public static readonly BindableProperty DisplayOptionsProperty = Bp.Of<LabelToolbarItemView, ToolbarItemDisplayOptions>(nameof(DisplayOptions));
    public static readonly BindableProperty ImageSpacingProperty = Bp.Of<LabelToolbarItemView, double>(nameof(ImageSpacing));
    public static readonly BindableProperty TextColorProperty = Bp.Of<LabelToolbarItemView, Color?>(nameof(TextColor));

    public LabelToolbarItemView()
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, nameof(LabelToolbarItem.Text));
        label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
        Content = label;
    }

    public ToolbarItemDisplayOptions DisplayOptions { get => (ToolbarItemDisplayOptions)GetValue(DisplayOptionsProperty); set => SetValue(DisplayOptionsProperty, value); }
    public double ImageSpacing { get => (double)GetValue(ImageSpacingProperty); set => SetValue(ImageSpacingProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

/// <summary>View of a button item: a button with the item's text that clicks the item.</summary>
public class ButtonToolbarItemView : LabelToolbarItemView
{
    public ButtonToolbarItemView()
    {
        var button = new Button();
        button.SetBinding(Button.TextProperty, nameof(LabelToolbarItem.Text));
        button.SetBinding(Button.TextColorProperty, new Binding(nameof(TextColor), source: this));
        button.Clicked += (_, _) => (Item as ButtonToolbarItem)?.SendClicked();
        Content = button;
    }
}

/// <summary>View of a drop-down button item.</summary>
public class DropDownButtonToolbarItemView : ButtonToolbarItemView
{
}

/// <summary>View of a group item: its items side by side.</summary>
public class GroupToolbarItemView : ToolbarItemView
{
    public static readonly BindableProperty ItemSpacingProperty = Bp.Of<GroupToolbarItemView, double>(nameof(ItemSpacing));

    public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
}
