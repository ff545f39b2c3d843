/*
 * Contract for detecting file drags and asynchronously listing dropped paths, given a set of
 * allowed extensions.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace VelriLio.Maui.DragDrop;

public interface IDragDropHelper
{
    bool IsFileDrag( DragEventArgs e );
    Task<IReadOnlyList<string>> GetDroppedPathsAsync( DropEventArgs e, IReadOnlySet<string> allowedExtensions );
}
