/*
 * Builds the checklist form's whole view tree in code and wires its grid selection back to
 * EditChecklistViewModel, the BindingContext that every binding and handler here expects.
 * InitializeComponent lays out a two-column root. On the left are a quick filter and the findings
 * grid. On the right is a scrolling form with the selected finding's fields, AI rows and hideable
 * sections. Small helpers (Bound, Caption, AiRow, Section, ItemList) build the repeated pieces.
 * The checkbox handlers recount the checked rows for the view model and the grid menu, and
 * GetSelectedVulnIds turns that checked state into the ids the page's actions work on.
 */
using Microsoft.Maui.Controls;
using STIGreviewerMAUI.Converters;
using STIGreviewerMAUI.ViewModels;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using VelriLio.Core.Models;
using VelriLio.Core.Services;

namespace STIGreviewerMAUI.Views;

/// <summary>
/// The form's layout, built in code (its XAML is lost): the findings grid with a quick filter on the
/// left, the selected finding's fields on the right, bound through the Create*/…Binding factories.
/// </summary>
public partial class ChecklistFormView : ContentView
{
    /// <summary>
    /// Assigned in InitializeComponent, so nothing may use them before it runs;
    /// UpdateCheckedSelection reads checklistGrid again to report the checked count.
    /// </summary>
    private RadDataGrid checklistGrid = null!;
    private Grid FormSplitGrid = null!;
    private RadExpander CommentsExpander = null!;
    private ContentView CommentsEditorHost = null!;

