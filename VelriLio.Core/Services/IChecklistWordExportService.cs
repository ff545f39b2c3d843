/*
 * Contract that turns a checklist report model into .docx document bytes, with optional
 * cancellation.
 */
using VelriLio.Core.Models;

namespace VelriLio.Core.Services;

public interface IChecklistWordExportService
{
    Task<byte[]> CreateNarrativeDocxAsync(ChecklistReportModel model, CancellationToken cancellationToken = default);
}
