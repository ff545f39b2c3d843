// Stand-in for Telerik UI for MAUI (not served here): a helper that declares the stand-ins' bindable properties.
namespace Telerik.Maui.Controls;

internal static class Bp
{
    /// <summary>BindableProperty.Create with the owner and type as generic arguments.</summary>
    public static BindableProperty Of<TOwner, T>(string name, T defaultValue = default!, BindingMode mode = BindingMode.OneWay,
        BindableProperty.BindingPropertyChangedDelegate? changed = null)
        => BindableProperty.Create(name, typeof(T), typeof(TOwner), defaultValue, mode, propertyChanged: changed);
}
