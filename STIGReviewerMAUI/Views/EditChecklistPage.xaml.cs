/*
 * Builds the Edit Checklist page in code around one EditChecklistViewModel, which the page and its
 * ChecklistFormView share as BindingContext. The constructor stacks host-info entries, a wrapping
 * row of action buttons and the save and update status above the form, which takes the remaining
 * height. Every action and popup event runs through RunAsync, so a failure becomes an alert and
 * does not escape the click handler. The bulk update and copy field popups open modally. Bulk
 * actions work on the findings the form reports as checked or selected when the popup opens.
 */
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// The Edit Checklist page: one checklist file in a ChecklistFormView over EditChecklistViewModel,
/// with the host info, the save status and the editor's actions (imports, exports, POA&amp;M, answer
/// and notes files, bulk update, STIG update, conversion).
/// </summary>
public partial class EditChecklistPage : ContentPage
{
    private readonly EditChecklistViewModel _vm;
    private readonly ChecklistFormView _form;
    private readonly IDialogService _dialogs;

    public EditChecklistPage(EditChecklistViewModel vm, IDialogService dialogs)
    {
        _vm = vm;
        _dialogs = dialogs;
        BindingContext = vm;
        Title = "Edit Checklist";
        SetBinding(TitleProperty, new Binding(nameof(EditChecklistViewModel.Filename)));
        // The form gets the same view model explicitly, so its bindings and GetSelectedVulnIds see
        // this page's checklist.
        _form = new ChecklistFormView { BindingContext = vm };

        var hostInfo = new FlexLayout { Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap };
        // Each field is a small caption over a 180-wide Entry bound to the named view model
        // property, whose name is also its AutomationId; the FlexLayout wraps fields onto new
        // lines.
        void HostField(string caption, string path)
        {
            var entry = new Entry { Placeholder = caption, AutomationId = path, WidthRequest = 180 };
            entry.SetBinding(Entry.TextProperty, new Binding(path));
            hostInfo.Add(new VerticalStackLayout { Margin = new Thickness(0, 0, 8, 4), Children = { new Label { Text = caption, FontSize = 11 }, entry } });
        }
        HostField("Hostname", nameof(EditChecklistViewModel.Hostname));
        HostField("IP Address", nameof(EditChecklistViewModel.IPAddress));
        HostField("MAC Address", nameof(EditChecklistViewModel.MACAddress));
        HostField("FQDN", nameof(EditChecklistViewModel.FullyQualifiedDomainName));
        HostField("Target Comments", nameof(EditChecklistViewModel.TargetComments));
        HostField("Role", nameof(EditChecklistViewModel.SelectedRole));
        HostField("Technology Area", nameof(EditChecklistViewModel.SelectedTechnologyArea));
        HostField("Asset Type", nameof(EditChecklistViewModel.SelectedAssetType));
        HostField("Web/DB Site", nameof(EditChecklistViewModel.WebdbSite));
        HostField("Web/DB Instance", nameof(EditChecklistViewModel.WebdbInstance));

        var actions = new FlexLayout { Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap };
        // Each button awaits its task through RunAsync; the button is returned so a caller can
        // bind its visibility, as Update STIG and Convert to CKLB do.
        Button Action(string text, Func<Task> run)
        {
            var button = new Button { Text = text, Margin = new Thickness(0, 0, 6, 6) };
            button.Clicked += async (_, _) => await RunAsync(run);
            actions.Add(button);
            return button;
        }
        Action("Import CKL/CKLB", () => _vm.ImportChecklistResultsAsync());
        Action("Import Excel", () => _vm.ImportExcelFindingsAsync());
        Action("Import SCAP", () => _vm.ImportScapResultsAsync());
        Action("Import POA&M", () => _vm.ImportPoamAsync());
        Action("Show POA&M Entry", () => _vm.ShowSelectedPoamEntryAsync(this));
        // Casting to IAsyncRelayCommand and awaiting ExecuteAsync keeps the command's task, so its
        // exceptions reach RunAsync.
        Action("Export PDF", () => ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)_vm.ExportPDFCommand).ExecuteAsync(null));
        Action("Export Word", () => ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)_vm.ExportWordCommand).ExecuteAsync(null));
        Action("Bulk Update", ShowBulkUpdateAsync);
        Action("Copy Fields", ShowCopyFieldSelectorAsync);
        // The ids are read from the form at click time: the checked rows first, otherwise the
        // selected row.
        Action("Copy Findings", () => _vm.CopyFindingsToClipboardAsync(_form.GetSelectedVulnIds()));
        Action("Open Answer File", () => ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)_vm.OpenAnswerFileCommand).ExecuteAsync(null));
        Action("New Answer File", _vm.NewAnswerFileManualAsync);
        Action("Open Notes", () => ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)_vm.OpenNotesFileCommand).ExecuteAsync(null));
        Action("New Notes", () => ((CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)_vm.NewNotesFileCommand).ExecuteAsync(null));
        Action("Update STIG", () => _vm.UpdateChecklistToNewestStigAsync())
            .SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.IsUpdateChecklistVisible)));
        Action("Convert to CKLB", () => _vm.ConvertToCklbAsync())
            .SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.IsCKLFile)));

        // The save status text and color both come from the view model; the update message shows
        // under IsUpdateChecklistVisible, the same flag as the Update STIG button.
        var status = new Label { FontAttributes = FontAttributes.Bold, AutomationId = "SaveStatus" };
        status.SetBinding(Label.TextProperty, new Binding(nameof(EditChecklistViewModel.SaveStatus)));
        status.SetBinding(Label.TextColorProperty, new Binding(nameof(EditChecklistViewModel.SaveStatusColor)));
        var update = new Label();
        update.SetBinding(Label.TextProperty, new Binding(nameof(EditChecklistViewModel.UpdateChecklistStatusMessage)));
        update.SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.IsUpdateChecklistVisible)));

        // The three Auto rows size to their content, and the Star row gives the form the remaining
        // height.
        var root = new Grid
        {
            Padding = new Thickness(12),
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
        };
        root.Add(hostInfo, 0, 0);
        root.Add(actions, 0, 1);
        root.Add(new HorizontalStackLayout { Spacing = 12, Children = { status, update } }, 0, 2);
        root.Add(_form, 0, 3);
        Content = root;
    }

    /// <summary>Opens the checklist file in the editor.</summary>
    public Task LoadAsync(string filePath) => RunAsync(() => _vm.LoadChecklistFileAsync(filePath));

    /// <summary>
    /// Any exception, cancellation included, ends as an alert with its message; run's exception is
    /// not rethrown to the caller.
    /// </summary>
    private async Task RunAsync(Func<Task> run)
    {
        try
        {
            await run();
        }
        catch (Exception ex)
        {
            // Through the dialog service: the page's content may be shown in another page's tab.
            await _dialogs.AlertAsync("Error", ex.Message, "OK");
        }
    }

    /// <summary>
    /// Opens the bulk update popup for the checked (or selected) findings and runs each of its
    /// actions on the view model.
    /// </summary>
    private Task ShowBulkUpdateAsync()
    {
        // The ids are captured once, when the popup opens; every later popup event works on this
        // same list even if the grid's checks change meanwhile.
        var ids = _form.GetSelectedVulnIds();
        var popupVm = new BulkUpdatePopupViewModel(ids.Count);
        // The answer keys, prompts and both tab flags are snapshots taken now; e.g. the AI tab
        // shows only if IsAiReady is true at open time.
        popupVm.SetAnswerKeys(_vm.GetOpenAnswerKeyNames());
        popupVm.ShowAnswerFileTab = _vm.HasAnswerFiles;
        popupVm.SetAiPrompts(_vm.AiPrompts.Prompts.Select(p => (p.Id, p.Name)));
        popupVm.ShowAiTab = _vm.IsAiReady;
        popupVm.UpdateRequested += async (_, args) => await RunAsync(async () => await _vm.BulkUpdateFindingsAsync(ids, args));
        popupVm.FindReplaceRequested += async (_, args) => await RunAsync(async () =>
        {
            // A preview only counts occurrences and findings and hands them back to the popup;
            // otherwise the replacement is applied.
            if (args.IsPreview)
            {
                var (occurrences, findings) = _vm.PreviewFindReplace(ids, args);
                popupVm.SetPreviewResult(occurrences, findings);
            }
            else await _vm.FindReplaceAsync(ids, args);
        });
        popupVm.CopyNotesRequested += async (_, args) => await RunAsync(async () => await _vm.CopyNotesToFieldAsync(ids, args));
        popupVm.ApplyAnswersRequested += async (_, args) => await RunAsync(async () =>
        {
            // The view model's counts are reported in an alert, e.g. "Applied 4, skipped 1.".
            var (applied, skipped) = await _vm.BulkApplyAnswersAsync(ids, args.AnswerKey, args.CommentMode, args.IncludeValidationCode);
            await _dialogs.AlertAsync("Apply Answers", $"Applied {applied}, skipped {skipped}.", "OK");
        });
        popupVm.AiFillRequested += async (_, args) => await RunAsync(async () =>
        {
            var (filled, failed, skipped) = await _vm.BulkFillWithAiAsync(ids, args.ToComments, args.ToNotes, args.PromptId, args.ContextFields);
            await _dialogs.AlertAsync("AI Fill", $"Filled {filled}, failed {failed}, skipped {skipped}.", "OK");
        });
        var view = new BulkUpdatePopupView { BindingContext = popupVm };
        var popup = new RadPopup { Content = view, IsModal = true, Placement = PlacementMode.Center, PlacementTarget = Content };
        // The view is handed its popup before the popup opens.
        view.SetParentPopup(popup);
        popup.IsOpen = true;
        // Returns at once; the work happens later in the event handlers, each wrapped in RunAsync.
        return Task.CompletedTask;
    }

    private Task ShowCopyFieldSelectorAsync()
    {
        var view = new CopyFieldSelectorView();
        var popup = new RadPopup { Content = view, IsModal = true, Placement = PlacementMode.Center, PlacementTarget = Content };
        view.SetParentPopup(popup);
        // Saving the copy field preferences only sets the save status text.
        view.PreferencesSaved += (_, _) => _vm.SaveStatus = "Copy fields saved";
        popup.IsOpen = true;
        return Task.CompletedTask;
    }
}
