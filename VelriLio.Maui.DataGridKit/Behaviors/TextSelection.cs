using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;

namespace VelriLio.Maui.DataGridKit.Behaviors;

/// <summary>
/// Attached switch for making the text of a label selectable.
/// Opt-in via <see cref="IsEnabledProperty"/>; defaults off so other controls are unaffected.
/// </summary>
public static class TextSelection
{
    public static readonly BindableProperty IsEnabledProperty =
        BindableProperty.CreateAttached("IsEnabled", typeof(bool), typeof(TextSelection), false,
            propertyChanged: OnIsEnabledChanged);

    public static bool GetIsEnabled(BindableObject bo) => (bool)bo.GetValue(IsEnabledProperty);
    public static void SetIsEnabled(BindableObject bo, bool value) => bo.SetValue(IsEnabledProperty, value);

    static void OnIsEnabledChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        // Only labels are handled; on any other element the property is stored but has no effect.
        if (bindable is not Label label) return;
        label.HandlerChanged -= OnLabelHandlerChanged;
        // Re-applied on each handler change because a new native view loses settings made on the
        // old one.
        label.HandlerChanged += OnLabelHandlerChanged;
        Apply(label);
    }

    static void OnLabelHandlerChanged(object? sender, EventArgs e)
    {
        if (sender is Label label) Apply(label);
    }

    /// <summary>
    /// Body is empty, so enabling the switch currently changes nothing on the label.
    /// </summary>
    static void Apply(Label label)
    {
    }
}
