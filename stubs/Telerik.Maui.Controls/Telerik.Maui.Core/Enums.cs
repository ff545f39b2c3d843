// Stand-in for Telerik UI for MAUI (not served here): the enums of Telerik.Maui.Core the project names.
namespace Telerik.Maui
{
    public enum Orientation { Horizontal, Vertical }
}

namespace Telerik.Maui.Theming
{
    /// <summary>How RadEffects draws the ripple of a tap.</summary>
    public enum RippleMode { None, Round, ToSelected }
}
