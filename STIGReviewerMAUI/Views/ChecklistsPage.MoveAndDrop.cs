/*
 * Moves the files behind the selected grid rows to a folder the user picks, and passes files
 * dropped on the page to the view model. The move handler narrows the selection to distinct
 * existing paths and asks for confirmation. It then moves each file in turn, counting the ones it
 * skips. Next it has the view model reload each moved file from its new path, and only then
 * refreshes the header checkbox, highlighting and grid totals. Drag and drop events go to
 * FileDropOverlay, whose files-dropped event hands the paths to the view model.
 */
using STIGreviewerMAUI.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using STIGreviewerMAUI.Controls;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using VelriLio.Core.Models;
using VelriLio.Core.Services;
using VelriLio.Core.Xccdf;
using VelriLio.Maui.DataGridKit;
using Telerik.Maui;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Extensions.DependencyInjection;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistsPage : ContentPage
{
    private async void OnMoveSelectedClicked(object sender, EventArgs e)
    {
        try
        {
            if (_viewModel?.GridFiles == null)
                return;

            var selectedRows = _viewModel.GridFiles
                .Where(r => r.IsSelected)
                .ToList();

            if (selectedRows.Count == 0)
            {
                await DisplayAlertAsync(
                    "No Selection",
                    "Please select one or more files to move.",
                    "OK");
                return;
            }

            // Rows whose file is missing are dropped, and paths that differ only in case collapse
            // to one. For example, rows for C:\a\X.ckl and c:\A\x.ckl move a single file.
            var sourcePaths = selectedRows
                .Select(r => r.FilenamePath)
                .Where(p => !string.IsNullOrWhiteSpace(p) && File.Exists(p))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            if (sourcePaths.Count == 0)
            {
                await DisplayAlertAsync(
                    "No Files Found",
                    "None of the selected rows point to existing files.",
                    "OK");
                return;
            }

            // With both accept and cancel buttons, the alert returns true only when Move is
            // chosen.
            var confirm = await DisplayAlertAsync(
                "Confirm Move",
                $"Move {sourcePaths.Count} file(s) to another folder?\n\nThis will remove them from the original location.",
                "Move",
                "Cancel");

            if (!confirm)
                return;

            // Resolve MAUI services
            var services =
                Handler?.MauiContext?.Services
                ?? Microsoft.Maui.Controls.Application.Current?.Handler?.MauiContext?.Services;

            // Settings stay null when no service provider is reachable or the service is not
            // registered, and the folder is then not remembered.
            var settings = services?.GetService<VelriLio.Core.Services.ISettingsService>();

            // Pick destination folder
            var destinationFolder = await PickDestinationFolderAsync();
            // A cancelled picker, or a folder that no longer exists, ends the handler before any
            // file is moved.
            if (string.IsNullOrWhiteSpace(destinationFolder) || !Directory.Exists(destinationFolder))
                return;

            // This list and newMovedPaths are kept index-aligned: entry i of each holds the same
            // file's old and new path, which the reload loop pairs up.
            var movedSourcePaths = new List<string>();
            var newMovedPaths = new List<string>();
            int skippedCount = 0;

            foreach (var sourcePath in sourcePaths)
            {
                try
                {
                    var fileName = Path.GetFileName(sourcePath);

                    if (string.IsNullOrWhiteSpace(fileName))
                    {
                        skippedCount++;
                        continue;
                    }

                    var destinationPath = Path.Combine(destinationFolder, fileName);

                    // A file already in the chosen folder would be moved onto itself, so it counts
                    // as skipped instead.
                    if (string.Equals(Path.GetFullPath(sourcePath), Path.GetFullPath(destinationPath), StringComparison.OrdinalIgnoreCase))
                    {
                        skippedCount++;
                        continue;
                    }

                    // A second source of a name already moved here gets its own copy name.
                    if (newMovedPaths.Contains(destinationPath, StringComparer.OrdinalIgnoreCase))
                        destinationPath = VelriLio.Core.Helpers.filePathFunctions.NewFilenameFromDuplicate(destinationPath);

                    // Replace an existing file of the same name. The overwrite flag replaces it
                    // only when the move succeeds, so a failed move leaves it in place.
                    File.Move(sourcePath, destinationPath, overwrite: true);

                    // Both paths are added only after File.Move returns, so a failed move leaves
                    // neither list longer than the other.
                    movedSourcePaths.Add(sourcePath);
                    newMovedPaths.Add(destinationPath);
                }
                catch
                {
                    // Any failure on one file is counted as a skip, and the loop goes on with the
                    // next file.
                    skippedCount++;
                }
            }

            // Remember folder (optional)
            try
            {
                // A failure to save the folder is swallowed so that it cannot hide the move
                // result.
                if (settings != null)
                    settings.LastDialogFolderPath = destinationFolder;
            }
            catch
            {
                // ignore
            }

            // Each moved file's rows are read again from its new path in their place, as an edited
            // checklist's are, taking in the rows of a loaded file it replaced.
            for (int i = 0; i < newMovedPaths.Count; i++)
                await _viewModel.ApplyFileChangeAsync(new(movedSourcePaths[i], newMovedPaths[i]));
            // These refreshes run once, after every moved file has been reloaded, rather than once
            // per file.
            UpdateHeaderCheckboxState();

            RebuildAndRefreshHighlighting();
            UpdateGridAggregates();

            // Example: for three paths where one is already in the folder, the message reads Moved
            // 2 file(s) and then Skipped 1 file(s).
            await DisplayAlertAsync(
                "Move Complete",
                $"Moved {movedSourcePaths.Count} file(s) to:\n{destinationFolder}" +
                (skippedCount > 0
                    ? $"\n\nSkipped {skippedCount} file(s)."
                    : string.Empty),
                "OK");
        }
        catch (Exception ex)
        {
            // Errors from outside the per-file loop, such as the picker or a reload, end up here.
            // Files moved before the error stay moved.
            await DisplayAlertAsync(
                "Error",
                $"Failed to move selected files: {ex.Message}",
                "OK");
        }
        finally
        {
            // Clears the busy flag on every exit, including early returns and errors.
            if (_viewModel != null)
                _viewModel.IsBusy = false;
        }

    }

    private void OnDragOver(object sender, DragEventArgs e)
    {
        // Drag feedback for the page is handled entirely by FileDropOverlay.
        FileDropOverlay.HandleDragOver(e);
    }

    private void OnDragLeave(object sender, DragEventArgs e)
    {
        FileDropOverlay.HandleDragLeave(e);
    }

    private async void OnDrop(object sender, DropEventArgs e)
    {
        await FileDropOverlay.HandleDropAsync(e);
    }

    private void OnFilesDropped(object sender, VelriLio.Maui.DragDrop.FilesDroppedEventArgs e)
    {
        // The task is discarded, so this handler returns before the dropped files finish loading.
        _ = _viewModel!.HandleDroppedPathsAsync(e.FilePaths);
    }
}
