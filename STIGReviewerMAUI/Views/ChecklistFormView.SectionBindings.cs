/*
 * Builds the data bindings for a checklist form. Each static method takes a XAML binding extension
 * and returns a new MAUI Binding whose path is fixed in code. The Converted variants copy only the
 * extension's Converter onto the binding, so a value such as a count can be turned into another
 * type before it reaches its target. Paths are resolved against the view's binding context when
 * the binding is applied.
 */
#pragma warning disable
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistFormView : ContentView
{
	internal static BindingBase SelectedNotesCountConvertedBinding(BindingExtension @extension)
	{
		// The dotted path walks from SelectedNotes to its Count. With three notes, the converter
		// receives 3.
		return new Binding("SelectedNotes.Count") { Converter = @extension.Converter };
	}

	internal static BindingBase SelectedNotesCountBinding(BindingExtension @extension)
	{
		return new Binding("SelectedNotes.Count");
	}

	internal static BindingBase ShowAnswerFileBinding(BindingExtension @extension)
	{
		// Reads the ShowAnswerFile flag on the object held in FormSections, so a target can follow
		// that flag.
		return new Binding("FormSections.ShowAnswerFile");
	}

	internal static BindingBase SelectedAnswersCountConvertedBinding(BindingExtension @extension)
	{
		return new Binding("SelectedAnswers.Count") { Converter = @extension.Converter };
	}

	internal static BindingBase SelectedAnswersCountBinding(BindingExtension @extension)
	{
		return new Binding("SelectedAnswers.Count");
	}

	internal static BindingBase ShowDiscussionBinding(BindingExtension @extension)
	{
		return new Binding("FormSections.ShowDiscussion");
	}

	internal static BindingBase SelectedDiscussionBinding(BindingExtension @extension)
	{
		return new Binding("SelectedDiscussion");
	}

	internal static BindingBase ShowCheckBinding(BindingExtension @extension)
	{
		return new Binding("FormSections.ShowCheck");
	}

	internal static BindingBase SelectedCheckBinding(BindingExtension @extension)
	{
		return new Binding("SelectedCheck");
	}

	internal static BindingBase SelectedCheckAltBinding(BindingExtension @extension)
	{
		// Uses the same path as SelectedCheckBinding, so two targets can follow one property.
		return new Binding("SelectedCheck");
	}

	internal static BindingBase ShowFixBinding(BindingExtension @extension)
	{
		return new Binding("FormSections.ShowFix");
	}

	internal static BindingBase SelectedFixBinding(BindingExtension @extension)
	{
		return new Binding("SelectedFix");
	}

	internal static BindingBase SelectedFixAltBinding(BindingExtension @extension)
	{
		// Uses the same path as SelectedFixBinding.
		return new Binding("SelectedFix");
	}

	internal static BindingBase SelectedRevisionTextConvertedBinding(BindingExtension @extension)
	{
		// The revision text passes through the extension's converter before it reaches the target.
		return new Binding("SelectedRevisionText") { Converter = @extension.Converter };
	}

	internal static BindingBase SelectedRevisionTextBinding(BindingExtension @extension)
	{
		return new Binding("SelectedRevisionText");
	}

	internal static BindingBase ShowReferencesBinding(BindingExtension @extension)
	{
		return new Binding("FormSections.ShowReferences");
	}

	internal static BindingBase SelectedReferenceTextBinding(BindingExtension @extension)
	{
		return new Binding("SelectedReferenceText");
	}
}
