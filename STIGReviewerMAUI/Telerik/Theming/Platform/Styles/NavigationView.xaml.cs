/*
 * Builds, in code, a theme resource dictionary for the navigation view: control templates for the
 * view, its header, pane, pane header and footer and item views, plus visual state lists and
 * styles. The helpers at the end create template-parent and ancestor bindings, dynamic-resource
 * setters and visual states. Templates are built first so later styles can reference them. Keyed
 * styles are also reused as bases for implicit styles.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Telerik.Maui.Controls.NavigationView;
using RadControls = Telerik.Maui.Controls;

namespace Telerik.Theming.Platform.Styles;

public partial class NavigationView : ResourceDictionary
{
    public NavigationView()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        var navigationViewControlTemplate = new ControlTemplate(() =>
        {
            var border = new RadControls.RadBorder();
            var layout = new NavigationViewLayout();
            var header = new NavigationViewHeader();
            var pane = new NavigationViewPane();
            var overlay = new NavigationViewDismissOverlay();
            var content = new ContentPresenter();

            var nameScope = new NameScope();
            NameScope.SetNameScope(border, nameScope);
            ((INameScope)nameScope).RegisterName("PART_NavigationViewPane", pane);
            if (pane.StyleId == null)
            {
                pane.StyleId = "PART_NavigationViewPane";
            }

            BindBorder(border);
            border.SetBinding(TemplatedView.PaddingProperty, TemplateBinding("ContentPadding"));

            layout.SetBinding(NavigationViewLayout.DisplayModeProperty, TemplateBinding("DisplayMode"));
            layout.SetBinding(NavigationViewLayout.CompactPaneWidthProperty, TemplateBinding("CompactPaneWidth"));

            header.SetBinding(NavigationViewContainer.TextProperty, TemplateBinding("HeaderText"));
            header.SetBinding(NavigationViewHeader.DisplayModeProperty, TemplateBinding("DisplayMode"));
            header.SetBinding(NavigationViewContainer.ExpandedWidthProperty, TemplateBinding("ExpandedPaneWidth"));
            header.SetBinding(NavigationViewContainer.CompactWidthProperty, TemplateBinding("CompactPaneWidth"));
            header.SetBinding(NavigationViewHeader.IsHeaderButtonToggledProperty, TemplateBinding("IsPaneOpen"));
            header.SetBinding(VisualElement.IsEnabledProperty, TemplateBinding("IsEnabled"));
            header.SetBinding(NavigationViewContainer.ContentTemplateProperty, TemplateBinding("HeaderTemplate"));
            header.SetBinding(RadControls.RadCompositeContentView.StyleProperty, TemplateBinding("HeaderStyle"));
            layout.SetValue(NavigationViewLayout.HeaderProperty, header);

            pane.SetBinding(NavigationViewPane.IsOpenProperty, TemplateBinding("IsPaneOpen"));
            pane.SetBinding(VisualElement.IsEnabledProperty, TemplateBinding("IsEnabled"));
            pane.SetBinding(NavigationViewPane.DisplayModeProperty, TemplateBinding("DisplayMode"));
            pane.SetBinding(NavigationViewPane.ExpandedWidthProperty, TemplateBinding("ExpandedPaneWidth"));
            pane.SetBinding(NavigationViewPane.CompactWidthProperty, TemplateBinding("CompactPaneWidth"));
            pane.SetBinding(RadControls.RadCompositeContentView.StyleProperty, TemplateBinding("PaneStyle"));
            layout.SetValue(NavigationViewLayout.PaneProperty, pane);

            overlay.SetBinding(VisualElement.BackgroundColorProperty, TemplateBinding("DismissOverlayColor"));
            overlay.SetBinding(VisualElement.BackgroundProperty, TemplateBinding("DismissOverlayBrush"));
            overlay.SetBinding(NavigationViewDismissOverlay.DismissCommandProperty, AncestorBinding("ClosePaneCommand", typeof(RadControls.RadNavigationView)));
            overlay.SetBinding(VisualElement.IsVisibleProperty, TemplateBinding("IsDismissOverlayVisible"));
            layout.SetValue(NavigationViewLayout.OverlayProperty, overlay);

            layout.SetValue(NavigationViewLayout.ContentProperty, content);
            border.SetValue(ContentView.ContentProperty, layout);
            return border;
        });
        this["NavigationViewControlTemplate"] = navigationViewControlTemplate;

        var navigationViewHeaderControlTemplate = new ControlTemplate(() =>
        {
            var border = new RadControls.RadBorder();
            BindBorder(border);

            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star))
            };

            var buttonHost = new Grid();
            buttonHost.SetBinding(VisualElement.WidthRequestProperty, TemplateBinding("CompactWidth"));
            buttonHost.SetBinding(VisualElement.IsVisibleProperty, TemplateBinding("IsHeaderButtonVisible"));

            var toggleButton = new NavigationViewToggleButton();
            toggleButton.SetBinding(NavigationViewToggleButton.IsToggledProperty, TemplateBinding("IsHeaderButtonToggled"));
            toggleButton.SetBinding(VisualElement.IsEnabledProperty, TemplateBinding("IsEnabled"));
            toggleButton.SetBinding(NavigationViewButton.StyleProperty, TemplateBinding("HeaderButtonStyle"));
            toggleButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            toggleButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            toggleButton.SetValue(View.MarginProperty, new Thickness(9, 0));
            buttonHost.Children.Add(toggleButton);
            grid.Children.Add(buttonHost);

            var presenter = new ContentPresenter();
            presenter.SetValue(Grid.ColumnProperty, 1);
            presenter.SetValue(View.MarginProperty, new Thickness(0, 0, 9, 0));
            grid.Children.Add(presenter);

            border.SetValue(ContentView.ContentProperty, grid);
            return border;
        });
        this["NavigationViewHeaderControlTemplate"] = navigationViewHeaderControlTemplate;

        var navigationViewPaneControlTemplate = new ControlTemplate(() =>
        {
            var border = new RadControls.RadBorder();
            BindBorder(border);
            border.SetBinding(TemplatedView.PaddingProperty, TemplateBinding("ContentPadding"));

            var grid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto))
            };

            var paneHeader = new NavigationViewPaneHeader();
            paneHeader.SetValue(Grid.RowProperty, 0);
            paneHeader.SetBinding(RadControls.RadCompositeContentView.StyleProperty, TemplateBinding("HeaderStyle"));
            paneHeader.SetBinding(RadControls.RadCompositeContentView.ControlTemplateProperty, TemplateBinding("HeaderTemplate"));
            paneHeader.SetBinding(ContentView.ContentProperty, AncestorBinding("HeaderContent", typeof(NavigationViewPane)));
            paneHeader.SetBinding(VisualElement.IsVisibleProperty, TemplateBinding("HasHeaderItems"));
            paneHeader.SetBinding(VisualElement.IsEnabledProperty, TemplateBinding("IsEnabled"));
            grid.Children.Add(paneHeader);

            var presenter = new ContentPresenter();
            presenter.SetValue(Grid.RowProperty, 1);
            presenter.SetValue(ContentPresenter.PaddingProperty, new Thickness(0, 8));
            grid.Children.Add(presenter);

            var paneFooter = new NavigationViewPaneFooter();
            paneFooter.SetValue(Grid.RowProperty, 2);
            paneFooter.SetBinding(RadControls.RadCompositeContentView.StyleProperty, TemplateBinding("FooterStyle"));
            paneFooter.SetBinding(RadControls.RadCompositeContentView.ControlTemplateProperty, TemplateBinding("FooterTemplate"));
            paneFooter.SetBinding(ContentView.ContentProperty, AncestorBinding("FooterContent", typeof(NavigationViewPane)));
            paneFooter.SetBinding(VisualElement.IsVisibleProperty, TemplateBinding("HasFooterItems"));
            paneFooter.SetBinding(VisualElement.IsEnabledProperty, TemplateBinding("IsEnabled"));
            grid.Children.Add(paneFooter);

            border.SetValue(ContentView.ContentProperty, grid);
            return border;
        });
        this["NavigationViewPaneControlTemplate"] = navigationViewPaneControlTemplate;

        var navigationViewPaneHeaderControlTemplate = new ControlTemplate(() =>
        {
            var border = new RadControls.RadBorder();
            BindBorder(border);
            border.SetBinding(TemplatedView.PaddingProperty, TemplateBinding("ContentPadding"));
            border.SetBinding(ContentView.ContentProperty, AncestorBinding("Content", typeof(NavigationViewPaneHeader)));
            return border;
        });
        this["NavigationViewPaneHeaderControlTemplate"] = navigationViewPaneHeaderControlTemplate;

        var navigationViewPaneFooterControlTemplate = new ControlTemplate(() =>
        {
            var border = new RadControls.RadBorder();
            BindBorder(border);
            border.SetBinding(TemplatedView.PaddingProperty, TemplateBinding("ContentPadding"));
            border.SetBinding(ContentView.ContentProperty, AncestorBinding("Content", typeof(NavigationViewPaneFooter)));
            return border;
        });
        this["NavigationViewPaneFooterControlTemplate"] = navigationViewPaneFooterControlTemplate;

        var navigationViewItemViewControlTemplate = new ControlTemplate(() =>
        {
            var root = new Grid();
            root.SetValue(VisualElement.BackgroundColorProperty, Colors.Transparent);

            var border = new RadControls.RadBorder();
            BindBorder(border);
            border.SetBinding(View.MarginProperty, TemplateBinding("ContentPadding"));
            root.Children.Add(border);

            var contentGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star))
            };
            contentGrid.SetBinding(Grid.ColumnSpacingProperty, TemplateBinding("Spacing"));

            var leadingGrid = new Grid();
            leadingGrid.SetBinding(VisualElement.WidthRequestProperty, TemplateBinding("LeadingWidth"));

            var image = new Image();
            image.SetBinding(Image.SourceProperty, TemplateBinding("ActualImageSource"));
            image.SetBinding(Image.AspectProperty, TemplateBinding("ImageAspect"));
            image.SetBinding(VisualElement.WidthRequestProperty, TemplateBinding("ImageWidth"));
            image.SetBinding(VisualElement.HeightRequestProperty, TemplateBinding("ImageHeight"));
            leadingGrid.Children.Add(image);
            contentGrid.Children.Add(leadingGrid);

            var presenter = new ContentPresenter();
            presenter.SetValue(Grid.ColumnProperty, 1);
            contentGrid.Children.Add(presenter);

            root.Children.Add(contentGrid);
            return root;
        });
        this["NavigationViewItemViewControlTemplate"] = navigationViewItemViewControlTemplate;

        var toggleButtonCommonStates = new VisualStateGroup { Name = "CommonStates" };
        toggleButtonCommonStates.States.Add(State("Normal"));
        toggleButtonCommonStates.States.Add(State("Toggled"));
        toggleButtonCommonStates.States.Add(State("Disabled",
            DynamicSetter(Button.TextColorProperty, "LabelDisabledTextColor")));
        var toggleButtonVisualStates = new VisualStateGroupList { toggleButtonCommonStates };
        this["NavigationViewToggleButtonVisualStates"] = toggleButtonVisualStates;

        var toggleButtonWinUICommonStates = new VisualStateGroup { Name = "CommonStates" };
        toggleButtonWinUICommonStates.States.Add(State("Normal"));
        toggleButtonWinUICommonStates.States.Add(State("PointerOver",
            DynamicSetter(Button.TextColorProperty, "RadButtonPressedTextColor"),
            DynamicSetter(VisualElement.BackgroundColorProperty, "RadNavigationViewItemSelectedBackgroundColor")));
        toggleButtonWinUICommonStates.States.Add(State("ToggledPointerOver",
            DynamicSetter(Button.TextColorProperty, "RadButtonPressedTextColor"),
            DynamicSetter(VisualElement.BackgroundColorProperty, "RadNavigationViewItemSelectedBackgroundColor")));
        toggleButtonWinUICommonStates.States.Add(State("Toggled"));
        toggleButtonWinUICommonStates.States.Add(State("Disabled",
            DynamicSetter(Button.TextColorProperty, "LabelDisabledTextColor")));
        this["NavigationViewToggleButtonVisualStates_WinUI"] = new VisualStateGroupList { toggleButtonWinUICommonStates };

        var toggleButtonStyle = new Style(typeof(NavigationViewToggleButton));
        toggleButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 24d });
        toggleButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
        toggleButtonStyle.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 6 });
        toggleButtonStyle.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(0) });
        toggleButtonStyle.Setters.Add(new Setter { Property = RadControls.RadButton.BorderThicknessProperty, Value = new Thickness(0) });
        toggleButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Colors.Transparent });
        toggleButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
        toggleButtonStyle.Setters.Add(new Setter { Property = RadControls.RadButton.HorizontalContentAlignmentProperty, Value = TextAlignment.Center });
        toggleButtonStyle.Setters.Add(new Setter { Property = RadControls.RadButton.VerticalContentAlignmentProperty, Value = TextAlignment.Center });
        toggleButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 16d });
        toggleButtonStyle.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = global::Telerik.Maui.TelerikFont.Name });
        toggleButtonStyle.Setters.Add(new Setter { Property = Button.TextProperty, Value = global::Telerik.Maui.TelerikFont.IconMenu });
        toggleButtonStyle.Setters.Add(DynamicSetter(Button.TextColorProperty, "RadOnAppSurfaceColor"));
        toggleButtonStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = toggleButtonVisualStates });
        this["NavigationViewToggleButtonStyle"] = toggleButtonStyle;

        var headerStyle = new Style(typeof(NavigationViewHeader));
        headerStyle.Setters.Add(new Setter { Property = RadControls.RadCompositeContentView.ControlTemplateProperty, Value = navigationViewHeaderControlTemplate });
        headerStyle.Setters.Add(new Setter { Property = NavigationViewHeader.HeaderButtonStyleProperty, Value = toggleButtonStyle });
        headerStyle.Setters.Add(DynamicSetter(NavigationViewContainer.TextColorProperty, "RadOnAppSurfaceColor"));
        headerStyle.Setters.Add(DynamicSetter(RadControls.RadBorderContentView.BackgroundColorProperty, "RadNavigationViewPaneBackgroundColor"));
        headerStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 32d });
        this["NavigationViewHeaderStyle"] = headerStyle;

        var paneHeaderStyle = new Style(typeof(NavigationViewPaneHeader));
        paneHeaderStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.ContentPaddingProperty, Value = new Thickness(0, 8) });
        paneHeaderStyle.Setters.Add(DynamicSetter(RadControls.RadBorderContentView.BorderColorProperty, "RadNavigationViewPaneSeparatorColor"));
        paneHeaderStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.BorderThicknessProperty, Value = new Thickness(0, 0, 0, 1) });
        this["NavigationViewPaneHeaderStyle"] = paneHeaderStyle;

        var paneFooterStyle = new Style(typeof(NavigationViewPaneFooter));
        paneFooterStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.ContentPaddingProperty, Value = new Thickness(0, 8) });
        paneFooterStyle.Setters.Add(DynamicSetter(RadControls.RadBorderContentView.BorderColorProperty, "RadNavigationViewPaneSeparatorColor"));
        paneFooterStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.BorderThicknessProperty, Value = new Thickness(0, 1, 0, 0) });
        this["NavigationViewPaneFooterStyle"] = paneFooterStyle;

        var paneStyle = new Style(typeof(NavigationViewPane));
        paneStyle.Setters.Add(new Setter { Property = RadControls.RadCompositeContentView.ControlTemplateProperty, Value = navigationViewPaneControlTemplate });
        paneStyle.Setters.Add(new Setter { Property = NavigationViewPane.HeaderTemplateProperty, Value = navigationViewPaneHeaderControlTemplate });
        paneStyle.Setters.Add(new Setter { Property = NavigationViewPane.HeaderStyleProperty, Value = paneHeaderStyle });
        paneStyle.Setters.Add(new Setter { Property = NavigationViewPane.FooterTemplateProperty, Value = navigationViewPaneFooterControlTemplate });
        paneStyle.Setters.Add(new Setter { Property = NavigationViewPane.FooterStyleProperty, Value = paneFooterStyle });
        paneStyle.Setters.Add(DynamicSetter(RadControls.RadBorderContentView.BackgroundColorProperty, "RadNavigationViewPaneBackgroundColor"));
        paneStyle.Setters.Add(DynamicSetter(RadControls.RadBorderContentView.BorderColorProperty, "RadBorderColor"));
        paneStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.ContentPaddingProperty, Value = new Thickness(0) });
        this["NavigationViewPaneStyle"] = paneStyle;

        var itemViewCommonStates = new VisualStateGroup { Name = "CommonStates" };
        itemViewCommonStates.States.Add(State("Normal"));
        itemViewCommonStates.States.Add(State("Selected",
            DynamicSetter(RadControls.RadBorderContentView.BackgroundColorProperty, "RadNavigationViewItemSelectedBackgroundColor")));
        itemViewCommonStates.States.Add(State("Disabled",
            DynamicSetter(NavigationViewContainer.TextColorProperty, "LabelDisabledTextColor")));
        this["NavigationViewItemViewVisualStates"] = new VisualStateGroupList { itemViewCommonStates };

        var itemViewMacCatalystCommonStates = new VisualStateGroup { Name = "CommonStates" };
        itemViewMacCatalystCommonStates.States.Add(State("Normal"));
        itemViewMacCatalystCommonStates.States.Add(State("PointerOver",
            DynamicSetter(RadControls.RadBorderContentView.BackgroundColorProperty, "RadNavigationViewItemPointerOverBackgroundColor")));
        itemViewMacCatalystCommonStates.States.Add(State("Selected",
            DynamicSetter(RadControls.RadBorderContentView.BackgroundColorProperty, "RadPrimaryColor"),
            DynamicSetter(NavigationViewContainer.TextColorProperty, "RadOnPrimaryColor")));
        itemViewMacCatalystCommonStates.States.Add(State("Disabled",
            DynamicSetter(NavigationViewContainer.TextColorProperty, "LabelDisabledTextColor")));
        var itemViewMacCatalystVisualStates = new VisualStateGroupList { itemViewMacCatalystCommonStates };
        this["NavigationViewItemViewVisualStates_MacCatalyst"] = itemViewMacCatalystVisualStates;

        var itemViewWinUICommonStates = new VisualStateGroup { Name = "CommonStates" };
        itemViewWinUICommonStates.States.Add(State("Normal"));
        itemViewWinUICommonStates.States.Add(State("PointerOver",
            DynamicSetter(RadControls.RadBorderContentView.BackgroundColorProperty, "RadNavigationViewItemSelectedBackgroundColor")));
        itemViewWinUICommonStates.States.Add(State("Selected",
            DynamicSetter(RadControls.RadBorderContentView.BackgroundColorProperty, "RadNavigationViewItemSelectedBackgroundColor")));
        itemViewWinUICommonStates.States.Add(State("Disabled",
            DynamicSetter(NavigationViewContainer.TextColorProperty, "LabelDisabledTextColor")));
        this["NavigationViewItemViewVisualStates_WinUI"] = new VisualStateGroupList { itemViewWinUICommonStates };

        var itemViewStyle = new Style(typeof(NavigationViewItemView));
        itemViewStyle.Setters.Add(new Setter { Property = RadControls.RadCompositeContentView.ControlTemplateProperty, Value = navigationViewItemViewControlTemplate });
        itemViewStyle.Setters.Add(new Setter { Property = VisualElement.MinimumWidthRequestProperty, Value = 24d });
        itemViewStyle.Setters.Add(new Setter { Property = VisualElement.MinimumHeightRequestProperty, Value = 24d });
        itemViewStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
        itemViewStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.BackgroundColorProperty, Value = Colors.Transparent });
        itemViewStyle.Setters.Add(new Setter
        {
            Property = RadControls.RadBorderContentView.BorderBrushProperty,
            Value = (new BrushTypeConverter().ConvertFromInvariantString("Transparent") as Brush)
        });
        itemViewStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.BorderThicknessProperty, Value = new Thickness(0) });
        itemViewStyle.Setters.Add(DynamicSetter(NavigationViewContainer.TextColorProperty, "RadOnAppSurfaceColor"));
        itemViewStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.CornerRadiusProperty, Value = new Thickness(6) });
        itemViewStyle.Setters.Add(new Setter { Property = RadControls.RadBorderContentView.ContentPaddingProperty, Value = new Thickness(7, 0) });
        itemViewStyle.Setters.Add(new Setter { Property = NavigationViewItemView.SpacingProperty, Value = 0d });
        itemViewStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = itemViewMacCatalystVisualStates });
        this["NavigationViewItemViewStyle"] = itemViewStyle;

        Add(new Style(typeof(NavigationViewItemView)) { BasedOn = itemViewStyle });

        var navigationViewStyle = new Style(typeof(RadControls.RadNavigationView));
        navigationViewStyle.Setters.Add(DynamicSetter(RadControls.RadBorderContentView.BorderColorProperty, "RadBorderColor"));
        navigationViewStyle.Setters.Add(new Setter { Property = RadControls.RadNavigationView.PaneStyleProperty, Value = paneStyle });
        navigationViewStyle.Setters.Add(new Setter { Property = RadControls.RadNavigationView.HeaderStyleProperty, Value = headerStyle });
        this["RadNavigationViewStyle"] = navigationViewStyle;

        Add(new Style(typeof(RadControls.RadNavigationView)) { BasedOn = navigationViewStyle });
    }

    private static void BindBorder(RadControls.RadBorder border)
    {
        border.SetBinding(VisualElement.BackgroundColorProperty, TemplateBinding("BackgroundColor"));
        border.SetBinding(VisualElement.BackgroundProperty, TemplateBinding("Background"));
        border.SetBinding(RadControls.RadBorder.BorderColorProperty, TemplateBinding("BorderColor"));
        border.SetBinding(RadControls.RadBorder.BorderBrushProperty, TemplateBinding("BorderBrush"));
        border.SetBinding(RadControls.RadBorder.BorderThicknessProperty, TemplateBinding("BorderThickness"));
        border.SetBinding(RadControls.RadBorder.CornerRadiusProperty, TemplateBinding("CornerRadius"));
    }

    private static Binding TemplateBinding(string path)
    {
        // Binds to the templated parent, so properties set on the outer control flow into template
        // parts.
        return new Binding(path, source: RelativeBindingSource.TemplatedParent);
    }

    private static Binding AncestorBinding(string path, Type ancestorType)
    {
        // Level 1 selects the nearest ancestor of the given type.
        return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, ancestorType, 1));
    }

    private static Setter DynamicSetter(BindableProperty property, string resourceKey)
    {
        // A dynamic resource lets the setter follow theme resource changes at runtime.
        return new Setter { Property = property, Value = new DynamicResource(resourceKey) };
    }

    private static VisualState State(string name, params Setter[] setters)
    {
        var state = new VisualState { Name = name };
        foreach (var setter in setters)
        {
            state.Setters.Add(setter);
        }
        return state;
    }
}
