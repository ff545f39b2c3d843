using Microsoft.Maui.Controls;
using VelriLio.Maui.DragDrop;
using VelriLio.Maui.DragDrop.Controls;
using Xunit;

namespace STIGReviewer.Tests.Kit;

public class DragDropTests
{
    [Fact]
    public async Task Dropped_files_reach_FilesDropped_filtered_by_allowed_extensions()
    {
        TestPlatform.Install();
        var dir = Directory.CreateTempSubdirectory("drop-").FullName;
        var xml = Path.Combine(dir, "a.xml");
        var zip = Path.Combine(dir, "b.ZIP");
        var txt = Path.Combine(dir, "c.txt");
        foreach (var f in new[] { xml, zip, txt }) File.WriteAllText(f, "x");
        // Extension matching ignores case, so b.ZIP passes; c.txt is outside the list and
        // missing.xml does not exist, so neither reaches FilesDropped.
        var overlay = new DragDropOverlay { AllowedExtensions = ".xml, .zip" };
        IReadOnlyList<string>? dropped = null;
        overlay.FilesDropped += (_, e) => dropped = e.FilePaths;

        var data = new DataPackage();
        data.Properties.Add("FilePaths", new[] { xml, zip, txt, Path.Combine(dir, "missing.xml") });
        // Dragging over shows the overlay, and the drop hides it again.
        overlay.HandleDragOver(new DragEventArgs(data));
        Assert.True(overlay.FindByName<Grid>("DropOverlay").IsVisible);
        await overlay.HandleDropAsync(new DropEventArgs(data.View));

        Assert.Equal(new[] { xml, zip }, dropped);
        Assert.False(overlay.FindByName<Grid>("DropOverlay").IsVisible);

        // Text drops carry one path or file URL a line.
        var text = new DataPackage { Text = new Uri(txt).AbsoluteUri + "\n" + xml };
        dropped = null;
        await overlay.HandleDropAsync(new DropEventArgs(text.View));
        Assert.Equal(new[] { xml }, dropped);
    }
}
