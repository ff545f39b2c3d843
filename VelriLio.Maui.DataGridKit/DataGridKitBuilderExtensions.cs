using VelriLio.Maui.DataGridKit.Commands;

namespace VelriLio.Maui.DataGridKit;

/// <summary>Start-up hook for the kit: <c>builder.UseStigDataGridKit(opts => ...)</c>.</summary>
public static class DataGridKitBuilderExtensions
{
    public static MauiAppBuilder UseStigDataGridKit(this MauiAppBuilder builder, Action<DataGridKitOptions>? configure = null)
    {
        configure?.Invoke(new DataGridKitOptions());
        return builder;
    }
}

/// <summary>Chooses the export pipelines that <see cref="GridCommands"/> and the toolbar use.</summary>
public sealed class DataGridKitOptions
{
    /// <summary>Excel export through <see cref="TelerikSpreadProcessingExporter"/>.</summary>
    public DataGridKitOptions UseDefaultExcelExporter()
    {
        GridCommands.ExportHandler = TelerikSpreadProcessingExporter.RunAsync;
        return this;
    }

    /// <summary>CSV export through <see cref="CsvExporter"/>.</summary>
    public DataGridKitOptions UseDefaultCsvExporter()
    {
        GridCommands.CsvExportHandler = CsvExporter.RunAsync;
        return this;
    }
}
