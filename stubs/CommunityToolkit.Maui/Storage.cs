// Stand-in for CommunityToolkit.Maui (not served here): FileSaver and FolderPicker. The platform's dialog is a seam
// (ChooseLocation / ChooseFolder) that the platform stand-in (stubs/MauiHost) or a test fills; the stand-in writes
// the file and checks the folder itself.
namespace CommunityToolkit.Maui.Storage;

public record FileSaverResult(string? FilePath, Exception? Exception)
{
    public bool IsSuccessful => Exception is null;
    public void EnsureSuccess() { if (Exception is not null) throw Exception; }
}

public interface IFileSaver
{
    Task<FileSaverResult> SaveAsync(string initialPath, string fileName, Stream stream, CancellationToken cancellationToken = default);
    Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default);
}

public static class FileSaver
{
    /// <summary>The platform's save dialog: (initial folder, suggested file name) → chosen full path, or null when cancelled.</summary>
    public static Func<string, string, CancellationToken, Task<string?>>? ChooseLocation { get; set; }

    public static IFileSaver Default { get; } = new FileSaverImplementation();

    sealed class FileSaverImplementation : IFileSaver
    {
        public Task<FileSaverResult> SaveAsync(string fileName, Stream stream, CancellationToken cancellationToken = default)
            => SaveAsync(string.Empty, fileName, stream, cancellationToken);

        public async Task<FileSaverResult> SaveAsync(string initialPath, string fileName, Stream stream, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Unlike the toolkit's FileSaver, which opens the platform's own save dialog, this
            // stub cannot save until ChooseLocation is set, and throws InvalidOperationException
            // rather than returning a failed result.
            var choose = ChooseLocation ?? throw new InvalidOperationException("No save dialog is installed (FileSaver.ChooseLocation).");
            var path = await choose(initialPath, fileName, cancellationToken).ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(path))
                return new FileSaverResult(null, new OperationCanceledException("Saving was cancelled"));
            try
            {
                var dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                await using var file = File.Create(path);
                if (stream.CanSeek) stream.Position = 0;
                await stream.CopyToAsync(file, cancellationToken).ConfigureAwait(false);
                return new FileSaverResult(path, null);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                return new FileSaverResult(null, ex);
            }
        }
    }
}

public record Folder(string Path);

public record FolderPickerResult(Folder? Folder, Exception? Exception)
{
    public bool IsSuccessful => Exception is null;
}

public interface IFolderPicker
{
    Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default);
    Task<FolderPickerResult> PickAsync(string initialPath, CancellationToken cancellationToken = default);
}

public static class FolderPicker
{
    /// <summary>The platform's folder dialog: initial folder → chosen folder, or null when cancelled.</summary>
    public static Func<string, CancellationToken, Task<string?>>? ChooseFolder { get; set; }

    public static IFolderPicker Default { get; } = new FolderPickerImplementation();

    sealed class FolderPickerImplementation : IFolderPicker
    {
        public Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken = default) => PickAsync(string.Empty, cancellationToken);

        public async Task<FolderPickerResult> PickAsync(string initialPath, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // As with FileSaver, the toolkit opens the platform's folder dialog itself, while this
            // stub throws InvalidOperationException when ChooseFolder is unset.
            var choose = ChooseFolder ?? throw new InvalidOperationException("No folder dialog is installed (FolderPicker.ChooseFolder).");
            var path = await choose(initialPath, cancellationToken).ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(path))
                return new FolderPickerResult(null, new OperationCanceledException("Folder picking was cancelled"));
            var full = Path.GetFullPath(path);
            if (!Directory.Exists(full))
                return new FolderPickerResult(null, new DirectoryNotFoundException($"Folder not found: {full}"));
            return new FolderPickerResult(new Folder(full), null);
        }
    }
}
