/*
 * Builds the data grid's cell templates in code for the checklist form. Each Create method returns
 * a DataTemplate whose factory lambda builds a fresh visual tree every time the grid realizes a
 * cell. Color, tooltip and visibility bindings get their converters by key through FindConverter.
 * The checkbox templates wire the header and row change handlers onto every checkbox instance they
 * produce.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Dispatching;
using STIGreviewerMAUI.ViewModels;
using System.Runtime.CompilerServices;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;

namespace STIGreviewerMAUI.Views
{
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Views/ChecklistFormView.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChecklistFormView : ContentView
    {
        /// <summary>
        /// Resources on this view take precedence over application resources with the same key. The
        /// result is null when the key exists in neither dictionary or when the stored value is not
        /// an IValueConverter. A Binding given a null converter applies no conversion.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            // The null check keeps the lookup from throwing when no application object is
            // available.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }

        private DataTemplate CreateClassificationTemplate()
        {
            // FindConverter is called inside the factory, so the resource lookup repeats for each
            // cell created, not once per template.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(8, 4)
                };
                // Path "." binds to the cell's binding context itself, so both converters receive
                // the raw cell value rather than a property of it.
                grid.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding(".", converter: FindConverter("ClassificationBgConverter")));

                var label = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center
                };
                // The same raw value is shown as text, while the colors come from separate
                // background and foreground converters.
                label.SetBinding(Label.TextProperty, new Binding("."));
                label.SetBinding(Label.TextColorProperty,
                    new Binding(".", converter: FindConverter("ClassificationFgConverter")));

                grid.Children.Add(label);
                return grid;
            });
        }

        private DataTemplate CreateHeaderCheckBoxTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new HorizontalStackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(12, 0, 0, 0)
                };

                // StyleId and AutomationId give the header checkbox a fixed identifier.
                var headerCheckBox = new RadCheckBox
                {
                    StyleId = "headerCheckBox",
                    AutomationId = "headerCheckBox"
                };
                // A dynamic resource reference means the checkbox picks up a replacement
                // GridCheckBoxStyle without being rebuilt.
                headerCheckBox.SetDynamicResource(VisualElement.StyleProperty, "GridCheckBoxStyle");
                // Every header instance the grid creates subscribes this handler, and nothing here
                // unsubscribes it.
                headerCheckBox.IsCheckedChanged += OnHeaderCheckboxChanged;

                layout.Children.Add(headerCheckBox);
                return layout;
            });
        }

        private DataTemplate CreateRowCheckBoxTemplate()
        {
            return new DataTemplate(() =>
            {
                var checkBox = new RadCheckBox
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // TwoWay writes the checked state back to the row item's IsSelected.
                // IsCheckedChanged fires on any change of IsChecked, including changes the binding
                // pushes from the item, not only user clicks.
                checkBox.SetBinding(RadCheckBox.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                checkBox.SetDynamicResource(VisualElement.StyleProperty, "GridCheckBoxStyle");
                checkBox.IsCheckedChanged += OnRowCheckboxChanged;
                return checkBox;
            });
        }

        private DataTemplate CreateSeverityTemplate()
        {
            return new DataTemplate(() =>
            {
                var border = new RadBorder
                {
                    Padding = new Thickness(8, 4),
                    CornerRadius = new Thickness(4),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Background and text color are both derived from Severity, each through its own
                // converter. A missing converter leaves the raw Severity value as the color input.
                border.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("Severity", converter: FindConverter("SeverityToColorConverter")));

                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold
                };
                label.SetBinding(Label.TextProperty, new Binding("Severity"));
                label.SetBinding(Label.TextColorProperty,
                    new Binding("Severity", converter: FindConverter("SeverityToTextColorConverter")));

                border.Content = label;
                return border;
            });
        }

        private DataTemplate CreateNotesTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new VerticalStackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(4, 0)
                };
                // The tooltip carries the notes text through the converter, while the label below
                // is capped at two lines with tail truncation. The tooltip is therefore the only
                // place longer notes can be read in full.
                layout.SetBinding(ToolTipProperties.TextProperty,
                    new Binding("NotesText", converter: FindConverter("EmptyToNullConverter")));

                var label = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2
                };
                label.SetBinding(Label.TextProperty, new Binding("NotesText"));

                layout.Children.Add(label);
                return layout;
            });
        }

        private DataTemplate CreateAnswersCountTemplate()
        {
            return new DataTemplate(() =>
            {
                var border = new RadBorder
                {
                    Padding = new Thickness(8, 2),
                    CornerRadius = new Thickness(9),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The badge colors follow the theme's primary resources dynamically. IsVisible is
                // whatever IntToBoolConverter returns for AnswersCount.
                border.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadPrimaryColor");
                border.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("AnswersCount", converter: FindConverter("IntToBoolConverter")));

                var label = new Label
                {
                    FontSize = 10,
                    FontAttributes = FontAttributes.Bold
                };
                label.SetBinding(Label.TextProperty, new Binding("AnswersCount"));
                label.SetDynamicResource(Label.TextColorProperty, "RadOnPrimaryColor");

                border.Content = label;
                return border;
            });
        }
    }
}
