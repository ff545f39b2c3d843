#if IOS || MACCATALYST
using GameController;
#endif

namespace VelriLio.Maui.DataGridKit.Selection;

/// <summary>
/// Keyboard-modifier probe for the grid selection layer.
/// Reads live modifier state through the Apple GameController framework.
/// </summary>
public static class GridInput
{
    /// <summary>
    /// True if either shift key is down RIGHT NOW, per the system keyboard. Read
    /// at the instant of the press/tap, never from cached handler state.
    /// </summary>
    public static bool IsShiftPressed()
    {
#if IOS || MACCATALYST
        // With no keyboard attached, the coalesced keyboard is null and Shift is reported as not
        // pressed.
        var input = GCKeyboard.CoalescedKeyboard?.KeyboardInput;
        if (input is null) return false;
        var left = input.GetButton(GCKeyCode.LeftShift);
        var right = input.GetButton(GCKeyCode.RightShift);
        // Each key may have no button object; either one being down is enough.
        return (left is not null && left.IsPressed) || (right is not null && right.IsPressed);
#else
        return ShiftStateProvider?.Invoke() ?? false;
#endif
    }

    /// <summary>
    /// Where no live keyboard probe exists (off Apple), the host reports the Shift state.
    /// </summary>
    public static Func<bool>? ShiftStateProvider { get; set; }
}
