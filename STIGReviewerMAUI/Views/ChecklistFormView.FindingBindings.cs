/*
 * Builds the bindings used by the checklist form. Each call returns a new Binding with no explicit
 * source, so it resolves against the BindingContext of the element it is applied to. The
 * finding-detail paths are built with nameof from EditChecklistViewModel members, so a renamed
 * view-model property fails to compile instead of silently breaking a binding.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Telerik.Maui.Controls.DataGrid;
using STIGreviewerMAUI.ViewModels;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistFormView : ContentView
{
    // Rows of a data grid group, shown in the group header.
    internal static BindingBase CreateGroupChildItemsBinding(IValueConverter? converter, string? stringFormat)
    {
        // nameof on a nested member yields only the last name, "ChildItems", so the path is joined
        // by hand into "Group.ChildItems". When both are given, the converter runs first and
        // stringFormat formats its output.
        return new Binding(nameof(GroupHeaderContext.Group) + "." + nameof(GroupHeaderContext.Group.ChildItems),
            converter: converter,
            stringFormat: stringFormat);
    }

    internal static BindingBase CreateSelectedVulnIdBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SelectedVulnID));
    }

    internal static BindingBase CreateSelectedRuleIdBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SelectedRuleID));
    }

    internal static BindingBase CreateSelectedCciBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SelectedCCI));
    }

    internal static BindingBase CreateSelectedStigIdBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SelectedSTIGID));
    }

    // The severity is bound several times, partly through a converter (e.g. for its color).
    internal static BindingBase CreateSelectedSeverityBinding(IValueConverter? converter = null)
    {
        // With the default null converter, the raw SelectedSeverity value reaches the target.
        return new Binding(nameof(EditChecklistViewModel.SelectedSeverity), converter: converter);
    }

    internal static BindingBase CreateUseSeverityOverrideBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.UseSeverityOverride));
    }

    internal static BindingBase CreateSeverityOverrideOptionsBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SeverityOverrideOptions));
    }

    internal static BindingBase CreateSelectedSeverityOverrideBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SelectedSeverityOverride));
    }

    internal static BindingBase CreateIsOverrideReasonVisibleBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.IsOverrideReasonVisible));
    }

    internal static BindingBase CreateSeverityJustificationBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SeverityJustification));
    }

    internal static BindingBase CreateSelectedControlBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SelectedControl));
    }

    internal static BindingBase CreateSelectedApBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SelectedAP));
    }

    internal static BindingBase CreateSelectedTitleBinding()
    {
        return new Binding(nameof(EditChecklistViewModel.SelectedTitle));
    }

    internal static BindingBase CreateShowNotesBinding()
    {
        // Only "FormSections" comes from nameof. The ".ShowNotes" segment is a literal, so the
        // compiler does not check it. Renaming that property breaks the binding at run time, not
        // at build time.
        return new Binding(nameof(EditChecklistViewModel.FormSections) + ".ShowNotes");
    }
}
