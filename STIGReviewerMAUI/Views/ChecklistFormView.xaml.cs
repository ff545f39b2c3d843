namespace STIGreviewerMAUI.Views
{
    /// <summary>
    /// ChecklistFormView
    /// </summary>
    public partial class ChecklistFormView : ContentView
    {
        /// <summary>
        /// On quick filter changed
        /// </summary>
        /// <param name="sender">Object, the sender</param>
        /// <param name="args">The args</param>
        private void OnQuickFilterChanged(object sender, VelriLio.Core.Models.QuickFilterArgs? args)
        {
            // The grid filter runs before the view-model check, so the grid is filtered even when
            // the binding context is not an EditChecklistViewModel.
            STIGreviewerMAUI.Helpers.QuickFilterHelper.Apply(this.checklistGrid, args);
            if (this.BindingContext is STIGreviewerMAUI.ViewModels.EditChecklistViewModel viewModel)
            {
                // A null args means the filter was cleared; any non-null args counts as an active
                // filter.
                viewModel.HasSearchFilter = args != null;
                // Raised after HasSearchFilter is set so bindings read the new value.
                viewModel.NotifyFilterPropertiesChanged();
                viewModel.ApplyTreeFilter(args);
            }
        }

        /// <summary>
        /// On ai link finding details clicked
        /// </summary>
        /// <param name="sender">Object, the sender</param>
        /// <param name="e">The e</param>
        private void OnAiLinkFindingDetailsClicked(object sender, System.EventArgs e)
            => ShowAiPromptPicker(sender as View, "FindingDetails");

        /// <summary>
        /// On ai link comments clicked
        /// </summary>
        /// <param name="sender">Object, the sender</param>
        /// <param name="e">The e</param>
        private void OnAiLinkCommentsClicked(object sender, System.EventArgs e)
            => ShowAiPromptPicker(sender as View, "Comments");

        /// <summary>
        /// Show ai prompt picker
        /// </summary>
        /// <param name="anchor">The anchor</param>
        /// <param name="target">The target</param>
        private void ShowAiPromptPicker(View? anchor, string target)
        {
            // Without an EditChecklistViewModel as binding context, the click does nothing and no
            // picker opens.
            if (this.BindingContext is STIGreviewerMAUI.ViewModels.EditChecklistViewModel viewModel)
            {
                STIGreviewerMAUI.Views.AiPromptLinkPicker.Show(anchor, viewModel, target);
            }
        }
    }
}
