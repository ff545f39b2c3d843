/*
 * Builds the import popup's whole visual tree in code and stores the controls that other members
 * of this class read or change in fields. The layout has three rows: a scrolling options area, the
 * row grid, and a footer. The options area holds a title bar, a hidden warning banner, the import
 * and update option cards, and a row-count summary. Checkbox IsChecked bindings show or hide each
 * option's sub-controls. Checkbox, segment, grid and button events are wired to handlers elsewhere
 * in this class. Every field stays null until InitializeComponent runs, so it must run before
 * anything touches them.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace STIGreviewerMAUI.Views;

public partial class ImportCKLCKLBPopup : ContentView
{
    // ── Named elements ────────────────────────────────────────────────────
    private RadBorder           rootBorder           = null!;
    private ScrollView          optionsScroll        = null!;
    private Label               titleLabel           = null!;
    /// <summary>
    /// Starts hidden; lblMatchWarning inside it supplies the text once it is shown.
    /// </summary>
    private RadBorder           warningBanner        = null!;
    private Label               lblMatchWarning      = null!;
    private RadCheckBox         chkImportStatus      = null!;
    private RadCheckBox         chkStatusOpen        = null!;
    private RadCheckBox         chkStatusNotAFinding = null!;
    private RadCheckBox         chkStatusNA          = null!;
    /// <summary>
    /// Only Not Reviewed starts unchecked among the status filters; the other three start checked.
    /// </summary>
    private RadCheckBox         chkStatusNotReviewed = null!;
    /// <summary>
    /// Shares one Grid cell with panelTestResult, which starts hidden, so the two panels overlay
    /// each other and visibility decides which one shows.
    /// </summary>
    private VerticalStackLayout panelFindingDetails  = null!;
    private RadCheckBox         chkImportFindingDetails = null!;
    private RadSegmentedControl segFindingDetails    = null!;
    private VerticalStackLayout panelTestResult      = null!;
    private RadCheckBox         chkImportTestResult  = null!;
    /// <summary>
    /// Index 0 picks "Finding Details" from DestinationItems; segToolResultDest starts at 1, which
    /// is "Comments".
    /// </summary>
    private RadSegmentedControl segTestResultDest    = null!;
    private RadSegmentedControl segTestResultMode    = null!;
    private VerticalStackLayout panelComments        = null!;
    private RadCheckBox         chkImportComments    = null!;
    private RadSegmentedControl segComments          = null!;
    /// <summary>
    /// Overlays panelComments in the same cell and starts hidden, in the same way as
    /// panelTestResult.
    /// </summary>
    private VerticalStackLayout panelToolResult      = null!;
    private RadCheckBox         chkImportToolResult  = null!;
    private RadSegmentedControl segToolResultDest    = null!;
    private RadSegmentedControl segToolResultMode    = null!;
    /// <summary>
    /// All four update filters start checked.
    /// </summary>
    private RadCheckBox         chkUpdateOpen        = null!;
    private RadCheckBox         chkUpdateNotAFinding = null!;
    private RadCheckBox         chkUpdateNA          = null!;
    private RadCheckBox         chkUpdateNotReviewed = null!;
    private Label               lblTotalCount        = null!;
    /// <summary>
    /// Starts hidden, while lblTotalCount and the hint stay visible.
    /// </summary>
    private Label               lblSelectedCount     = null!;
    private Label               lblSelectionHint     = null!;
    /// <summary>
    /// Grid selection is off, so rows are picked only through the checkbox template column.
    /// </summary>
    private RadDataGrid         importGrid           = null!;
    /// <summary>
    /// Kept as fields, unlike the Status, Finding Details and Comments columns, which are added
    /// without being stored.
    /// </summary>
    private DataGridTextColumn  colVulnID            = null!;
    private DataGridTextColumn  colRuleID            = null!;
    private DataGridTextColumn  colSTIGID            = null!;
    private DataGridTextColumn  colTitle             = null!;
    private Label               lblImportMode        = null!;
    /// <summary>
    /// Starts labelled "Import All Rows".
    /// </summary>
    private RadButton           btnImport            = null!;

    // ── Layout ────────────────────────────────────────────────────────────
    private void InitializeComponent()
    {
        // ── Title bar ─────────────────────────────────────────────────────
        titleLabel = OnSurfaceLabel(18, "Import CKL / CKLB");
        titleLabel.FontAttributes    = FontAttributes.Bold;
        titleLabel.VerticalOptions   = LayoutOptions.Center;

        var closeButton = new RadButton
        {
            Text            = "✕",
            WidthRequest    = 40,
            HeightRequest   = 40,
            BackgroundColor = Colors.Transparent,
            FontSize        = 20,
            BorderThickness = new Thickness(0),
        };
        closeButton.Clicked += OnCancelClicked;

        var titleBar = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            Padding           = new Thickness(20, 12, 8, 0),
        };
        titleBar.Add(titleLabel, 0);
        titleBar.Add(closeButton, 1);

        // ── Match warning banner ──────────────────────────────────────────
        var warningIcon = new Label { Text = "⚠", FontSize = 16, VerticalOptions = LayoutOptions.Start };
        warningIcon.SetDynamicResource(Label.TextColorProperty, "RadWarningColor");

        lblMatchWarning = new Label
        {
            FontSize        = 12,
            VerticalOptions = LayoutOptions.Start,
            LineBreakMode   = LineBreakMode.WordWrap,
        };
        lblMatchWarning.SetDynamicResource(Label.TextColorProperty, "RadWarningOnSubtleColor");

        var warningContent = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            ColumnSpacing     = 10,
        };
        warningContent.Add(warningIcon, 0);
        warningContent.Add(lblMatchWarning, 1);

        warningBanner = new RadBorder
        {
            IsVisible       = false,
            Margin          = new Thickness(12, 8, 12, 0),
            Padding         = new Thickness(12, 10),
            CornerRadius    = new Thickness(6),
            BorderThickness = new Thickness(1),
            Content         = warningContent,
        };
        warningBanner.SetDynamicResource(RadBorder.BorderColorProperty, "RadWarningColor");
        warningBanner.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadWarningSubtleColor");

        var header = new VerticalStackLayout { Spacing = 0, Children = { titleBar, warningBanner } };

        // ── Import options: status ────────────────────────────────────────
        chkImportStatus      = new RadCheckBox { IsChecked = true };
        chkStatusOpen        = new RadCheckBox { IsChecked = true };
        chkStatusNotAFinding = new RadCheckBox { IsChecked = true };
        chkStatusNA          = new RadCheckBox { IsChecked = true };
        chkStatusNotReviewed = new RadCheckBox { IsChecked = false };

        var statusFilters = new VerticalStackLayout
        {
            Spacing  = 10,
            Margin   = new Thickness(12, 4, 0, 0),
            Children =
            {
                CheckRow(chkStatusOpen,        "Open"),
                CheckRow(chkStatusNotAFinding, "Not a Finding"),
                CheckRow(chkStatusNA,          "Not Applicable"),
                CheckRow(chkStatusNotReviewed, "Not Reviewed"),
            },
        };
        statusFilters.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChecked", source: chkImportStatus));

        var statusColumn = new VerticalStackLayout
        {
            Spacing  = 10,
            Margin   = new Thickness(0, 0, 24, 8),
            Children = { CardHeading("Import Status"), CheckRow(chkImportStatus, "Import Status"), statusFilters },
        };
        FlexLayout.SetBasis(statusColumn, new FlexBasis(220, false));
        FlexLayout.SetGrow(statusColumn, 1);

        // ── Import options: finding details / test result ─────────────────
        chkImportFindingDetails = new RadCheckBox { IsChecked = true };
        chkImportFindingDetails.IsCheckedChanged += OnImportOptionChecked;

        segFindingDetails = Segment(0);
        segFindingDetails.Margin = new Thickness(0, 4, 0, 0);
        segFindingDetails.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChecked", source: chkImportFindingDetails));
        segFindingDetails.ItemsSource = MergeModeItems();

        panelFindingDetails = new VerticalStackLayout
        {
            Spacing  = 10,
            Children = { CardHeading("Finding Details"), CheckRow(chkImportFindingDetails, "Import Finding Details"), segFindingDetails },
        };

        chkImportTestResult = new RadCheckBox { IsChecked = true };
        chkImportTestResult.IsCheckedChanged += OnImportOptionChecked;

        segTestResultDest = Segment(0);
        segTestResultDest.SelectionChanged += OnImportOptionChanged;
        segTestResultDest.ItemsSource = DestinationItems();

        segTestResultMode = Segment(0);
        segTestResultMode.ItemsSource = MergeModeItems();

        var testResultOptions = new VerticalStackLayout
        {
            Spacing  = 8,
            Margin   = new Thickness(0, 4, 0, 0),
            Children = { SubLabel("Destination"), segTestResultDest, SubLabel("Merge Mode"), segTestResultMode },
        };
        testResultOptions.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChecked", source: chkImportTestResult));

        panelTestResult = new VerticalStackLayout
        {
            IsVisible = false,
            Spacing   = 10,
            Children  = { CardHeading("Test Result (message)"), CheckRow(chkImportTestResult, "Import Test Result"), testResultOptions },
        };

        var findingDetailsCell = new Grid
        {
            Margin   = new Thickness(0, 0, 24, 8),
            Children = { panelFindingDetails, panelTestResult },
        };
        FlexLayout.SetBasis(findingDetailsCell, new FlexBasis(240, false));
        FlexLayout.SetGrow(findingDetailsCell, 1);

        // ── Import options: comments / tool result ────────────────────────
        chkImportComments = new RadCheckBox { IsChecked = true };
        chkImportComments.IsCheckedChanged += OnImportOptionChecked;

        segComments = Segment(0);
        segComments.Margin = new Thickness(0, 4, 0, 0);
        segComments.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChecked", source: chkImportComments));
        segComments.ItemsSource = MergeModeItems();

        panelComments = new VerticalStackLayout
        {
            Spacing  = 10,
            Children = { CardHeading("Comments"), CheckRow(chkImportComments, "Import Comments"), segComments },
        };

        chkImportToolResult = new RadCheckBox { IsChecked = true };
        chkImportToolResult.IsCheckedChanged += OnImportOptionChecked;

        segToolResultDest = Segment(1);
        segToolResultDest.SelectionChanged += OnImportOptionChanged;
        segToolResultDest.ItemsSource = DestinationItems();

        segToolResultMode = Segment(0);
        segToolResultMode.ItemsSource = MergeModeItems();

        var toolResultOptions = new VerticalStackLayout
        {
            Spacing  = 8,
            Margin   = new Thickness(0, 4, 0, 0),
            Children = { SubLabel("Destination"), segToolResultDest, SubLabel("Merge Mode"), segToolResultMode },
        };
        toolResultOptions.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChecked", source: chkImportToolResult));

        panelToolResult = new VerticalStackLayout
        {
            IsVisible = false,
            Spacing   = 10,
            Children  = { CardHeading("Tool Result (tool / time / result)"), CheckRow(chkImportToolResult, "Import Tool Result"), toolResultOptions },
        };

        var commentsCell = new Grid
        {
            Margin   = new Thickness(0, 0, 0, 8),
            Children = { panelComments, panelToolResult },
        };
        FlexLayout.SetBasis(commentsCell, new FlexBasis(240, false));
        FlexLayout.SetGrow(commentsCell, 1);

        var importOptions = new FlexLayout
        {
            Wrap     = FlexWrap.Wrap,
            Children = { statusColumn, findingDetailsCell, commentsCell },
        };

        // ── Update options ────────────────────────────────────────────────
        chkUpdateOpen        = new RadCheckBox { IsChecked = true };
        chkUpdateNotAFinding = new RadCheckBox { IsChecked = true };
        chkUpdateNA          = new RadCheckBox { IsChecked = true };
        chkUpdateNotReviewed = new RadCheckBox { IsChecked = true };

        var updateNote = OnSurfaceLabel(12, "Only update checklist items with these statuses:");
        updateNote.Opacity = 0.75;

        var updateOptions = new VerticalStackLayout
        {
            Spacing  = 6,
            Children =
            {
                updateNote,
                new HorizontalStackLayout
                {
                    Spacing  = 20,
                    Children =
                    {
                        CheckRow(chkUpdateOpen,        "Open"),
                        CheckRow(chkUpdateNotAFinding, "Not a Finding"),
                        CheckRow(chkUpdateNA,          "Not Applicable"),
                        CheckRow(chkUpdateNotReviewed, "Not Reviewed"),
                    },
                },
            },
        };

        // ── Row count summary ─────────────────────────────────────────────
        lblTotalCount = OnSurfaceLabel(12);
        lblTotalCount.VerticalOptions = LayoutOptions.Center;

        lblSelectedCount = OnSurfaceLabel(12);
        lblSelectedCount.FontAttributes  = FontAttributes.Bold;
        lblSelectedCount.IsVisible       = false;
        lblSelectedCount.VerticalOptions = LayoutOptions.Center;

        lblSelectionHint = OnSurfaceLabel(11, "Check rows to import only those; leave all unchecked to apply options to all rows.");
        lblSelectionHint.Opacity         = 0.6;
        lblSelectionHint.VerticalOptions = LayoutOptions.Center;

        var summaryBar = new Border
        {
            Margin          = new Thickness(12, 2, 12, 2),
            Padding         = new Thickness(12, 6),
            StrokeThickness = 1,
            StrokeShape     = new RoundRectangle { CornerRadius = new CornerRadius(4) },
            Content         = new HorizontalStackLayout
            {
                Spacing           = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions   = LayoutOptions.Center,
                Children          = { lblTotalCount, lblSelectedCount, lblSelectionHint },
            },
        };
        summaryBar.SetDynamicResource(Border.StrokeProperty, "BorderColor");
        summaryBar.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadBaseColor");

        // ── Scrollable options area ───────────────────────────────────────
        var optionsGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
            },
        };
        optionsGrid.Add(header, 0, 0);
        optionsGrid.Add(SectionHeader("IMPORT OPTIONS", new Thickness(12, 8, 12, 2)), 0, 1);
        optionsGrid.Add(OptionsCard(importOptions), 0, 2);
        optionsGrid.Add(SectionHeader("UPDATE OPTIONS", new Thickness(12, 8, 12, 2)), 0, 3);
        optionsGrid.Add(OptionsCard(updateOptions), 0, 4);
        optionsGrid.Add(SectionHeader("ROWS TO IMPORT", new Thickness(12, 8, 12, 0)), 0, 5);
        optionsGrid.Add(summaryBar, 0, 6);

        optionsScroll = new ScrollView { Content = optionsGrid };

        // ── Import grid ───────────────────────────────────────────────────
        importGrid = new RadDataGrid
        {
            Margin              = new Thickness(12, 0, 12, 0),
            SelectionMode       = DataGridSelectionMode.None,
            AutoGenerateColumns = false,
            UserEditMode        = DataGridUserEditMode.None,
            UserGroupMode       = DataGridUserGroupMode.Enabled,
            UserFilterMode      = DataGridUserFilterMode.Enabled,
            UserSortMode        = DataGridUserSortMode.Multiple,
            SearchSettings      = new DataGridSearchSettings
            {
                SearchPanelVisibilityMode = DataGridSearchPanelVisibilityMode.AlwaysVisible,
                SearchTrigger             = DataGridSearchTrigger.TextChanged,
                TextMatchMode             = DataGridSearchTextMatchMode.Contains,
                ApplyFilter               = false,
            },
            GroupHeaderTemplate = new DataTemplate(CreateGroupHeader),
        };
        if (Application.Current is { } app &&
            app.Resources.TryGetValue("GroupingPanelChipTemplate", out var chipTemplate))
            importGrid.SetValue(RadDataGrid.GroupingPanelItemTemplateProperty, chipTemplate);
        importGrid.DataBindingComplete += OnDataBindingComplete;

        var selectColumn = new DataGridTemplateColumn
        {
            HeaderText     = "",
            Width          = 44,
            SizeMode       = DataGridColumnSizeMode.Fixed,
            CanUserGroup   = false,
            CanUserFilter  = false,
            CanUserSort    = false,
            CanUserReorder = false,
            HeaderContentTemplate = new DataTemplate(() =>
            {
                var headerCheckBox = GridCheckBox();
                headerCheckBox.IsCheckedChanged += OnHeaderCheckboxChanged;
                return new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions   = LayoutOptions.Fill,
                    Padding           = new Thickness(12, 0, 0, 0),
                    Children          = { headerCheckBox },
                };
            }),
            CellContentTemplate = new DataTemplate(() =>
            {
                var rowCheckBox = GridCheckBox();
                rowCheckBox.IsCheckedChanged += OnRowCheckboxChanged;
                return new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions   = LayoutOptions.Fill,
                    Children          = { rowCheckBox },
                };
            }),
        };

        colVulnID = new DataGridTextColumn { PropertyName = "VulnID", HeaderText = "Vuln ID", Width = 80 };
        colRuleID = new DataGridTextColumn { PropertyName = "RuleID", HeaderText = "Rule ID", Width = 160 };
        colSTIGID = new DataGridTextColumn { PropertyName = "STIGID", HeaderText = "STIG ID", Width = 160 };
        colTitle  = new DataGridTextColumn { PropertyName = "Title",  HeaderText = "Title",   Width = 260 };

        importGrid.Columns.Add(selectColumn);
        importGrid.Columns.Add(colVulnID);
        importGrid.Columns.Add(colRuleID);
        importGrid.Columns.Add(colSTIGID);
        importGrid.Columns.Add(colTitle);
        importGrid.Columns.Add(new DataGridTextColumn { PropertyName = "Status",           HeaderText = "Status",          Width = 110 });
        importGrid.Columns.Add(new DataGridTextColumn { PropertyName = "Finding Details",  HeaderText = "Finding Details", Width = 200 });
        importGrid.Columns.Add(new DataGridTextColumn { PropertyName = "Finding Comments", HeaderText = "Comments",        Width = 200 });

        // ── Footer ────────────────────────────────────────────────────────
        lblImportMode = OnSurfaceLabel(12);
        lblImportMode.FontAttributes  = FontAttributes.Italic;
        lblImportMode.Opacity         = 0.65;
        lblImportMode.VerticalOptions = LayoutOptions.Center;

        var cancelButton = new RadButton { Text = "Cancel", WidthRequest = 100, HeightRequest = 40 };
        cancelButton.Clicked += OnCancelClicked;

        btnImport = new RadButton { Text = "Import All Rows", WidthRequest = 160, HeightRequest = 40 };
        btnImport.Clicked += OnImportClicked;

        var footer = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            Margin            = new Thickness(20, 10, 20, 16),
        };
        footer.Add(lblImportMode, 0);
        footer.Add(new HorizontalStackLayout { Spacing = 10, Children = { cancelButton, btnImport } }, 1);

        // ── Root ──────────────────────────────────────────────────────────
        var layout = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto) },
        };
        layout.Add(optionsScroll, 0, 0);
        layout.Add(importGrid, 0, 1);
        layout.Add(footer, 0, 2);

        rootBorder = new RadBorder
        {
            MaximumWidthRequest = 1150,
            HorizontalOptions   = LayoutOptions.Fill,
            HeightRequest       = 920,
            CornerRadius        = new Thickness(8),
            BorderThickness     = new Thickness(1),
            Content             = layout,
        };
        rootBorder.SetDynamicResource(RadBorder.BorderColorProperty, "BorderColor");
        rootBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadAppSurfaceColor");

        Content = rootBorder;
    }

    // ── Layout helpers ────────────────────────────────────────────────────

    private static string[] MergeModeItems() => ["Replace", "Prepend", "Append"];

    /// <summary>
    /// Order sets the segment indexes: 0 is Finding Details and 1 is Comments.
    /// </summary>
    private static string[] DestinationItems() => ["Finding Details", "Comments"];

    /// <summary>
    /// A null text leaves Text unset. The colour is a dynamic resource, so it follows theme
    /// changes.
    /// </summary>
    private static Label OnSurfaceLabel(double fontSize, string? text = null)
    {
        var label = new Label { FontSize = fontSize };
        if (text is not null)
            label.Text = text;
        label.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceColor");
        return label;
    }

    private static Label CardHeading(string text)
    {
        var label = OnSurfaceLabel(13, text);
        label.FontAttributes = FontAttributes.Bold;
        return label;
    }

    private static Label SubLabel(string text)
    {
        var label = OnSurfaceLabel(11, text);
        label.Opacity = 0.7;
        return label;
    }

    /// <summary>
    /// Sets the given checkbox's VerticalOptions and places it in a new row. A view can have only
    /// one parent, so each checkbox goes through here once.
    /// </summary>
    private static HorizontalStackLayout CheckRow(RadCheckBox checkBox, string text)
    {
        checkBox.VerticalOptions = LayoutOptions.Center;
        var label = OnSurfaceLabel(12, text);
        label.VerticalOptions = LayoutOptions.Center;
        return new HorizontalStackLayout
        {
            Spacing         = 8,
            VerticalOptions = LayoutOptions.Center,
            Children        = { checkBox, label },
        };
    }

    /// <summary>
    /// Sets only the starting index; the caller assigns ItemsSource and any margin afterwards.
    /// </summary>
    private static RadSegmentedControl Segment(int selectedIndex) => new()
    {
        MaximumWidthRequest = 230,
        HeightRequest       = 34,
        HorizontalOptions   = LayoutOptions.Fill,
        SelectedIndex       = selectedIndex,
    };

    /// <summary>
    /// The bold label sits in an Auto column, and a 1-unit faint line fills the Star column to the
    /// right edge.
    /// </summary>
    private static Grid SectionHeader(string text, Thickness margin)
    {
        var label = OnSurfaceLabel(11, text);
        label.FontAttributes  = FontAttributes.Bold;
        label.VerticalOptions = LayoutOptions.Center;

        var line = new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.Center, Opacity = 0.2 };
        line.SetDynamicResource(BoxView.ColorProperty, "RadOnSurfaceColor");

        var header = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            Margin            = margin,
            ColumnSpacing     = 8,
        };
        header.Add(label, 0);
        header.Add(line, 1);
        return header;
    }

    private static RadBorder OptionsCard(View content)
    {
        var card = new RadBorder
        {
            Margin          = new Thickness(12, 0, 12, 4),
            Padding         = new Thickness(16, 14, 16, 18),
            CornerRadius    = new Thickness(6),
            BorderThickness = new Thickness(1),
            Content         = content,
        };
        card.SetDynamicResource(RadBorder.BorderColorProperty, "BorderColor");
        card.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadSurfaceColor");
        return card;
    }

    /// <summary>
    /// Each template invocation gets a new instance, so header and row cells never share a
    /// checkbox.
    /// </summary>
    private static RadCheckBox GridCheckBox()
    {
        var checkBox = new RadCheckBox
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions   = LayoutOptions.Center,
        };
        checkBox.SetDynamicResource(VisualElement.StyleProperty, "GridCheckBoxStyle");
        return checkBox;
    }

    /// <summary>
    /// Invoked through the GroupHeaderTemplate for each group header. Bindings resolve against that
    /// header's context, so a group with 12 children shows its key followed by "(12 items)".
    /// </summary>
    private static View CreateGroupHeader()
    {
        var keyLabel = new Label
        {
            FontAttributes  = FontAttributes.Bold,
            FontSize        = 13,
            VerticalOptions = LayoutOptions.Center,
        };
        keyLabel.SetBinding(Label.TextProperty, new Binding("Group.Key"));
        keyLabel.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceColor");

        var countLabel = new Label
        {
            FontSize        = 12,
            Opacity         = 0.7,
            VerticalOptions = LayoutOptions.Center,
        };
        countLabel.SetBinding(Label.TextProperty, new Binding("Group.ChildItems.Count", stringFormat: "({0} items)"));
        countLabel.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceColor");

        return new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing     = 8,
            Padding     = new Thickness(4, 0),
            Children    = { keyLabel, countLabel },
        };
    }
}
