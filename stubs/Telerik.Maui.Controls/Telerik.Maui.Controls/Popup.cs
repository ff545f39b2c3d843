// Stand-in for Telerik UI for MAUI (not served here): the popup.
using System.Collections.ObjectModel;

namespace Telerik.Maui.Controls;

public enum PlacementMode { Top, Bottom, Left, Right, Center }

public enum PopupAnimationType { None, Fade, Slide }

/// <summary>
/// Popup that shows its Content while IsOpen. Open popups are listed in <see cref="OpenPopups"/>
/// (the host draws them over the page).
/// </summary>
[ContentProperty(nameof(Content))]
public class RadPopup : Element
{
    static readonly ObservableCollection<RadPopup> _openPopups = new();

    /// <summary>The popups open now, in the order they were opened.</summary>
    public static ReadOnlyObservableCollection<RadPopup> OpenPopups { get; } = new(_openPopups);

    public static readonly BindableProperty IsOpenProperty = Bp.Of<RadPopup, bool>(nameof(IsOpen), false, BindingMode.TwoWay,
        (b, o, n) => ((RadPopup)b).OnIsOpenChanged((bool)n));
    public static readonly BindableProperty ContentProperty = Bp.Of<RadPopup, View?>(nameof(Content), null, BindingMode.OneWay,
        (b, o, n) => ((RadPopup)b).OnContentChanged((View?)o, (View?)n));

    /// <summary>Attached popup of a visual element (RadPopup.Popup="...").</summary>
    public static readonly BindableProperty PopupProperty = BindableProperty.CreateAttached("Popup", typeof(RadPopup), typeof(RadPopup), null,
        propertyChanged: (b, o, n) => { if (n is RadPopup p && p.PlacementTarget is null) p.PlacementTarget = b as VisualElement; });

    public static void SetPopup(BindableObject target, RadPopup? popup) => target.SetValue(PopupProperty, popup);

    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public bool IsModal { get; set; }
    public VisualElement? PlacementTarget { get; set; }
    public PlacementMode Placement { get; set; } = PlacementMode.Bottom;
    public double HorizontalOffset { get; set; }
    public double VerticalOffset { get; set; }
    public Color? OutsideBackgroundColor { get; set; }
    public PopupAnimationType AnimationType { get; set; } = PopupAnimationType.Fade;
    public int AnimationDuration { get; set; } = 300;

    void OnContentChanged(View? oldContent, View? newContent)
    {
        // As a logical child the content takes the popup's resources and binding context.
        if (oldContent is not null) RemoveLogicalChild(oldContent);
        if (newContent is not null) AddLogicalChild(newContent);
    }

    void OnIsOpenChanged(bool open)
    {
        if (open)
        {
            // The popup takes its resources and binding context from where it is placed.
            if (Parent is null) Parent = (Element?)PlacementTarget ?? Application.Current;
            if (!IsSet(BindingContextProperty) && PlacementTarget is not null) SetInheritedBindingContext(this, PlacementTarget.BindingContext);
            if (!_openPopups.Contains(this)) _openPopups.Add(this);
        }
        else
        {
            _openPopups.Remove(this);
        }
    }
}
