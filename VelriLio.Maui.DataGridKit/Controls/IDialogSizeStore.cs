namespace VelriLio.Maui.DataGridKit.Controls;

/// <summary>
/// Persists a user-resized dialog size (width/height pair) under a key.
/// </summary>
public interface IDialogSizeStore
{
    /// <summary>
    /// Returns the saved size for <paramref name="key"/>, or <c>null</c> when nothing has been
    /// stored yet.
    /// </summary>
    (double Width, double Height)? Load(string key);

    /// <summary>
    /// Stores the <paramref name="width"/> / <paramref name="height"/> pair under
    /// <paramref name="key"/>.
    /// </summary>
    void Save(string key, double width, double height);

    /// <summary>
    /// Removes any saved size for <paramref name="key"/>.
    /// </summary>
    void Clear(string key);
}
