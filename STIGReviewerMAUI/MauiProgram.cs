using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm;
using Microsoft.Maui.Devices;
using VelriLio.Maui.DataGridKit;
using Microsoft.Extensions.Logging;
using STIGreviewerMAUI.ViewModels;
using STIGreviewerMAUI.Views;
using Telerik.Maui.Controls.Compatibility;
using STIGreviewerMAUI.Services;
using VelriLio.Core.Services;
using VelriLio.Core.Helpers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Microsoft.Extensions.DependencyInjection;
using Sharpnado.MaterialFrame;
using System;
using System.Linq;
using CommunityToolkit.Maui.Storage;

namespace STIGreviewerMAUI;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		// Set platform-specific paths for Core library
		filePathFunctions.AppDataDirectory = FileSystem.AppDataDirectory;

		// Install persistent security-scoped bookmark storage.
		PersistentBookmarkStorage.Install(FileSystem.AppDataDirectory);

		// Wire up platform-specific security-scoped resource access.
		SecurityScopedFileAccess.BeginFolderAccessHandler = VelriLio.Maui.DragDrop.SecurityScopedFileAccess.BeginFolderAccess;
		SecurityScopedFileAccess.BeginFileAccessHandler = VelriLio.Maui.DragDrop.SecurityScopedFileAccess.BeginFileAccess;
		SecurityScopedFileAccess.SyncBackToOriginalHandler = VelriLio.Maui.DragDrop.SecurityScopedFileAccess.SyncBackToOriginal;

		// Confirmation prompts must run on the main thread; the library may
		// call the handler from a background task.
		eMASSPOAMLoader.ConfirmHandler = (title, message, accept, cancel) =>
			MainThread.InvokeOnMainThreadAsync(async () =>
			{
				var page = Application.Current?.Windows.FirstOrDefault()?.Page;
				if (page is null) return false;
				return await page.DisplayAlertAsync(title, message, accept, cancel);
			});

		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.UseMauiCommunityToolkit()
			.UseTelerik()
			.UseSharpnadoMaterialFrame()
			.UseStigDataGridKit(opts =>
			{
				opts.UseDefaultExcelExporter().UseDefaultCsvExporter();
			})
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
				fonts.AddFont("telerikfontexamples.ttf", "TelerikFontExamples");
				fonts.AddFont("MauiMaterialAssets.ttf", "MauiMaterialAssets");
			})
			.ConfigureMauiHandlers(handlers =>
			{
			});

#if MACCATALYST || IOS
		Microsoft.Maui.Handlers.ButtonHandler.Mapper.AppendToMapping("MacIdiomFlatButton", (handler, view) =>
		{
			handler.PlatformView.PreferredBehavioralStyle = UIKit.UIBehavioralStyle.Pad;
		});
