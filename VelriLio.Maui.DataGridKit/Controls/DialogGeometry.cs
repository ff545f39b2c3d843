/*
 * Pure size and position math for a movable, resizable dialog inside a host of given width and
 * height. It keeps an Edge margin and keeps at least KeepVisible width and the header strip on
 * screen.
 */
namespace VelriLio.Maui.DataGridKit.Controls;

/// <summary>Window-like dialog geometry, kept free of UI state.</summary>
public static class DialogGeometry
{
    public const double Edge = 12;
    public const double KeepVisible = 80;

    public static (double Width, double Height) ClampSize(double width, double height, double minWidth, double minHeight, double hostWidth, double hostHeight)
        => (ClampLength(width, minWidth, hostWidth - Edge * 2),
            ClampLength(height, minHeight, hostHeight - Edge * 2));

    /// <summary>
    /// Limits size to the room right of and below the dialog's corner, e.g. host width 800 and x
    /// 500 allow at most 288.
    /// </summary>
    public static (double Width, double Height) ClampSizeAt(double x, double y, double width, double height,
        double minWidth, double minHeight, double hostWidth, double hostHeight)
        => (ClampLength(width, minWidth, hostWidth - x - Edge),
            ClampLength(height, minHeight, hostHeight - y - Edge));

    public static (double X, double Y) Center(double width, double height, double hostWidth, double hostHeight)
        => (Math.Max(0, (hostWidth - width) / 2), Math.Max(0, (hostHeight - height) / 2));

    /// <summary>Keeps a title strip - and so the dialog - reachable.</summary>
    public static (double X, double Y) ClampPosition(double x, double y, double width, double headerHeight,
        double hostWidth, double hostHeight)
    {
        // With width 300, minX is -220, so the dialog can slide left until 80 units remain
        // visible.
        double minX = Math.Min(0, KeepVisible - width);
        double maxX = Math.Max(0, hostWidth - KeepVisible);
        // At least one unit stays visible even with a zero header height.
        double maxY = Math.Max(0, hostHeight - Math.Max(headerHeight, 1));
        return (Math.Clamp(x, minX, maxX), Math.Clamp(y, 0, maxY));
    }

    public static (double X, double Y, double Width, double Height) Maximized(double hostWidth, double hostHeight)
        => (Edge, Edge, Math.Max(0, hostWidth - Edge * 2), Math.Max(0, hostHeight - Edge * 2));

    private static double ClampLength(double value, double min, double available)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            value = min;
        }

        available = Math.Max(0, available);
        // When the available room is no larger than min, the room wins, so the result can fall
        // below min.
        return available <= min ? available : Math.Clamp(value, min, available);
    }
}