    /// <summary>
    /// Resources are set first because the cell templates find their converters by key. A blank or
    /// whitespace quick filter passes null args; otherwise it passes the trimmed text with Contains
    /// on "*". The comments editor lives in FormSplitGrid, while CommentsExpander starts hidden and
    /// gives LoadWhenExpanded a factory for a second editor on the same comments binding. The form
    /// sits in a ScrollView, and the root splits the width 3:2 between the grid and the form.
    /// </summary>
    private void InitializeComponent()
    {
        var ext = new Microsoft.Maui.Controls.Xaml.BindingExtension();
        // The converters the cell templates look up by key.
        Resources = new ResourceDictionary
        {
            { "ClassificationBgConverter", new ClassificationToBackgroundConverter() },
            { "ClassificationFgConverter", new ClassificationToForegroundConverter() },
            { "SeverityToColorConverter", new SeverityToColorConverter() },
            { "SeverityToTextColorConverter", new SeverityToTextColorConverter() },
            { "EmptyToNullConverter", new EmptyToNullConverter() },
            { "IntToBoolConverter", new IntToBoolConverter() },
        };

        // ── Findings grid ─────────────────────────────────────────────────
        var quickFilter = new Entry { Placeholder = "Quick filter", AutomationId = "QuickFilter" };
        quickFilter.TextChanged += (_, e) => OnQuickFilterChanged(quickFilter,
            string.IsNullOrWhiteSpace(e.NewTextValue) ? null : new QuickFilterArgs("*", QuickFilterOperator.Contains, e.NewTextValue.Trim()));

        checklistGrid = new RadDataGrid { AutoGenerateColumns = false, SelectionMode = DataGridSelectionMode.Single, AutomationId = "checklistGrid" };
        checklistGrid.SetBinding(RadDataGrid.ItemsSourceProperty, new Binding(nameof(EditChecklistViewModel.GridItems)));
        checklistGrid.SelectionChanged += OnSelectionChanged;
        checklistGrid.Columns.Add(new DataGridTemplateColumn { HeaderText = "", Width = 44, HeaderContentTemplate = CreateHeaderCheckBoxTemplate(), CellContentTemplate = CreateRowCheckBoxTemplate() });
        checklistGrid.Columns.Add(new DataGridTextColumn { PropertyName = "VulnID", HeaderText = "Vuln ID", Width = 90 });
        checklistGrid.Columns.Add(new DataGridTemplateColumn { HeaderText = "Severity", Width = 90, CellContentTemplate = CreateSeverityTemplate() });
        checklistGrid.Columns.Add(new DataGridTextColumn { PropertyName = "Status", HeaderText = "Status", Width = 110 });
        checklistGrid.Columns.Add(new DataGridTextColumn { PropertyName = "Title", HeaderText = "Title", Width = 260 });
        checklistGrid.Columns.Add(new DataGridTemplateColumn { HeaderText = "Notes", Width = 160, CellContentTemplate = CreateNotesTemplate() });
        checklistGrid.Columns.Add(new DataGridTemplateColumn { HeaderText = "Answers", Width = 70, CellContentTemplate = CreateAnswersCountTemplate() });
        checklistGrid.Columns.Add(new DataGridTextColumn { PropertyName = "Revision", HeaderText = "Revised?", Width = 160 });
        checklistGrid.Columns.Add(new DataGridTextColumn { PropertyName = "IneMassPOAM", HeaderText = "In eMASS POA&M?", Width = 120 });
        checklistGrid.GroupHeaderTemplate = new DataTemplate(() =>
        {
            var label = new Label { FontAttributes = FontAttributes.Bold };
            label.SetBinding(Label.TextProperty, CreateGroupChildItemsBinding(null, "{0} items"));
            return label;
        });

        var gridPane = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }, RowSpacing = 6 };
        gridPane.Add(quickFilter, 0, 0);
        gridPane.Add(checklistGrid, 0, 1);

        // ── Header fields ─────────────────────────────────────────────────
        var form = new VerticalStackLayout { Spacing = 8, Padding = new Thickness(12) };
        var header = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) }, ColumnSpacing = 8 };
        void HeaderRow(string caption, BindingBase binding)
        {
            int row = header.RowDefinitions.Count;
            header.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            header.Add(new Label { Text = caption, FontAttributes = FontAttributes.Bold }, 0, row);
            var value = new Label { LineBreakMode = LineBreakMode.WordWrap };
            value.SetBinding(Label.TextProperty, binding);
            header.Add(value, 1, row);
        }
        HeaderRow("Vuln ID", CreateSelectedVulnIdBinding());
        HeaderRow("Rule ID", CreateSelectedRuleIdBinding());
        HeaderRow("STIG ID", CreateSelectedStigIdBinding());
        HeaderRow("CCI", CreateSelectedCciBinding());
        HeaderRow("Severity", CreateSelectedSeverityBinding());
        HeaderRow("Control", CreateSelectedControlBinding());
        HeaderRow("AP", CreateSelectedApBinding());
        form.Add(header);
        form.Add(Bound(new Editor { AutoSize = Microsoft.Maui.Controls.EditorAutoSizeOption.TextChanges, FontAttributes = FontAttributes.Bold, AutomationId = "Title" }, Editor.TextProperty, fjw(ext)));

        // ── Severity override ─────────────────────────────────────────────
        var overridePanel = new VerticalStackLayout { Spacing = 4 };
        overridePanel.SetBinding(IsVisibleProperty, CreateUseSeverityOverrideBinding());
        var overrideBox = new RadComboBox { Placeholder = "Severity override", AutomationId = "SeverityOverride" };
        overrideBox.SetBinding(RadComboBox.ItemsSourceProperty, CreateSeverityOverrideOptionsBinding());
        overrideBox.SetBinding(RadComboBox.SelectedItemProperty, CreateSelectedSeverityOverrideBinding());
        var justification = new RadEntry { Placeholder = "Justification", AutomationId = "SeverityJustification" };
        justification.SetBinding(RadInputView.TextProperty, CreateSeverityJustificationBinding());
        justification.SetBinding(IsVisibleProperty, CreateIsOverrideReasonVisibleBinding());
        overridePanel.Add(overrideBox);
        overridePanel.Add(justification);
        form.Add(overridePanel);

        // ── Status, finding details, comments ─────────────────────────────
        var status = new RadComboBox { Placeholder = "Status", AutomationId = "Status" };
        status.SetBinding(RadComboBox.ItemsSourceProperty, CreateFindingStatusBinding());
        status.SetBinding(RadComboBox.SelectedItemProperty, CreateSelectedStatusBinding());
        form.Add(Caption("Status"));
        form.Add(status);

        // AI progress while a fill runs, with Cancel for a bulk fill (the bulk popup has closed by then).
        var aiCancel = new Button { Text = "Cancel", AutomationId = "CancelAiFill" };
        aiCancel.SetBinding(Button.CommandProperty, new Binding(nameof(EditChecklistViewModel.CancelAiFillCommand)));
        aiCancel.SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.IsBulkAiFilling)));
        var aiProgress = new HorizontalStackLayout { Spacing = 6, Children = { Bound(new Label(), Label.TextProperty, new Binding(nameof(EditChecklistViewModel.AiProgressText))), aiCancel } };
        aiProgress.SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.IsAiFilling)));
        form.Add(aiProgress);
        form.Add(AiRow("Finding Details", CreateFillFindingDetailsWithAiCommandBinding(), OnAiLinkFindingDetailsClicked));
        form.Add(Bound(new RadEditor { AutoSize = Telerik.Maui.Controls.EditorAutoSizeOption.TextChanges, MinimumHeightRequest = 80, AutomationId = "FindingDetails" }, RadInputView.TextProperty, CreateFindingDetailsBinding()));
        // A result's classification box, shown under the ShowResultClassification rule.
        RadComboBox ClassificationBox(string automationId, BindingBase selected)
        {
            var box = new RadComboBox { Placeholder = "Classification", AutomationId = automationId };
            box.SetBinding(RadComboBox.ItemsSourceProperty, CreateClassificationOptionsBinding());
            box.SetBinding(RadComboBox.SelectedItemProperty, selected);
            box.SetBinding(IsVisibleProperty, CreateShowResultClassificationBinding());
            return box;
        }
        form.Add(ClassificationBox("FindingDetailsClassification", CreateFindingDetailsClassificationBinding()));

        // Comments: edited in the split grid; on a compact layout the expander stands in for it.
        CommentsEditorHost = new ContentView
        {
            Content = Bound(new RadEditor { AutoSize = Telerik.Maui.Controls.EditorAutoSizeOption.TextChanges, MinimumHeightRequest = 80, AutomationId = "Comments" }, RadInputView.TextProperty, CreateCommentsBinding()),
        };
        FormSplitGrid = new Grid { RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) } };
        FormSplitGrid.Add(AiRow("Comments", CreateFillCommentsWithAiCommandBinding(), OnAiLinkCommentsClicked), 0, 0);
        FormSplitGrid.Add(CommentsEditorHost, 0, 1);
        form.Add(FormSplitGrid);
        var compactComments = new ContentView();
        CommentsExpander = new RadExpander { IsVisible = false, Header = Caption("Comments"), Content = compactComments };
        LoadWhenExpanded(compactComments, "ChecklistFormView.CompactComments",
            () => Bound(new RadEditor { AutoSize = Telerik.Maui.Controls.EditorAutoSizeOption.TextChanges }, RadInputView.TextProperty, CreateCommentsBinding()), CommentsExpander);
        form.Add(CommentsExpander);
        form.Add(ClassificationBox("CommentsClassification", new Binding(nameof(EditChecklistViewModel.CommentsClassification))));

        // ── Sections the user can hide ────────────────────────────────────
        form.Add(Section("Notes", fjx(ext), NotesBody(ext)));
        form.Add(Section("Answer File", ShowAnswerFileBinding(ext), AnswersBody(ext)));
        form.Add(Section("Discussion", fkd(ext), Bound(new Label { LineBreakMode = LineBreakMode.WordWrap }, Label.TextProperty, fke(ext))));
        form.Add(Section("Check", fkf(ext), Bound(new Label { LineBreakMode = LineBreakMode.WordWrap }, Label.TextProperty, fkg(ext))));
        form.Add(Section("Fix", fki(ext), Bound(new Label { LineBreakMode = LineBreakMode.WordWrap }, Label.TextProperty, fkj(ext))));
        form.Add(Section("Revision", null, Bound(new Label { LineBreakMode = LineBreakMode.WordWrap }, Label.TextProperty, fkm(ext))));
        form.Add(Section("References", ShowReferencesBinding(ext), Bound(new Label { LineBreakMode = LineBreakMode.WordWrap }, Label.TextProperty, SelectedReferenceTextBinding(ext))));

        var root = new Grid { ColumnDefinitions = { new ColumnDefinition(new GridLength(3, GridUnitType.Star)), new ColumnDefinition(new GridLength(2, GridUnitType.Star)) }, ColumnSpacing = 8 };
        root.Add(gridPane, 0, 0);
        root.Add(new ScrollView { Content = form }, 1, 0);
        Content = root;
    }

    // The notes of the selected check's STIG id: the notes file written to, the draft (added, or saved
    // over the note being edited), a draft from the AI, the status and the list with Edit/Delete.
    private View NotesBody(Microsoft.Maui.Controls.Xaml.BindingExtension ext)
    {
        // The combo shows each notes file by DisplayName and writes the pick back to
        // ActiveNotesFile.
        var file = new RadComboBox { Placeholder = "Notes file", DisplayMemberPath = nameof(LoadedNotesFile.DisplayName), AutomationId = "NotesFile" };
        file.SetBinding(RadComboBox.ItemsSourceProperty, new Binding(nameof(EditChecklistViewModel.NotesFiles)));
        file.SetBinding(RadComboBox.SelectedItemProperty, new Binding(nameof(EditChecklistViewModel.ActiveNotesFile)));
        var save = Bound(new RadButton { Text = "Add Note", AutomationId = "AddOrSaveNote" }, Button.CommandProperty, new Binding(nameof(EditChecklistViewModel.AddOrSaveNoteCommand)));
        // While IsEditingNote is true the trigger changes the caption to "Save Note"; when it
        // turns false the setter is undone and "Add Note" returns.
        save.Triggers.Add(new DataTrigger(typeof(RadButton)) { Binding = new Binding(nameof(EditChecklistViewModel.IsEditingNote)), Value = true, Setters = { new Setter { Property = Button.TextProperty, Value = "Save Note" } } });
        var prompt = new RadComboBox { Placeholder = "Note prompt", DisplayMemberPath = nameof(AiPrompt.Name), AutomationId = "NotePrompt" };
        // The path resolves as AiPrompts.Prompts on the view model; the prompt picker and the
        // draft button share CreateIsAiReadyBinding for visibility.
        prompt.SetBinding(RadComboBox.ItemsSourceProperty, new Binding(nameof(EditChecklistViewModel.AiPrompts) + "." + nameof(STIGreviewerMAUI.Services.AiPromptStore.Prompts)));
        prompt.SetBinding(IsVisibleProperty, CreateIsAiReadyBinding());
        var draft = new RadButton { Text = "✨ Draft with AI", AutomationId = "DraftNoteWithAi" };
        // The view model is looked up at click time, not at build time. With no prompt picked, the
        // first prompt in AiPrompts.Prompts supplies the template.
        draft.Clicked += async (_, _) =>
        {
            if (BindingContext is EditChecklistViewModel vm)
                await vm.GenerateNoteWithAiAsync(((prompt.SelectedItem as AiPrompt) ?? vm.AiPrompts.Prompts[0]).Template);
        };
        draft.SetBinding(IsEnabledProperty, CreateIsAiNotFillingBinding());
        draft.SetBinding(IsVisibleProperty, CreateIsAiReadyBinding());
        // Under the buttons, ItemList shows each note's Note.Text with Edit and Delete.
        return new VerticalStackLayout
        {
            Spacing = 4,
            Children =
            {
                Bound(new Label(), Label.TextProperty, SelectedNotesCountBinding(ext)),
                file,
                Bound(new RadEditor { AutoSize = Telerik.Maui.Controls.EditorAutoSizeOption.TextChanges, MinimumHeightRequest = 60, Placeholder = "Note", AutomationId = "NewNoteText" }, RadInputView.TextProperty, new Binding(nameof(EditChecklistViewModel.NewNoteText))),
                new HorizontalStackLayout { Spacing = 6, Children = { save, prompt, draft } },
                Bound(new Label(), Label.TextProperty, new Binding(nameof(EditChecklistViewModel.NotesStatusText))),
                ItemList(nameof(EditChecklistViewModel.SelectedNotes), () => new Grid
                {
                    ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto) },
                    ColumnSpacing = 6,
                    Children = { Bound(new Label { LineBreakMode = LineBreakMode.WordWrap }, Label.TextProperty, new Binding("Note.Text")) },
                }, ("Edit", "EditNote", nameof(EditChecklistViewModel.EditNoteCommand)), ("Delete", "DeleteNote", nameof(EditChecklistViewModel.DeleteNoteCommand))),
            },
        };
    }

    // The answers of the selected finding in the open answer files, with Edit/Delete, and the draft
    // answer added to the active file or saved over the answer being edited.
    private static View AnswersBody(Microsoft.Maui.Controls.Xaml.BindingExtension ext)
    {
        // HasNoAnswerFiles and HasAnswerFiles choose between the no-file message and the file
        // picker row.
        var none = new Label { Text = "No answer file is open." };
        none.SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.HasNoAnswerFiles)));
        var file = new RadComboBox { Placeholder = "Answer file", DisplayMemberPath = nameof(LoadedAnswerFile.DisplayName), AutomationId = "AnswerFile" };
        file.SetBinding(RadComboBox.ItemsSourceProperty, new Binding(nameof(EditChecklistViewModel.AnswerFiles)));
        file.SetBinding(RadComboBox.SelectedItemProperty, new Binding(nameof(EditChecklistViewModel.ActiveAnswerFile)));
        var close = Bound(new RadButton { Text = "Close", AutomationId = "CloseAnswerFile" }, Button.CommandProperty, new Binding(nameof(EditChecklistViewModel.CloseAnswerFileCommand)));
        // Close gets the active answer file as its parameter, so it acts on the file picked in the
        // combo.
        close.SetBinding(Button.CommandParameterProperty, new Binding(nameof(EditChecklistViewModel.ActiveAnswerFile)));
        var files = new HorizontalStackLayout { Spacing = 6, Children = { file, close } };
        files.SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.HasAnswerFiles)));

        var fields = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) }, ColumnSpacing = 8, RowSpacing = 2 };
        // Each call appends an Auto row, puts the caption in column 0 and the input in column 1,
        // and uses the property path as the input's AutomationId, e.g. "DraftAnswerIndex".
        void Field(string caption, string path, View input, BindableProperty property, string? options = null)
        {
            int row = fields.RowDefinitions.Count;
            fields.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            fields.Add(new Label { Text = caption }, 0, row);
            input.AutomationId = path;
            input.SetBinding(property, new Binding(path));
            // Only the combo-box fields pass an options path; their items come from it, while
            // their selection binds through path.
            if (options != null) input.SetBinding(RadComboBox.ItemsSourceProperty, new Binding(options));
            fields.Add(input, 1, row);
        }
        Field("Answer key", nameof(EditChecklistViewModel.DraftAnswerKeyName), new RadEntry(), RadInputView.TextProperty);
        Field("Index", nameof(EditChecklistViewModel.DraftAnswerIndex), new RadEntry(), RadInputView.TextProperty);
        Field("Expected status", nameof(EditChecklistViewModel.DraftExpectedStatus), new RadComboBox(), RadComboBox.SelectedItemProperty, nameof(EditChecklistViewModel.AnswerExpectedStatusOptions));
        Field("Hostname", nameof(EditChecklistViewModel.DraftAnswerHostname), new RadEntry(), RadInputView.TextProperty);
        Field("Instance", nameof(EditChecklistViewModel.DraftAnswerInstance), new RadEntry(), RadInputView.TextProperty);
        Field("Database", nameof(EditChecklistViewModel.DraftAnswerDatabase), new RadEntry(), RadInputView.TextProperty);
        Field("Site", nameof(EditChecklistViewModel.DraftAnswerSite), new RadEntry(), RadInputView.TextProperty);
        Field("Result hash", nameof(EditChecklistViewModel.DraftAnswerResultHash), new RadEntry(), RadInputView.TextProperty);
        Field("Validation code", nameof(EditChecklistViewModel.DraftValidationCode), new RadEditor(), RadInputView.TextProperty);
        Field("Valid true status", nameof(EditChecklistViewModel.DraftValidTrueStatus), new RadComboBox(), RadComboBox.SelectedItemProperty, nameof(EditChecklistViewModel.AnswerResultStatusOptions));
        Field("Valid true comment", nameof(EditChecklistViewModel.DraftValidTrueComment), new RadEditor(), RadInputView.TextProperty);
        Field("Valid false status", nameof(EditChecklistViewModel.DraftValidFalseStatus), new RadComboBox(), RadComboBox.SelectedItemProperty, nameof(EditChecklistViewModel.AnswerResultStatusOptions));
        Field("Valid false comment", nameof(EditChecklistViewModel.DraftValidFalseComment), new RadEditor(), RadInputView.TextProperty);

        var save = Bound(new RadButton { AutomationId = "AddOrSaveAnswer" }, Button.CommandProperty, new Binding(nameof(EditChecklistViewModel.AddOrSaveAnswerCommand)));
        // Unlike the note button, this caption comes from AddOrSaveAnswerButtonText rather than
        // from a trigger.
        save.SetBinding(Button.TextProperty, new Binding(nameof(EditChecklistViewModel.AddOrSaveAnswerButtonText)));
        var cancel = Bound(new RadButton { Text = "Cancel", AutomationId = "CancelAnswerEdit" }, Button.CommandProperty, new Binding(nameof(EditChecklistViewModel.CancelAnswerEditCommand)));
        cancel.SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.IsEditingAnswer)));
        return new VerticalStackLayout
        {
            Spacing = 4,
            Children =
            {
                none,
                files,
                Bound(new Label(), Label.TextProperty, fkc(ext)),
                ItemList(nameof(EditChecklistViewModel.SelectedAnswers), () =>
                {
                    var answer = new Label { LineBreakMode = LineBreakMode.WordWrap };
                    // Formats one answer line; e.g. key "K", index 2 and expected "Open" give "K
                    // #2 expects Open; valid true: …; valid false: …" with the two summaries
                    // filled in.
                    answer.SetBinding(Label.TextProperty, new MultiBinding
                    {
                        StringFormat = "{0} #{1} expects {2}; valid true: {3}; valid false: {4}",
                        Bindings = { new Binding("Answer.AnswerKeyName"), new Binding("Answer.Index"), new Binding("Answer.ExpectedStatus"), new Binding("Answer.ValidTrueSummary"), new Binding("Answer.ValidFalseSummary") },
                    });
                    // The scope line shows only when the answer's HasScope is true.
                    var scope = Bound(new Label { FontSize = 11 }, Label.TextProperty, new Binding("Answer.ScopeSummary"));
                    scope.SetBinding(IsVisibleProperty, new Binding("Answer.HasScope"));
                    var source = Bound(new Label { FontSize = 11 }, Label.TextProperty, new Binding(nameof(AnswerFileAnswerView.FileDisplayName)));
                    // The item's BindingContext is the answer row, so ShowAnswerSource is read
                    // from the nearest ancestor whose BindingContext is an EditChecklistViewModel.
                    source.SetBinding(IsVisibleProperty, new Binding(nameof(EditChecklistViewModel.ShowAnswerSource), source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(EditChecklistViewModel))));
                    return new Grid
                    {
                        ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto) },
                        ColumnSpacing = 6,
                        Children = { new VerticalStackLayout { Children = { answer, scope, source } } },
                    };
                }, ("Edit", "EditAnswer", nameof(EditChecklistViewModel.EditAnswerCommand)), ("Delete", "DeleteAnswer", nameof(EditChecklistViewModel.DeleteAnswerCommand))),
                fields,
                new HorizontalStackLayout { Spacing = 6, Children = { save, cancel } },
            },
        };
    }

    // A list of the view model's items; each item's grid gets a button per command, which runs the
    // view model's command on the item.
    private static View ItemList(string itemsPath, Func<Grid> createItem, params (string Text, string Name, string Command)[] buttons)
    {
        var list = new VerticalStackLayout { Spacing = 2 };
        BindableLayout.SetItemTemplate(list, new DataTemplate(() =>
        {
            var item = createItem();
            for (int i = 0; i < buttons.Length; i++)
            {
                var button = new RadButton { Text = buttons[i].Text, AutomationId = buttons[i].Name };
                // Inside the template the BindingContext is the item, so the command is found on
                // the nearest ancestor EditChecklistViewModel, while the parameter "." passes the
                // item itself.
                button.SetBinding(Button.CommandProperty, new Binding(buttons[i].Command, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(EditChecklistViewModel))));
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                // Buttons go in columns 1, 2 and so on, because column 0 holds createItem's
                // content; both createItem grids declare two Auto columns for the two buttons
                // passed.
                item.Add(button, i + 1, 0);
            }
            return item;
        }));
        // Items come from itemsPath on the list's inherited BindingContext.
        list.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(itemsPath));
        return list;
    }

    /// <summary>
    /// Returns the same view, so a bound control can be built inline inside an initializer or an
    /// Add call.
    /// </summary>
    private static T Bound<T>(T view, BindableProperty property, BindingBase binding) where T : BindableObject
    {
        view.SetBinding(property, binding);
        return view;
    }

    private static Label Caption(string text) => new() { Text = text, FontAttributes = FontAttributes.Bold, FontSize = 15 };

    // A caption with the AI fill button and the arrow that picks the prompt it uses.
    private static View AiRow(string caption, BindingBase fillCommand, EventHandler onLinkClicked)
    {
        // AutomationIds drop the caption's spaces: "Finding Details" gives "FillFindingDetails"
        // and "PromptSelectorFindingDetails".
        var fill = new Button { Text = "✨ Fill with AI", AutomationId = "Fill" + caption.Replace(" ", "") };
        fill.SetBinding(Button.CommandProperty, fillCommand);
        fill.SetBinding(IsEnabledProperty, CreateIsAiNotFillingBinding());
        // Fill and the prompt arrow show only while CreateIsAiReadyBinding holds; fill is also
        // disabled through CreateIsAiNotFillingBinding.
        fill.SetBinding(IsVisibleProperty, CreateIsAiReadyBinding());
        var link = new Button { Text = "▾", AutomationId = "PromptSelector" + caption.Replace(" ", "") };
        link.Clicked += onLinkClicked;
        link.SetBinding(IsVisibleProperty, CreateIsAiReadyBinding());
        return new HorizontalStackLayout { Spacing = 6, Children = { Caption(caption), fill, link } };
    }

    // A section with a show/hide switch bound to FormSections.
    private static View Section(string title, BindingBase? showBinding, View body)
    {
        // With no show binding, as for Revision, the section has no switch and its body's
        // visibility is left unbound.
        if (showBinding == null) return new VerticalStackLayout { Spacing = 4, Children = { Caption(title), body } };
        var toggle = new Switch { AutomationId = "Show" + title.Replace(" ", "") };
        toggle.SetBinding(Switch.IsToggledProperty, showBinding);
        // The body follows the switch rather than showBinding directly, so switch and body always
        // agree; e.g. "Answer File" gets the switch "ShowAnswerFile".
        body.SetBinding(IsVisibleProperty, new Binding(nameof(Switch.IsToggled), source: toggle));
        return new VerticalStackLayout { Spacing = 4, Children = { new HorizontalStackLayout { Spacing = 8, Children = { Caption(title), toggle } }, body } };
    }

    // Ticking the header box selects every row; a row box adds or removes its row.
    private void OnHeaderCheckboxChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        if (BindingContext is not EditChecklistViewModel vm) return;
        // Only the filtered and sorted rows are set, and a null NewValue counts as unchecked; the
        // count is then taken over GridItems.
        foreach (var row in vm.FilteredAndSortedVulnerabilities) row.IsSelected = e.NewValue == true;
        UpdateCheckedSelection(vm);
    }

    private void OnRowCheckboxChanged(object? sender, IsCheckedChangedEventArgs e)
    {
        if (BindingContext is EditChecklistViewModel vm) UpdateCheckedSelection(vm);
    }

    private void UpdateCheckedSelection(EditChecklistViewModel vm)
    {
        // The count goes both to the view model's selection status and to the grid menu helper,
        // with count > 0 as the has-selection flag; e.g. 3 checked rows give (3, true).
        int count = vm.GridItems.Count(i => i.IsSelected);
        vm.UpdateSelectionStatus(count, count > 0);
        STIGreviewerMAUI.Helpers.GridViewMenuHelper.ReportSelection(checklistGrid, count, count > 0);
    }

    /// <summary>The vuln ids of the checked rows, or of the selected row when none is checked.</summary>
    internal IReadOnlyList<string> GetSelectedVulnIds()
    {
        if (BindingContext is not EditChecklistViewModel vm) return Array.Empty<string>();
        var ids = vm.GridItems.Where(i => i.IsSelected).Select(i => i.VulnID!).ToList();
        // With nothing checked, the selected row's id is used alone; with neither, or with no view
        // model, the list is empty.
        if (ids.Count == 0 && vm.SelectedVulnID != null) ids.Add(vm.SelectedVulnID);
        return ids;
    }
}