#endif

		// Register services
		builder.Services.AddSingleton<INavigationService, NavigationService>();
		// Grid layouts: the DataGridKit's store (GridPersistence uses the same one).
		builder.Services.AddSingleton<VelriLio.Maui.DataGridKit.Stores.IGridStateStore>(_ => GridPersistence.Store);

		// Register new services
		builder.Services.AddSingleton<STIGreviewerMAUI.Services.IFileService, STIGreviewerMAUI.Services.FileService>();
		builder.Services.AddSingleton<STIGreviewerMAUI.Services.IEditableFilePicker, STIGreviewerMAUI.Services.EditableFilePicker>();
		builder.Services.AddSingleton<STIGreviewerMAUI.Services.IEditableFolderPicker, STIGreviewerMAUI.Services.EditableFolderPicker>();

		// eMASS POA&M import
		builder.Services.AddTransient<eMASSPOAMLoader>();

		// Register core library services
		builder.Services.AddSingleton<IChecklistParserService, ChecklistParserService>();
		builder.Services.AddSingleton<IChecklistSaveService>(sp => new ChecklistSaveService(sp.GetService<Microsoft.Extensions.Logging.ILogger<ChecklistSaveService>>()));
		builder.Services.AddSingleton<ISTIGParserService, STIGParserService>();
		builder.Services.AddSingleton<ISettingsService, STIGreviewerMAUI.Services.SettingsService>();
		builder.Services.AddSingleton<IChecklistStateService, ChecklistStateService>();
		builder.Services.AddSingleton<IReferenceFileStateService, ReferenceFileStateService>();
		builder.Services.AddSingleton<ISTIGRevisionsLoader, STIGRevisionsLoader>();
		builder.Services.AddSingleton<INotesService>(sp =>
			new VelriLio.Core.Services.NotesService(
				sp.GetRequiredService<ISettingsService>(),
				sp.GetService<Microsoft.Extensions.Logging.ILogger<VelriLio.Core.Services.NotesService>>()));
		builder.Services.AddSingleton<IAnswerFileService>(sp =>
			new VelriLio.Core.Services.AnswerFileService(
				sp.GetRequiredService<ISettingsService>(),
				sp.GetService<Microsoft.Extensions.Logging.ILogger<VelriLio.Core.Services.AnswerFileService>>()));
		builder.Services.AddSingleton<IRevisionStatusService, RevisionStatusService>();
		builder.Services.AddSingleton<IExcelFindingsReader, TelerikExcelFindingsReader>();
		builder.Services.AddSingleton<VelriLio.Core.Helpers.STIGLibraryFunctions>();
		builder.Services.AddSingleton<IChecklistUpdateService>(sp =>
			new VelriLio.Core.Services.ChecklistUpdateService(
				sp.GetRequiredService<IChecklistParserService>(),
				sp.GetRequiredService<IChecklistSaveService>(),
				sp.GetRequiredService<ISTIGParserService>(),
				sp.GetRequiredService<STIGLibraryFunctions>(),
				sp.GetService<Microsoft.Extensions.Logging.ILogger<VelriLio.Core.Services.ChecklistUpdateService>>()));
		builder.Services.AddSingleton<IExcelFindingsImportFlow, ExcelFindingsImportFlow>();
		builder.Services.AddSingleton<ISelectionDialogService, TelerikSelectionDialogService>();
		builder.Services.AddSingleton<IPoamPopupService, TelerikPoamPopupService>();
		builder.Services.AddSingleton<IDialogService, ShellDialogService>();
		builder.Services.AddSingleton<IChecklistPdfExportService, TelerikChecklistPdfExportService>();
		builder.Services.AddSingleton<IChecklistWordExportService, TelerikChecklistWordExportService>();
		builder.Services.AddSingleton<IConvertChecklistService, ConvertChecklistService>();
		builder.Services.AddTransient<ISplitChecklistsService, SplitChecklistsService>();
		builder.Services.AddTransient<ICombineChecklistsService, CombineChecklistsService>();
		builder.Services.AddSingleton<IScapReader, ScapXmlReader>();
		builder.Services.AddSingleton<VelriLio.Core.DataStores.ControlInformationDataStore>();
		builder.Services.AddSingleton<VelriLio.Core.DataStores.ChecklistDataStore>();
		builder.Services.AddSingleton<VelriLio.Core.DataStores.STIGLibraryDataStore>();
		builder.Services.AddSingleton<VelriLio.Core.DataStores.STIGRevisionsDataStore>();
		builder.Services.AddSingleton<VelriLio.Core.Services.ControlDataLoader>();

		// AI assist chat service.
		builder.Services.AddSingleton<STIGreviewerMAUI.Services.LlmService>();

		// AI prompt templates.
		builder.Services.AddSingleton<STIGreviewerMAUI.Services.AiPromptStore>();

		// Register view models
		builder.Services.AddTransient<STIGreviewerMAUI.ViewModels.AiSettingsViewModel>();
		builder.Services.AddTransient<STIGreviewerMAUI.ViewModels.EditChecklistViewModel>();
		builder.Services.AddTransient<STIGreviewerMAUI.ViewModels.STIGLibraryViewModel>();
		builder.Services.AddTransient<STIGreviewerMAUI.ViewModels.ReferenceFilesViewModel>();
		builder.Services.AddTransient<STIGreviewerMAUI.ViewModels.BusinessRulesViewModel>();
		builder.Services.AddTransient<STIGreviewerMAUI.ViewModels.STIGRevisionsViewModel>();

		// Register pages
		builder.Services.AddTransient<AppShell>();
		builder.Services.AddSingleton<STIGreviewerMAUI.Views.ChecklistsPage>();
		builder.Services.AddSingleton<STIGreviewerMAUI.ViewModels.ChecklistsViewModel>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.EditChecklistPage>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.STIGLibraryPage>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.STIGRevisionsPage>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.ReferenceFilesPage>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.ThemeSettingsPage>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.BusinessRulesPage>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.AiSettingsPage>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.HostInfoDialog>();

		// Register new pages
		builder.Services.AddTransient<STIGreviewerMAUI.Views.SplashPage>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.EulaPage>();
		builder.Services.AddTransient<SCAPToChecklist>();

		// Register core library STIG functions
		builder.Services.AddSingleton<STIGfunctions>();

		// Register theme service
		builder.Services.AddSingleton<IThemeService, STIGreviewerMAUI.Services.ThemeService>();

		// Register STIG add-to-existing-checklist service
		builder.Services.AddSingleton<IChecklistStigAddService, ChecklistStigAddService>();
		builder.Services.AddTransient<STIGreviewerMAUI.Views.AddStigToChecklistPage>();

		builder.Services.AddSingleton<IFileSaver>(_ => FileSaver.Default);

		return builder.Build();
	}
}
