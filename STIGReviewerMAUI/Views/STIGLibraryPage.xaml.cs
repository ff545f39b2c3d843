/*
 * Builds the STIG library page in code: option checkboxes and combo boxes bound to the view model,
 * a selectable library grid with toolbars, a file drop overlay, and a busy overlay that covers the
 * content while the view model reports busy.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Layouts;
using STIGreviewerMAUI.Behaviors;
using STIGreviewerMAUI.Converters;
using VelriLio.Maui.DataGridKit;
using VelriLio.Maui.DataGridKit.Toolbar;
using VelriLio.Maui.DataGridKit.ToolTips;
using VelriLio.Maui.DragDrop.Controls;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.Data;
using Telerik.Maui.Controls.DataGrid;
using DynamicResource = Microsoft.Maui.Controls.Internals.DynamicResource;
using NameScope = Microsoft.Maui.Controls.Internals.NameScope;

namespace STIGreviewerMAUI.Views;

public partial class STIGLibraryPage     : ContentPage
{
    private DataGridToolbar gridToolbar;
    private RadToolbar gridToolbarRight;
    private RadDataGrid stigLibraryGrid;
    private DataGridCheckboxSelectionBehavior selectionBehavior;
    private DragDropOverlay FileDropOverlay;

    /// <summary>
    /// The local Resources dictionary is replaced before any FindResource call, because lookups try
    /// it first and then fall back to application resources.
    /// </summary>
    private void InitializeComponent()
    {
        var invertedBoolConverter = new InvertedBoolConverter();
        var classificationBgConverter = new ClassificationToBackgroundConverter();
        var classificationFgConverter = new ClassificationToForegroundConverter();

        Resources = new ResourceDictionary
        {
            { "InvertedBoolConverter", invertedBoolConverter },
            { "ClassificationBgConverter", classificationBgConverter },
            { "ClassificationFgConverter", classificationFgConverter }
        };

        Resources.Add("RemoveSelectedToolbarButtonViewStyle", CreateToolbarButtonStyle("Click to remove selected STIGs from the library"));
        var autoCreateSelectedStyle = CreateToolbarButtonStyle("Click to create checklists for selected STIGs");
        Resources.Add("AutoCreateSelectedToolbarButtonViewStyle", autoCreateSelectedStyle);
        var removeOutdatedStyle = CreateToolbarButtonStyle("Click to remove older versions and releases of STIGs");
        Resources.Add("RemoveOutdatedToolbarButtonViewStyle", removeOutdatedStyle);

        Title = "STIG Library";

        // Header
        var addStigsButton = new RadButton
        {
            Text = "Add STIGs (XML\\ZIP)",
            Style = FindResource("PrimarySubtleButtonStyle") as Style
        };
        addStigsButton.SetBinding(Button.CommandProperty, "AddSTIGsCommand");
        ToolTipProperties.SetText(addStigsButton, "Select one or more STIG XML or ZIP files");

        var introLayout = new VerticalStackLayout
        {
            Spacing = 10,
            Padding = new Thickness(10),
            Children =
            {
                new Label
                {
                    Text = "Load DISA STIG XML to create new CKLs/CKLBs, update existing CKLs/CKLBs, and check CKL/CKLB STIG versions",
                    FontSize = 18,
                    FontAttributes = FontAttributes.Bold
                },
                new HorizontalStackLayout
                {
                    Spacing = 10,
                    Margin = new Thickness(0, 15, 0, 0),
                    Children = { addStigsButton }
                }
            }
        };
        var headerBorder = new RadBorder { Content = introLayout };

        var rootGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        rootGrid.Add(headerBorder, 0, 0);

        // Checklist options
        var optionsGrid = new Grid
        {
            Margin = new Thickness(0, 0, 0, 10),
            ColumnSpacing = 10,
            RowSpacing = 20,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };

        var autoSaveRow = CreateOptionRow(
            "AutoSaveChecklists",
            "Choose the folder where new checklists will be automatically saved",
            "Automatically save new checklists ");
        autoSaveRow.Margin = new Thickness(0, 0, 10, 4);

        var browseButton = new RadButton { Text = "Browse" };
        browseButton.SetBinding(Button.CommandProperty, "BrowseAutoCreatePathCommand");

        var autoCreatePathComboBox = new RadComboBox
        {
            Placeholder = "Choose a save folder...",
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center
        };
        autoCreatePathComboBox.SetBinding(RadComboBox.ItemsSourceProperty, "RecentAutoCreatePaths");
        autoCreatePathComboBox.SetBinding(RadComboBox.SelectedItemProperty, "AutoCreatePath", BindingMode.TwoWay);

        var autoCreatePathGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            },
            ColumnSpacing = 8,
            Margin = new Thickness(0, 0, 0, 4)
        };
        FlexLayout.SetGrow(autoCreatePathGrid, 0);
        FlexLayout.SetBasis(autoCreatePathGrid, new FlexBasis(680, false));
        FlexLayout.SetShrink(autoCreatePathGrid, 1);
        autoCreatePathGrid.Add(browseButton, 0);
        autoCreatePathGrid.Add(autoCreatePathComboBox, 1);

        var autoSaveFlex = new FlexLayout
        {
            Wrap = FlexWrap.Wrap,
            AlignItems = FlexAlignItems.Center,
            Margin = new Thickness(0, 15, 0, 0),
            Children = { autoSaveRow, autoCreatePathGrid }
        };
        Grid.SetColumnSpan(autoSaveFlex, 3);
        optionsGrid.Add(autoSaveFlex, 0, 0);

        var checklistTypeComboBox = new RadComboBox { WidthRequest = 130 };
        checklistTypeComboBox.SetBinding(RadComboBox.SelectedItemProperty, "ChecklistType", BindingMode.TwoWay);
        checklistTypeComboBox.ItemsSource = new[] { "CKLB", "CKL" };

        var classificationComboBox = new RadComboBox { BackgroundColor = Colors.Transparent };
        classificationComboBox.SetBinding(RadComboBox.SelectedItemProperty, "DefaultClassification", BindingMode.TwoWay);
        classificationComboBox.SetBinding(RadComboBox.ItemsSourceProperty, "ClassificationValues");
        classificationComboBox.SetBinding(RadComboBox.TextColorProperty, "DefaultClassification", converter: classificationFgConverter);
        classificationComboBox.ItemTemplate = new DataTemplate(() =>
        {
            var itemGrid = new Grid { Padding = new Thickness(8, 4) };
            itemGrid.SetBinding(VisualElement.BackgroundColorProperty, ".", converter: classificationBgConverter);

            var itemLabel = new Label { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center };
            itemLabel.SetBinding(Label.TextProperty, ".");
            itemLabel.SetBinding(Label.TextColorProperty, ".", converter: classificationFgConverter);

            itemGrid.Add(itemLabel);
            return itemGrid;
        });

        var classificationBorder = new RadBorder
        {
            WidthRequest = 175,
            HorizontalOptions = LayoutOptions.Start,
            Padding = new Thickness(0),
            Content = classificationComboBox
        };
        classificationBorder.SetBinding(VisualElement.BackgroundColorProperty, "DefaultClassification", converter: classificationBgConverter);

        var checklistOptionsFlex = new FlexLayout
        {
            Wrap = FlexWrap.Wrap,
            AlignItems = FlexAlignItems.Center,
            JustifyContent = FlexJustify.SpaceBetween,
            Children =
            {
                new HorizontalStackLayout
                {
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 4),
                    Children =
                    {
                        new Label { Text = "Checklist Type:", VerticalOptions = LayoutOptions.Center },
                        checklistTypeComboBox
                    }
                },
                new HorizontalStackLayout
                {
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 0, 4),
                    Children =
                    {
                        new Label { Text = "Default Classification:", VerticalOptions = LayoutOptions.Center },
                        classificationBorder
                    }
                }
            }
        };
        Grid.SetColumnSpan(checklistOptionsFlex, 3);
        optionsGrid.Add(checklistOptionsFlex, 0, 4);

        var separateChecklistsRow = CreateOptionRow(
            "CreateSeparateChecklists",
            "Creates a separate checklist file for each selected STIG. If disabled, all selected STIGs will be included in a single checklist",
            "Create one checklist per selected STIG");
        Grid.SetColumnSpan(separateChecklistsRow, 3);
        optionsGrid.Add(separateChecklistsRow, 0, 1);

        var hostInfoRow = CreateOptionRow(
            "AskForHostInfo",
            "Prompts for host information (hostname, IP address, MAC address, etc.) when creating new checklists",
            "Prompt for host information");
        Grid.SetColumnSpan(hostInfoRow, 3);
        optionsGrid.Add(hostInfoRow, 0, 2);

        var loadNewChecklistsRow = CreateOptionRow(
            "LoadNewChecklistsOnCreation",
            "Automatically loads newly created checklists after they are generated",
            "Load new checklists after creation");
        Grid.SetColumnSpan(loadNewChecklistsRow, 3);
        optionsGrid.Add(loadNewChecklistsRow, 0, 3);

        // Library grid
        selectionBehavior = new DataGridCheckboxSelectionBehavior();
        stigLibraryGrid = new RadDataGrid
        {
            AutoGenerateColumns = false,
            UserEditMode = DataGridUserEditMode.Cell,
            RowHeight = 35,
            GridLinesVisibility = GridLinesVisibility.Both,
            SelectionMode = DataGridSelectionMode.Multiple,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            ShowGroupHeaderAggregates = true,
            AutoExpandGroups = false,
            ShowColumnFooters = false,
            ShowGroupFooters = false,
            UserGroupMode = DataGridUserGroupMode.Enabled,
            UserFilterMode = DataGridUserFilterMode.Enabled,
            UserSortMode = DataGridUserSortMode.Multiple,
            SearchSettings = new DataGridSearchSettings
            {
                SearchPanelVisibilityMode = DataGridSearchPanelVisibilityMode.ShownWhenSearchIsActive,
                SearchTrigger = DataGridSearchTrigger.TextChanged,
                TextMatchMode = DataGridSearchTextMatchMode.Contains,
                ApplyFilter = false
            }
        };
        stigLibraryGrid.SetValue(GridPersistence.KeyProperty, GridStateKey);
        stigLibraryGrid.SetValue(GridCellToolTips.ColumnsProperty, "Title, STIGReleaseInfo, Filename, BenchmarkId");
        stigLibraryGrid.SetBinding(RadDataGrid.ItemsSourceProperty, "StigLibraryItems");
        stigLibraryGrid.SetDynamicResource(VisualElement.StyleProperty, "BaseDataGridStyle");
        stigLibraryGrid.SetValue(RadDataGrid.GroupingPanelItemTemplateProperty, FindResource("GroupingPanelChipTemplate"));
        stigLibraryGrid.Behaviors.Add(selectionBehavior);

        var selectColumn = new DataGridTemplateColumn
        {
            HeaderText = "",
            Width = 40,
            SizeMode = DataGridColumnSizeMode.Fixed,
            CanUserGroup = false,
            CanUserFilter = false,
            CanUserSort = false,
            CanUserReorder = false,
            CanUserEdit = false,
            IsFrozen = true,
            HeaderContentTemplate = new DataTemplate(() =>
            {
                var headerCheckBox = new RadCheckBox();
                var headerCheckBoxLayout = new HorizontalStackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(12, 0, 0, 0)
                };
                var headerScope = new NameScope();
                NameScope.SetNameScope(headerCheckBoxLayout, headerScope);
                ((Microsoft.Maui.Controls.Internals.INameScope)headerScope).RegisterName("headerCheckBox", headerCheckBox);

                headerCheckBox.SetDynamicResource(VisualElement.StyleProperty, "GridCheckBoxStyle");
                headerCheckBox.IsCheckedChanged += OnHeaderCheckboxChanged;
                headerCheckBoxLayout.Children.Add(headerCheckBox);
                return headerCheckBoxLayout;
            }),
            CellContentTemplate = new DataTemplate(() =>
            {
                var rowCheckBox = new RadCheckBox
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                rowCheckBox.SetBinding(RadCheckBox.IsCheckedProperty, "IsSelected", BindingMode.TwoWay);
                rowCheckBox.SetDynamicResource(VisualElement.StyleProperty, "GridCheckBoxStyle");
                rowCheckBox.IsCheckedChanged += OnRowCheckboxChanged;
                return rowCheckBox;
            })
        };
        stigLibraryGrid.Columns.Add(selectColumn);

        var createColumn = new DataGridTemplateColumn
        {
            HeaderText = "Create",
            Width = 65,
            CanUserEdit = false,
            CanUserFilter = false,
            CanUserSort = false
        };
        createColumn.AggregateDescriptors.Add(new PropertyAggregateDescriptor
        {
            PropertyName = "STIGId",
            Function = KnownFunction.Count,
            Caption = "Total Records: "
        });
        createColumn.CellContentTemplate = new DataTemplate(() =>
        {
            var cellGrid = new Grid
            {
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            var createTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            createTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.CreateChecklistCommand", source: stigLibraryGrid));
            createTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            cellGrid.GestureRecognizers.Add(createTap);

            var plusBorder = new RadBorder
            {
                Padding = new Thickness(0),
                HeightRequest = 22,
                WidthRequest = 22,
                BorderThickness = new Thickness(1),
                CornerRadius = new Thickness(11),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = true
            };
            plusBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadOnAppSurfaceColorAlpha4");
            plusBorder.SetDynamicResource(RadBorder.BorderColorProperty, "RadBorderColor");

            var plusLabel = new Label
            {
                Text = "+",
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                InputTransparent = true
            };
            plusLabel.SetDynamicResource(Label.TextColorProperty, "RadOnAppSurfaceColor");

            plusBorder.Content = plusLabel;
            cellGrid.Add(plusBorder);
            return cellGrid;
        });
        stigLibraryGrid.Columns.Add(createColumn);

        stigLibraryGrid.Columns.Add(new DataGridTextColumn
        {
            PropertyName = "STIGId",
            HeaderText = "STIGID",
            Width = 150,
            CanUserEdit = false,
            CanUserGroup = true,
            CanUserFilter = true,
            CanUserSort = true
        });
        stigLibraryGrid.Columns.Add(new DataGridTextColumn
        {
            PropertyName = "Title",
            HeaderText = "Title",
            Width = 300,
            CanUserEdit = false,
            CanUserGroup = true,
            CanUserFilter = true,
            CanUserSort = true
        });
        stigLibraryGrid.Columns.Add(new DataGridTextColumn
        {
            PropertyName = "Version",
            HeaderText = "Version",
            Width = 80,
            CanUserEdit = false,
            CanUserGroup = true,
            CanUserFilter = true,
            CanUserSort = true
        });
        stigLibraryGrid.Columns.Add(new DataGridTextColumn
        {
            PropertyName = "Release",
            HeaderText = "Release",
            Width = 80,
            CanUserEdit = false,
            CanUserGroup = true,
            CanUserFilter = true,
            CanUserSort = true
        });
        stigLibraryGrid.Columns.Add(new DataGridDateColumn
        {
            PropertyName = "STIGReleaseDate",
            HeaderText = "STIG Release Date",
            CellContentFormat = "{0:dd MMM yyyy}",
            Width = 130,
            CanUserEdit = false
        });
        stigLibraryGrid.Columns.Add(new DataGridTextColumn
        {
            PropertyName = "STIGReleaseInfo",
            HeaderText = "STIG Release Info",
            Width = 200,
            CanUserEdit = false
        });
        stigLibraryGrid.Columns.Add(new DataGridDateColumn
        {
            PropertyName = "Date",
            HeaderText = "Date",
            CellContentFormat = "{0:yyyy-MM-dd}",
            Width = 100,
            CanUserEdit = false
        });
        stigLibraryGrid.Columns.Add(new DataGridTextColumn
        {
            PropertyName = "Filename",
            HeaderText = "Filename",
            Width = 200,
            CanUserEdit = false,
            CanUserGroup = true,
            CanUserFilter = true,
            CanUserSort = true
        });
        stigLibraryGrid.Columns.Add(new DataGridTextColumn
        {
            PropertyName = "BenchmarkId",
            HeaderText = "DC Identifier",
            Width = 100,
            CanUserEdit = false,
            IsVisible = false
        });

        // Grid toolbars
        var removeSelectedItem = new ButtonToolbarItem { Text = "Remove" };
        removeSelectedItem.Clicked += OnRemoveSelectedClicked;
        removeSelectedItem.SetValue(Telerik.Maui.Controls.ToolbarItem.StyleProperty, FindResource("RemoveSelectedToolbarButtonViewStyle"));

        var createSelectedItem = new ButtonToolbarItem { Text = "Create" };
        createSelectedItem.Clicked += OnCreateSelectedClicked;
        createSelectedItem.SetValue(Telerik.Maui.Controls.ToolbarItem.StyleProperty, autoCreateSelectedStyle);

        var selectedActionsItem = new GroupToolbarItem();
        selectedActionsItem.Items.Add(removeSelectedItem);
        selectedActionsItem.Items.Add(createSelectedItem);

        gridToolbar = new DataGridToolbar();
        gridToolbar.SetValue(DataGridToolbar.AssociatedDataGridProperty, stigLibraryGrid);
        gridToolbar.SetValue(DataGridToolbar.ActionItemProperty, selectedActionsItem);

        var removeOutdatedItem = new ButtonToolbarItem { Text = "Remove Outdated STIGs" };
        removeOutdatedItem.SetBinding(ButtonToolbarItem.CommandProperty, "RemoveOutdatedSTIGsCommand");
        removeOutdatedItem.SetBinding(Telerik.Maui.Controls.ToolbarItem.IsVisibleProperty, "HasOutdatedItems");
        removeOutdatedItem.SetValue(Telerik.Maui.Controls.ToolbarItem.StyleProperty, removeOutdatedStyle);

        gridToolbarRight = new RadToolbar
        {
            OverflowMode = ToolbarOverflowMode.None,
            ItemSpacing = 6
        };
        gridToolbarRight.Items.Add(removeOutdatedItem);

        var toolbarGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        toolbarGrid.Add(gridToolbar, 0);
        toolbarGrid.Add(gridToolbarRight, 1);

        // Drop target
        FileDropOverlay = new DragDropOverlay { InputTransparent = true };
        FileDropOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsBusy", converter: invertedBoolConverter);
        FileDropOverlay.SetValue(DragDropOverlay.AllowedExtensionsProperty, ".xml,.zip");
        FileDropOverlay.SetBinding(DragDropOverlay.ShowInitialOverlayProperty, "HasNoFiles");
        FileDropOverlay.SetValue(DragDropOverlay.DropPromptTextProperty, "Drop files or folders here to load");
        FileDropOverlay.SetValue(DragDropOverlay.InitialPromptTextProperty, "Drag and drop files or folders here to load, or use the options above");
        FileDropOverlay.FilesDropped += OnFilesDropped;

        var dropGesture = new DropGestureRecognizer { AllowDrop = true };
        dropGesture.DragOver += OnDragOver;
        dropGesture.DragLeave += OnDragLeave;
        dropGesture.Drop += OnDrop;

        var dropGrid = new Grid();
        dropGrid.GestureRecognizers.Add(dropGesture);
        dropGrid.Add(stigLibraryGrid);
        dropGrid.Add(FileDropOverlay);

        var gridBorder = new RadBorder
        {
            Padding = new Thickness(0),
            Content = dropGrid
        };

        var libraryGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        libraryGrid.Add(toolbarGrid, 0, 0);
        libraryGrid.Add(gridBorder, 0, 1);

        // Busy overlay
        var busyIndicator = new RadBusyIndicator
        {
            IsBusy = true,
            AnimationContentWidthRequest = 250,
            AnimationContentHeightRequest = 250
        };
        busyIndicator.SetDynamicResource(RadBusyIndicator.AnimationContentColorProperty, "PrimaryColor");

        var busyMessageLabel = new Label { HorizontalOptions = LayoutOptions.Center };
        busyMessageLabel.SetBinding(Label.TextProperty, "BusyMessage");

        var busyCard = new RadBorder
        {
            WidthRequest = 300,
            HeightRequest = 300,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            BorderThickness = new Thickness(1),
            CornerRadius = new Thickness(10),
            Content = new VerticalStackLayout
            {
                Spacing = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Children = { busyIndicator, busyMessageLabel }
            }
        };
        busyCard.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");
        busyCard.SetDynamicResource(RadBorder.BorderColorProperty, "BorderColor");

        var busyOverlay = new Grid();
        Grid.SetRowSpan(busyOverlay, 4);
        busyOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
        busyOverlay.SetDynamicResource(VisualElement.BackgroundColorProperty, "OverlayBackground");
        busyOverlay.Add(busyCard);

        var contentGrid = new Grid
        {
            Padding = new Thickness(10),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        contentGrid.Add(optionsGrid, 0, 0);
        contentGrid.Add(libraryGrid, 0, 1);
        contentGrid.Add(busyOverlay, 0, 0);

        rootGrid.Add(contentGrid, 0, 1);
        Content = rootGrid;

        Style CreateToolbarButtonStyle(string toolTip)
        {
            var style = new Style(typeof(ButtonToolbarItemView))
            {
                BasedOn = FindResource("ToolbarButtonItemStyle") as Style
            };
            style.Setters.Add(new Setter { Property = ToolTipProperties.TextProperty, Value = toolTip });
            style.Setters.Add(new Setter { Property = LabelToolbarItemView.DisplayOptionsProperty, Value = ToolbarItemDisplayOptions.Text });
            style.Setters.Add(new Setter { Property = RadBorderContentView.BackgroundColorProperty, Value = new DynamicResource("RadBaseEmphasisColor") });
            style.Setters.Add(new Setter { Property = LabelToolbarItemView.TextColorProperty, Value = new DynamicResource("RadSecondaryOnSubtleColor") });
            style.Setters.Add(new Setter { Property = RadBorderContentView.CornerRadiusProperty, Value = new Thickness(4) });
            return style;
        }

        Grid CreateOptionRow(string isCheckedPath, string toolTip, string text)
        {
            var row = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                ColumnSpacing = 10,
                VerticalOptions = LayoutOptions.Center
            };

            var checkBox = new RadCheckBox { VerticalOptions = LayoutOptions.Center };
            checkBox.SetBinding(RadCheckBox.IsCheckedProperty, isCheckedPath);
            ToolTipProperties.SetText(checkBox, toolTip);

            var label = new Label
            {
                Text = text,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };

            row.Add(checkBox, 0);
            row.Add(label, 1);
            return row;
        }

        object? FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources.TryGetValue(key, out value) == true)
                return value;
            return null;
        }
    }
}
