namespace STIGreviewerMAUI.Helpers
{
    /// <summary>
    /// Keeps a popup's content as wide as <c>maxWidth</c>, but within its window less a margin on
    /// each side, as the window is resized.
    /// </summary>
    public static class PopupSizing
    {
        public static void TrackWindowSize(View view, double maxWidth, double margin)
        {
            Window? window = null;
            void Apply(object? sender, EventArgs e) =>
                view.WidthRequest = window is { Width: > 0 } ? Math.Min(maxWidth, window.Width - 2 * margin) : maxWidth;

            view.WidthRequest = maxWidth;
            view.Loaded += (_, e) =>
            {
                window = view.Window;
                if (window is null) return;
                window.SizeChanged += Apply;
                Apply(window, e);
            };
            view.Unloaded += (_, _) =>
            {
                if (window is not null) window.SizeChanged -= Apply;
                window = null;
            };
        }
    }
}
