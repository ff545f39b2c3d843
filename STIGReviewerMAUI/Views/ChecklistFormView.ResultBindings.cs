/*
 * Builds MAUI bindings for the checklist form's status, AI-assist, finding-details, classification
 * and comments controls. Each path comes from nameof on an EditChecklistViewModel member, so
 * renaming that property changes the path with it. No source is set, so each binding resolves
 * against the BindingContext of the element it is applied to.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using STIGreviewerMAUI.Models;
using STIGreviewerMAUI.ViewModels;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistFormView : ContentView
{
    // Status selection
    internal static BindingBase CreateFindingStatusBinding() =>
        new Binding(nameof(EditChecklistViewModel.FindingStatus));

    /// <summary>
    /// A null converter, the default, leaves the SelectedStatus value unconverted.
    /// </summary>
    internal static BindingBase CreateSelectedStatusBinding(IValueConverter? converter = null) =>
        new Binding(nameof(EditChecklistViewModel.SelectedStatus)) { Converter = converter };

    // Item template for string entries
    internal static BindingBase CreateItemBinding(IValueConverter? converter = null) =>
        new Binding(".") { Converter = converter };

    // AI assistant state
    internal static BindingBase CreateIsAiReadyBinding() =>
        new Binding(nameof(EditChecklistViewModel.IsAiReady));

    /// <summary>
    /// Every call returns a fresh Binding instance rather than a shared one.
    /// </summary>
    internal static BindingBase CreateIsAiNotFillingBinding() =>
        new Binding(nameof(EditChecklistViewModel.IsAiNotFilling));

    // Finding details
    internal static BindingBase CreateFillFindingDetailsWithAiCommandBinding() =>
        new Binding(nameof(EditChecklistViewModel.FillFindingDetailsWithAiCommand));

    /// <summary>
    /// No Mode is set, so the target property's default binding mode applies.
    /// </summary>
    internal static BindingBase CreateFindingDetailsBinding() =>
        new Binding(nameof(EditChecklistViewModel.FindingDetails));

    // Result classification
    internal static BindingBase CreateShowResultClassificationBinding() =>
        new Binding(nameof(EditChecklistViewModel.ShowResultClassification));

    /// <summary>
    /// Same path-plus-optional-converter pattern as the status binding.
    /// </summary>
    internal static BindingBase CreateFindingDetailsClassificationBinding(IValueConverter? converter = null) =>
        new Binding(nameof(EditChecklistViewModel.FindingDetailsClassification)) { Converter = converter };

    /// <summary>
    /// Path only, with no converter option.
    /// </summary>
    internal static BindingBase CreateClassificationOptionsBinding() =>
        new Binding(nameof(EditChecklistViewModel.ClassificationOptions));

    // Comments
    internal static BindingBase CreateFillCommentsWithAiCommandBinding() =>
        new Binding(nameof(EditChecklistViewModel.FillCommentsWithAiCommand));

    /// <summary>
    /// Like the finding-details binding, the mode comes from the target property.
    /// </summary>
    internal static BindingBase CreateCommentsBinding() =>
        new Binding(nameof(EditChecklistViewModel.Comments));
}
