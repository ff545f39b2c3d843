// Stand-in for Telerik UI for MAUI (not served here): data grid columns.
using System.Collections.ObjectModel;
using Telerik.Maui.Controls.Data;

namespace Telerik.Maui.Controls.DataGrid;

/// <summary>A grid column; its state properties are bindable and raise PropertyChanged.</summary>
public abstract class DataGridColumn : Element
{
    public static readonly BindableProperty HeaderTextProperty = Bp.Of<DataGridColumn, string?>(nameof(HeaderText));
    public static readonly BindableProperty IsVisibleProperty = Bp.Of<DataGridColumn, bool>(nameof(IsVisible), true);
    public static readonly BindableProperty IsFrozenProperty = Bp.Of<DataGridColumn, bool>(nameof(IsFrozen));
    public static readonly BindableProperty WidthProperty = Bp.Of<DataGridColumn, double>(nameof(Width));
    public static readonly BindableProperty SizeModeProperty = Bp.Of<DataGridColumn, DataGridColumnSizeMode>(nameof(SizeMode), DataGridColumnSizeMode.Stretch);
    public static readonly BindableProperty NameProperty = Bp.Of<DataGridColumn, string?>(nameof(Name));
    public static readonly BindableProperty CellContentTemplateProperty = Bp.Of<DataGridColumn, DataTemplate?>(nameof(CellContentTemplate));
    public static readonly BindableProperty HeaderContentTemplateProperty = Bp.Of<DataGridColumn, DataTemplate?>(nameof(HeaderContentTemplate));
    public static readonly BindableProperty CellDecorationStyleProperty = Bp.Of<DataGridColumn, Style?>(nameof(CellDecorationStyle));
    public static readonly BindableProperty HeaderStyleProperty = Bp.Of<DataGridColumn, Style?>(nameof(HeaderStyle));
    public static readonly BindableProperty CanUserEditProperty = Bp.Of<DataGridColumn, bool>(nameof(CanUserEdit), true);
    public static readonly BindableProperty CanUserFilterProperty = Bp.Of<DataGridColumn, bool>(nameof(CanUserFilter), true);
    public static readonly BindableProperty CanUserGroupProperty = Bp.Of<DataGridColumn, bool>(nameof(CanUserGroup), true);
    public static readonly BindableProperty CanUserSortProperty = Bp.Of<DataGridColumn, bool>(nameof(CanUserSort), true);
    public static readonly BindableProperty CanUserReorderProperty = Bp.Of<DataGridColumn, bool>(nameof(CanUserReorder), true);

    public string? HeaderText { get => (string?)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
    public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
    public bool IsFrozen { get => (bool)GetValue(IsFrozenProperty); set => SetValue(IsFrozenProperty, value); }
    public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    public DataGridColumnSizeMode SizeMode { get => (DataGridColumnSizeMode)GetValue(SizeModeProperty); set => SetValue(SizeModeProperty, value); }
    public string? Name { get => (string?)GetValue(NameProperty); set => SetValue(NameProperty, value); }
    public DataTemplate? CellContentTemplate { get => (DataTemplate?)GetValue(CellContentTemplateProperty); set => SetValue(CellContentTemplateProperty, value); }
    public DataTemplate? HeaderContentTemplate { get => (DataTemplate?)GetValue(HeaderContentTemplateProperty); set => SetValue(HeaderContentTemplateProperty, value); }
    public Style? CellDecorationStyle { get => (Style?)GetValue(CellDecorationStyleProperty); set => SetValue(CellDecorationStyleProperty, value); }
    public Style? HeaderStyle { get => (Style?)GetValue(HeaderStyleProperty); set => SetValue(HeaderStyleProperty, value); }
    public bool CanUserEdit { get => (bool)GetValue(CanUserEditProperty); set => SetValue(CanUserEditProperty, value); }
    public bool CanUserFilter { get => (bool)GetValue(CanUserFilterProperty); set => SetValue(CanUserFilterProperty, value); }
    public bool CanUserGroup { get => (bool)GetValue(CanUserGroupProperty); set => SetValue(CanUserGroupProperty, value); }
    public bool CanUserSort { get => (bool)GetValue(CanUserSortProperty); set => SetValue(CanUserSortProperty, value); }
    public bool CanUserReorder { get => (bool)GetValue(CanUserReorderProperty); set => SetValue(CanUserReorderProperty, value); }

    /// <summary>The grid the column belongs to (set when it is added to RadDataGrid.Columns).</summary>
    public RadDataGrid? DataGrid { get; internal set; }
}

/// <summary>Column bound to a property of the row item.</summary>
public abstract class DataGridTypedColumn : DataGridColumn
{
    public static readonly BindableProperty PropertyNameProperty = Bp.Of<DataGridTypedColumn, string?>(nameof(PropertyName));
    public static readonly BindableProperty CellContentFormatProperty = Bp.Of<DataGridTypedColumn, string?>(nameof(CellContentFormat));

    public string? PropertyName { get => (string?)GetValue(PropertyNameProperty); set => SetValue(PropertyNameProperty, value); }
    public string? CellContentFormat { get => (string?)GetValue(CellContentFormatProperty); set => SetValue(CellContentFormatProperty, value); }
}

public class DataGridTextColumn : DataGridTypedColumn
{
}

public class DataGridDateColumn : DataGridTypedColumn
{
}

/// <summary>Column whose cells come from CellContentTemplate.</summary>
public class DataGridTemplateColumn : DataGridColumn
{
    public ObservableCollection<AggregateDescriptorBase> AggregateDescriptors { get; } = new();
}
