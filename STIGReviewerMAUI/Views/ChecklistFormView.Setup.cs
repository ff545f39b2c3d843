using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using System.Text.Json;
using STIGreviewerMAUI.ViewModels;
using Telerik.Maui.Controls.DataGrid;
using Telerik.Maui.Controls;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using STIGreviewerMAUI.Helpers;
using CommunityToolkit.Mvvm.Messaging;
using System.Runtime.CompilerServices;
using STIGreviewerMAUI.Services;
#if MACCATALYST
using UIKit;
#endif
using STIGreviewerMAUI.Views;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistFormView : ContentView
{
    private class GridState
    {
        public List<ColumnState> ColumnStates { get; set; } = new();
    }

    private class ColumnState
    {
        public string PropertyName { get; set; } = string.Empty;
        public bool IsVisible { get; set; }
        public double Width { get; set; }
        public int DisplayIndex { get; set; }  
    }

    // The selection count observer is wired once in the constructor; here the last selected row
    // becomes the finding shown in the form.
    private void OnSelectionChanged(object? sender, EventArgs e)
    {
        if (BindingContext is EditChecklistViewModel vm)
        {
            vm.SelectedEditGridItem = checklistGrid.SelectedItems.LastOrDefault() as VelriLio.Core.Models.GridItemModel ?? vm.SelectedEditGridItem;
        }
    }

    private void ScrollToSelectedVuln(object? sender, string vulnId)
    {
        if (BindingContext is EditChecklistViewModel vm)
        {
            var itemToScroll = vm.FilteredAndSortedVulnerabilities.FirstOrDefault(v => string.Equals(v.VulnID, vulnId, StringComparison.OrdinalIgnoreCase));
            if (itemToScroll != null)
            {
                Dispatcher.Dispatch(() =>
                {
                    checklistGrid.ScrollItemIntoView(itemToScroll);
                });
            }
        }
    }

    // Called when a column is changed by the user. Column is null on initial load (when grid state is first loaded).
    private void OnGridStateChanged(object? sender, string e, DataGridColumn? column)
    {
        if (column == null)
        {
            return; // Ignore initial state load, since that will cause an immediate save of the same state we just loaded.
        }
        if (BindingContext is EditChecklistViewModel vm && (sender is RadDataGrid grid))
        {
            var propName = (column as DataGridTypedColumn)?.PropertyName;
            if (string.IsNullOrEmpty(propName))
            {
                propName = column.HeaderText; // Best-effort fallback
            }
            if (string.IsNullOrEmpty(propName))
            {
                return;
            }
            var state = new GridState();
            foreach (var col in grid.Columns)
            {
                var colName = (col as DataGridTypedColumn)?.PropertyName;
                if (string.IsNullOrEmpty(colName))
                {
                    colName = col.HeaderText; // Best-effort fallback
                }
                if (string.IsNullOrEmpty(colName))
                {
                    continue;
                }
                state.ColumnStates.Add(new ColumnState
                {
                    PropertyName = colName,
                    IsVisible = col.IsVisible,
                    Width = col.Width,
                    DisplayIndex = grid.Columns.IndexOf(col)
                });
            }

            vm.GridState = JsonSerializer.Serialize(state);
        }   
    }

    // Creates the host's content the first time the expander is opened.
    private static void LoadWhenExpanded(ContentView host, string perfLabel, Func<View> factory, RadExpander expander)
    {
        void Load()
        {
            if (host.Content != null)
            {
                return;
            }
            using (PerfLog.Measure(perfLabel))
            {
                host.Content = factory();
            }
        }

        if (expander.IsExpanded)
        {
            Load();
            return;
        }

        PropertyChangedEventHandler? handler = null;
        handler = (_, e) =>
        {
            if (e.PropertyName != "IsExpanded" || !expander.IsExpanded)
            {
                return;
            }
            expander.PropertyChanged -= handler;
            Load();
        };
        expander.PropertyChanged += handler;
    }

    // Cell template for classification values: coloured background, bold centred text.
    private DataTemplate CreateClassificationCellTemplate()
    {
        return new DataTemplate(() =>
        {
            var cell = new Grid
            {
                Padding = new Thickness(8, 4)
            };
            cell.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding(".", converter: FindResource("ClassificationBgConverter") as IValueConverter));

            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, new Binding("."));
            label.SetBinding(Label.TextColorProperty,
                new Binding(".", converter: FindResource("ClassificationFgConverter") as IValueConverter));

            cell.Children.Add(label);
            return cell;
        });
    }

    private object? FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }
        if (Application.Current?.Resources.TryGetValue(key, out value) == true)
        {
            return value;
        }
        return null;
    }

    public ChecklistFormView()
    {
        PerfLog.Mark($"ChecklistFormView.ctor START");
        // Builds the XAML-defined controls; named elements are null before this.
        InitializeComponent();
        PerfLog.Mark($"ChecklistFormView.ctor InitializeComponent DONE");

        STIGreviewerMAUI.Helpers.GridViewMenuHelper.WireSelectionObserver(checklistGrid, (count, hasSelection) =>
        {
            if (BindingContext is EditChecklistViewModel selectionVm)
            {
                selectionVm.UpdateSelectionStatus(count, hasSelection);
            }
            STIGreviewerMAUI.Helpers.GridViewMenuHelper.ReportSelection(checklistGrid, count, hasSelection);
        });

        EditChecklistViewModel? boundVm = null;
        BindingContextChanged += (_, _) =>
        {
            if (boundVm != null)
            {
                boundVm.RequestScrollToSelectedVuln -= ScrollToSelectedVuln;
            }
            boundVm = BindingContext as EditChecklistViewModel;
            if (BindingContext is EditChecklistViewModel vm)
            {
                vm.RequestScrollToSelectedVuln += ScrollToSelectedVuln;
                PerfLog.Mark($"ChecklistFormView BindingContext attached");
            }
        };

        PerfLog.Mark($"ChecklistFormView.ctor DONE");
    }

    internal void FocusCommentsEditor()
    {
        FormSplitGrid.IsVisible = true;
        CommentsExpander.IsVisible = false;
        CommentsEditorHost.Focus();
    }

    internal void CollapseCommentsEditorOnCompact()
    {
        if (FormSplitGrid.IsVisible)
        {
            FormSplitGrid.IsVisible = false;
            CommentsExpander.IsVisible = true;
        }
    }
}
