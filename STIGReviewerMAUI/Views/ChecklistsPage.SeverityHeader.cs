/*
 * Builds a compact strip of rounded severity badges for the checklists page, as part of the
 * ChecklistsPage partial class. Each badge shows an open-finding count for CAT I, II or III and is
 * shown or hidden by its own boolean property. A separate label reads "No open findings" when
 * NoOpenFindings is true. All bindings name only a path, so they resolve against whatever
 * BindingContext the returned view inherits.
 */
using Telerik.Maui.Controls;
using Microsoft.Maui.Controls;

namespace STIGreviewerMAUI.Views
{
    public partial class ChecklistsPage : ContentPage
    {
        /// <summary>
        /// Returns a fresh HorizontalStackLayout on each call. The caller must place it where the
        /// BindingContext exposes the OpenCat and HasOpenCat properties and NoOpenFindings.
        /// </summary>
        private View CreateCompactSeverityHeader()
        {
            var catILabel = new Label
            {
                FontSize = 10,
                FontAttributes = FontAttributes.Bold
            };
            // The string format turns a bound OpenCatI of 3 into "CAT I: 3". The three badges
            // differ only in property names, label text and color key.
            catILabel.SetBinding(Label.TextProperty, new Binding("OpenCatI", stringFormat: "CAT I: {0}"));
            // SetDynamicResource, unlike a static lookup, follows the resource if it is replaced
            // later, so theme switches recolor the badge text.
            catILabel.SetDynamicResource(Label.TextColorProperty, "RadOnPrimaryColor");

            var catIBorder = new Telerik.Maui.Controls.RadBorder
            {
                Padding = new Thickness(7, 3),
                CornerRadius = new Thickness(10),
                VerticalOptions = LayoutOptions.Center,
                Content = catILabel
            };
            catIBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "Severity_CAT_I_Color");
            // Visibility binds to HasOpenCatI rather than to the count, so the context must keep
            // the flag consistent with OpenCatI.
            catIBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasOpenCatI"));

            var catIILabel = new Label
            {
                FontSize = 10,
                FontAttributes = FontAttributes.Bold
            };
            catIILabel.SetBinding(Label.TextProperty, new Binding("OpenCatII", stringFormat: "CAT II: {0}"));
            catIILabel.SetDynamicResource(Label.TextColorProperty, "RadOnPrimaryColor");

            var catIIBorder = new Telerik.Maui.Controls.RadBorder
            {
                Padding = new Thickness(7, 3),
                CornerRadius = new Thickness(10),
                VerticalOptions = LayoutOptions.Center,
                Content = catIILabel
            };
            catIIBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "Severity_CAT_II_Color");
            catIIBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasOpenCatII"));

            var catIIILabel = new Label
            {
                FontSize = 10,
                FontAttributes = FontAttributes.Bold
            };
            catIIILabel.SetBinding(Label.TextProperty, new Binding("OpenCatIII", stringFormat: "CAT III: {0}"));
            catIIILabel.SetDynamicResource(Label.TextColorProperty, "RadOnPrimaryColor");

            var catIIIBorder = new Telerik.Maui.Controls.RadBorder
            {
                Padding = new Thickness(7, 3),
                CornerRadius = new Thickness(10),
                VerticalOptions = LayoutOptions.Center,
                Content = catIIILabel
            };
            catIIIBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "Severity_CAT_III_Color");
            catIIIBorder.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasOpenCatIII"));

            var noFindingsLabel = new Label
            {
                Text = "No open findings",
                FontSize = 11,
                VerticalOptions = LayoutOptions.Center
            };
            noFindingsLabel.SetDynamicResource(Label.TextColorProperty, "RadSubtleColor");
            // This label has no count and is toggled only by NoOpenFindings, independently of the
            // three badge flags.
            noFindingsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoOpenFindings"));

            // Hidden children take no space in the stack, so the visible badges close up with 4
            // units of spacing between them.
            return new HorizontalStackLayout
            {
                Spacing = 4,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(6, 0),
                Children =
                {
                    catIBorder,
                    catIIBorder,
                    catIIIBorder,
                    noFindingsLabel
                }
            };
        }
    }
}
