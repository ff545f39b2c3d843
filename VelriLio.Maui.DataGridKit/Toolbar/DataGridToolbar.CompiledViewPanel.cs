/*
 * Builds the view-options panel in code and returns it as a new control tree on each call. A
 * "View" section holds two switch rows, and a "Groups" section holds two switches and a numeric
 * input for minimum group size. Each control binds to a path under "ViewOptions." on the element
 * named "toolbarRoot", which is found through root. Rows come from CreateRow, which places a label
 * in a star-width column. CreateSwitchRow adds a Switch in the auto-width column beside that
 * label. Colors come from dynamic resources, so a theme change restyles the panel without
 * rebuilding it.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls;

namespace VelriLio.Maui.DataGridKit.Toolbar;

public partial class DataGridToolbar : ContentView
{
    private sealed partial class ViewPanelTemplate
    {
        internal object LoadDataTemplate()
        {
            // Every binding below names this element as its explicit source, so the "ViewOptions."
            // paths resolve against it rather than against the panel's own BindingContext.
            object toolbarRoot = root.FindByName("toolbarRoot");

            var panel = new VerticalStackLayout
            {
                Padding = new Thickness(14, 10),
                Spacing = 10,
                MinimumWidthRequest = 260
            };
            // A dynamic resource rather than a fixed color, so the background follows the
            // "RadSurfaceColor" entry whenever that resource is replaced.
            panel.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadSurfaceColor");

            panel.Children.Add(CreateHeader("View"));

            Grid autoFitRow = CreateSwitchRow("Auto-fit row height", toolbarRoot, "ViewOptions.AutoFitRowHeight");
            // Visibility is bound separately from the switch's value, so the option can be hidden
            // while its value stays bound two-way.
            autoFitRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewOptions.ShowRowHeightOption", source: toolbarRoot));
            panel.Children.Add(autoFitRow);

            Grid detailsRow = CreateSwitchRow("Open details on row click", toolbarRoot, "ViewOptions.DetailsOnRowClick");
            detailsRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewOptions.ShowDetailsOnClickOption", source: toolbarRoot));
            panel.Children.Add(detailsRow);

            var groups = new VerticalStackLayout { Spacing = 8 };
            // One binding shows or hides the whole groups section, including the separator, header
            // and explanatory note.
            groups.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewOptions.ShowGroupSizeOption", source: toolbarRoot));

            var separator = new BoxView { HeightRequest = 1 };
            separator.SetDynamicResource(BoxView.ColorProperty, "RadBorderColor");
            groups.Children.Add(separator);

            groups.Children.Add(CreateHeader("Groups"));

            groups.Children.Add(CreateSwitchRow("Duplicates only (2+)", toolbarRoot, "ViewOptions.DuplicatesOnly"));

            Grid minimumRow = CreateRow("Minimum group size");
            var minimumInput = new RadNumericInput
            {
                WidthRequest = 120,
                VerticalOptions = LayoutOptions.Center
            };
            // Column 1 is the Auto-width column created by CreateRow, so the input sits to the
            // right of the label.
            Grid.SetColumn(minimumInput, 1);
            // The limits are set before the two-way binding is attached, so the control already
            // has its 1 to 99 range with step 1 when the first bound value arrives.
            minimumInput.SetValue(RadNumericInput.MinimumProperty, 1d);
            minimumInput.SetValue(RadNumericInput.MaximumProperty, 99d);
            minimumInput.SetValue(RadNumericInput.StepProperty, 1d);
            minimumInput.SetBinding(RadNumericInput.ValueProperty, new Binding("ViewOptions.MinimumGroupSizeValue", BindingMode.TwoWay, source: toolbarRoot));
            minimumRow.Children.Add(minimumInput);
            groups.Children.Add(minimumRow);

            groups.Children.Add(CreateSwitchRow("Largest groups first", toolbarRoot, "ViewOptions.LargestGroupsFirst"));

            var note = new Label
            {
                FontSize = 11,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = "Applies while the grid is grouped. A group's size is what it directly contains — its subgroups when you group by more than one column, otherwise its rows. Counts come from the loaded data, not the current filter."
            };
            note.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceLowColor");
            groups.Children.Add(note);

            panel.Children.Add(groups);
            return panel;
        }

        /// <summary>
        /// Shared by the "View" and "Groups" headings so both use the same size, weight and
        /// low-emphasis color.
        /// </summary>
        private static Label CreateHeader(string text)
        {
            var header = new Label
            {
                Text = text,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold
            };
            header.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceLowColor");
            return header;
        }

        /// <summary>
        /// The returned grid holds only the label in column 0. Callers must add their control with
        /// Grid.SetColumn set to 1, and the Auto column then sizes to fit that control.
        /// </summary>
        private static Grid CreateRow(string text)
        {
            var row = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                ColumnSpacing = 12
            };

            var label = new Label
            {
                Text = text,
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(label, 0);
            label.SetDynamicResource(Label.TextColorProperty, "RadOnSurfaceColor");
            row.Children.Add(label);

            return row;
        }

        /// <summary>
        /// The switch is bound two-way, so toggling it writes the new value back to path on source,
        /// for example "ViewOptions.DuplicatesOnly" on toolbarRoot.
        /// </summary>
        private static Grid CreateSwitchRow(string text, object source, string path)
        {
            Grid row = CreateRow(text);

            var toggle = new Switch { VerticalOptions = LayoutOptions.Center };
            Grid.SetColumn(toggle, 1);
            toggle.SetBinding(Switch.IsToggledProperty, new Binding(path, BindingMode.TwoWay, source: source));
            row.Children.Add(toggle);

            return row;
        }
    }
}
