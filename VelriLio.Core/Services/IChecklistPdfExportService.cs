/*
 * Contract that turns a checklist report model into PDF bytes, with optional cancellation.
 */
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

public interface IChecklistPdfExportService
{
    Task<byte[]> CreateNarrativePdfAsync(ChecklistReportModel model, CancellationToken cancellationToken = default);
}
