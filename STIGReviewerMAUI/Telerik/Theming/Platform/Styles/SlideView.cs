/*
 * Builds a resource dictionary of styles and control templates for a slide view control and its
 * page indicator, entirely in code. The constructor runs InitializeComponent, which creates each
 * style or template, stores it under a string key, and adds implicit styles based on the keyed
 * ones. Templates wrap factory methods (CreateIndicatorItem, CreateIndicatorLayout,
 * CreateSlideViewLayout), so each application of a template builds a fresh visual tree. Those
 * trees pull values and commands from the templated control through TemplatedParentBinding.
 * Property triggers on Orientation swap the horizontal templates and button styles for vertical
 * ones.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Telerik.Maui;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.SlideView;

namespace Telerik.Theming.Platform.Styles {

    public partial class SlideView : global::Microsoft.Maui.Controls.ResourceDictionary {
        public SlideView() {
            InitializeComponent();
        }

        /// <summary>
        /// Blocks must stay in this order because later styles use earlier locals as BasedOn
        /// parents, setter values or template factory arguments. Each unkeyed Add(Style) registers
        /// an implicit style, so every SlideViewIndicatorItem, SlideViewIndicator and RadSlideView
        /// in scope gets the keyed style without naming it. The defaults are the horizontal
        /// template and buttons; a trigger with Value "Vertical" replaces them. Indicator
        /// navigation buttons take their visibility from the nearest SlideViewIndicator ancestor,
        /// while slide view buttons read it from the templated parent.
        /// </summary>
        private void InitializeComponent() {
            var indicatorItemControlTemplate = new ControlTemplate(CreateIndicatorItem);
            this["SlideViewIndicatorItemControlTemplate"] = indicatorItemControlTemplate;

            var indicatorItemStyle = new Style(typeof(SlideViewIndicatorItem));
            indicatorItemStyle.Setters.Add(CreateSetter(SlideViewIndicatorItem.ControlTemplateProperty, indicatorItemControlTemplate));
            this["SlideViewIndicatorItemStyle"] = indicatorItemStyle;

            Add(new Style(typeof(SlideViewIndicatorItem)) { BasedOn = indicatorItemStyle });

            var indicatorNavigationButtonStyle = new Style(typeof(RadButton));
            indicatorNavigationButtonStyle.Setters.Add(CreateSetter(Button.FontFamilyProperty, TelerikFont.Name));
            indicatorNavigationButtonStyle.Setters.Add(CreateSetter(Button.FontSizeProperty, 8d));
            indicatorNavigationButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, new DynamicResource("RadOnAppSurfaceColorAlpha70")));
            indicatorNavigationButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
            indicatorNavigationButtonStyle.Setters.Add(CreateSetter(RadButton.BorderThicknessProperty, new Thickness(0d)));
            indicatorNavigationButtonStyle.Setters.Add(CreateSetter(Button.PaddingProperty, new Thickness(0d)));
            indicatorNavigationButtonStyle.Setters.Add(CreateSetter(ButtonUtils.VisibilityProperty,
                new Binding("NavigationButtonsVisibility", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SlideViewIndicator), 1))));
            indicatorNavigationButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateButtonStates("LabelDisabledTextColor")));
            this["SlideViewIndicatorNavigationButtonStyle"] = indicatorNavigationButtonStyle;

            var indicatorNavigationButtonStyleHorizontal = new Style(typeof(RadButton)) { BasedOn = indicatorNavigationButtonStyle };
            indicatorNavigationButtonStyleHorizontal.Setters.Add(CreateSetter(VisualElement.MinimumWidthRequestProperty, 20d));
            indicatorNavigationButtonStyleHorizontal.Setters.Add(CreateSetter(VisualElement.MinimumHeightRequestProperty, 12d));
            this["SlideViewIndicatorNavigationButtonStyleHorizontal"] = indicatorNavigationButtonStyleHorizontal;

            var indicatorNavigationButtonStyleVertical = new Style(typeof(RadButton)) { BasedOn = indicatorNavigationButtonStyle };
            indicatorNavigationButtonStyleVertical.Setters.Add(CreateSetter(VisualElement.MinimumWidthRequestProperty, 12d));
            indicatorNavigationButtonStyleVertical.Setters.Add(CreateSetter(VisualElement.MinimumHeightRequestProperty, 20d));
            this["SlideViewIndicatorNavigationButtonStyleVertical"] = indicatorNavigationButtonStyleVertical;

            var indicatorContentStyleWinUI = new Style(typeof(SlideViewIndicatorContent));
            indicatorContentStyleWinUI.Setters.Add(CreateSetter(VisualElement.MinimumWidthRequestProperty, 1d));
            indicatorContentStyleWinUI.Setters.Add(CreateSetter(VisualElement.MinimumHeightRequestProperty, 1d));
            this["SlideViewIndicatorContentStyleWinUI"] = indicatorContentStyleWinUI;

            var indicatorControlTemplateHorizontal = new ControlTemplate(() => CreateIndicatorLayout(false, indicatorNavigationButtonStyleHorizontal));
            this["RadSlideViewIndicatorControlTemplateHorizontal"] = indicatorControlTemplateHorizontal;

            var indicatorControlTemplateVertical = new ControlTemplate(() => CreateIndicatorLayout(true, indicatorNavigationButtonStyleVertical));
            this["RadSlideViewIndicatorControlTemplateVertical"] = indicatorControlTemplateVertical;

            var indicatorStyle = new Style(typeof(SlideViewIndicator));
            var indicatorVerticalTrigger = new Trigger(typeof(SlideViewIndicator)) {
                Property = SlideViewIndicator.OrientationProperty,
                Value = "Vertical",
            };
            indicatorVerticalTrigger.Setters.Add(CreateSetter(SlideViewIndicator.ControlTemplateProperty, new DynamicResource("RadSlideViewIndicatorControlTemplateVertical")));
            indicatorStyle.Triggers.Add(indicatorVerticalTrigger);
            indicatorStyle.Setters.Add(CreateSetter(SlideViewIndicator.ControlTemplateProperty, indicatorControlTemplateHorizontal));
            this["SlideViewIndicatorStyle"] = indicatorStyle;

            Add(new Style(typeof(SlideViewIndicator)) { BasedOn = indicatorStyle });

            var touchableViewStyle = new Style(typeof(VisualElement));
            touchableViewStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
            this["TouchableViewStyle"] = touchableViewStyle;

            var touchableViewStyleHorizontal = new Style(typeof(VisualElement)) { BasedOn = touchableViewStyle };
            touchableViewStyleHorizontal.Setters.Add(CreateSetter(VisualElement.MinimumWidthRequestProperty, 40d));
            this["TouchableViewStyleHorizontal"] = touchableViewStyleHorizontal;

            var touchableViewStyleVertical = new Style(typeof(VisualElement)) { BasedOn = touchableViewStyle };
            touchableViewStyleVertical.Setters.Add(CreateSetter(VisualElement.MinimumHeightRequestProperty, 40d));
            this["TouchableViewStyleVertical"] = touchableViewStyleVertical;

            var navigationButtonStyle = new Style(typeof(RadButton));
            navigationButtonStyle.Setters.Add(CreateSetter(Button.CornerRadiusProperty, 4));
            navigationButtonStyle.Setters.Add(CreateSetter(Button.FontFamilyProperty, TelerikFont.Name));
            navigationButtonStyle.Setters.Add(CreateSetter(Button.FontSizeProperty, 10d));
            navigationButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, new DynamicResource("RadOnAppSurfaceColorAlpha70")));
            navigationButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, new DynamicResource("RadSlideViewNavigationButtonBackgroundColor")));
            navigationButtonStyle.Setters.Add(CreateSetter(RadButton.BorderThicknessProperty, new Thickness(0d)));
            navigationButtonStyle.Setters.Add(CreateSetter(Button.PaddingProperty, new Thickness(0d)));
            navigationButtonStyle.Setters.Add(CreateSetter(ButtonUtils.VisibilityProperty, TemplatedParentBinding("NavigationButtonsVisibility")));
            navigationButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateButtonStates("RadButtonDisabledTextColor")));
            this["SlideViewNavigationButtonStyle"] = navigationButtonStyle;

            var navigationButtonStyleHorizontal = new Style(typeof(RadButton)) { BasedOn = navigationButtonStyle };
            navigationButtonStyleHorizontal.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 16d));
            navigationButtonStyleHorizontal.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 38d));
            this["SlideViewNavigationButtonStyleHorizontal"] = navigationButtonStyleHorizontal;

            var previousItemButtonStyleHorizontal = new Style(typeof(RadButton)) { BasedOn = navigationButtonStyleHorizontal };
            previousItemButtonStyleHorizontal.Setters.Add(CreateSetter(Button.TextProperty, TelerikFont.IconLeftDir));
            previousItemButtonStyleHorizontal.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(2d, 0d, 0d, 0d)));
            this["SlideViewNavigateToPreviousItemButtonStyleHorizontal"] = previousItemButtonStyleHorizontal;

            var nextItemButtonStyleHorizontal = new Style(typeof(RadButton)) { BasedOn = navigationButtonStyleHorizontal };
            nextItemButtonStyleHorizontal.Setters.Add(CreateSetter(Button.TextProperty, TelerikFont.IconRightDir));
            nextItemButtonStyleHorizontal.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(0d, 0d, 2d, 0d)));
            this["SlideViewNavigateToNextItemButtonStyleHorizontal"] = nextItemButtonStyleHorizontal;

            var navigationButtonStyleVertical = new Style(typeof(RadButton)) { BasedOn = navigationButtonStyle };
            navigationButtonStyleVertical.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 38d));
            navigationButtonStyleVertical.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 16d));
            this["SlideViewNavigationButtonStyleVertical"] = navigationButtonStyleVertical;

            var previousItemButtonStyleVertical = new Style(typeof(RadButton)) { BasedOn = navigationButtonStyleVertical };
            previousItemButtonStyleVertical.Setters.Add(CreateSetter(Button.TextProperty, TelerikFont.IconUpDir));
            previousItemButtonStyleVertical.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(0d, 2d, 0d, 0d)));
            this["SlideViewNavigateToPreviousItemButtonStyleVertical"] = previousItemButtonStyleVertical;

            var nextItemButtonStyleVertical = new Style(typeof(RadButton)) { BasedOn = navigationButtonStyleVertical };
            nextItemButtonStyleVertical.Setters.Add(CreateSetter(Button.TextProperty, TelerikFont.IconDownDir));
            nextItemButtonStyleVertical.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(0d, 0d, 0d, 2d)));
            this["SlideViewNavigateToNextItemButtonStyleVertical"] = nextItemButtonStyleVertical;

            var indicatorStyleHorizontal = new Style(typeof(SlideViewIndicator)) { BasedOn = indicatorStyle };
            indicatorStyleHorizontal.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center));
            indicatorStyleHorizontal.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.End));
            indicatorStyleHorizontal.Setters.Add(CreateSetter(Grid.RowProperty, 2));
            indicatorStyleHorizontal.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(7d)));
            this["SlideViewIndicatorStyleHorizontal"] = indicatorStyleHorizontal;

            var indicatorStyleVertical = new Style(typeof(SlideViewIndicator)) { BasedOn = indicatorStyle };
            indicatorStyleVertical.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.End));
            indicatorStyleVertical.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            indicatorStyleVertical.Setters.Add(CreateSetter(SlideViewIndicator.OrientationProperty, global::Telerik.Maui.Orientation.Vertical));
            indicatorStyleVertical.Setters.Add(CreateSetter(Grid.ColumnProperty, 2));
            indicatorStyleVertical.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(7d)));
            this["SlideViewIndicatorStyleVertical"] = indicatorStyleVertical;

            var slideViewControlTemplateHorizontal = new ControlTemplate(() => CreateSlideViewLayout(false, touchableViewStyleHorizontal));
            this["RadSlideViewControlTemplateHorizontal"] = slideViewControlTemplateHorizontal;

            var slideViewControlTemplateVertical = new ControlTemplate(() => CreateSlideViewLayout(true, touchableViewStyleVertical));
            this["RadSlideViewControlTemplateVertical"] = slideViewControlTemplateVertical;

            var slideViewStyle = new Style(typeof(RadSlideView));
            var slideViewVerticalTrigger = new Trigger(typeof(RadSlideView)) {
                Property = RadSlideView.OrientationProperty,
                Value = "Vertical",
            };
            slideViewVerticalTrigger.Setters.Add(CreateSetter(RadSlideView.ControlTemplateProperty, slideViewControlTemplateVertical));
            slideViewVerticalTrigger.Setters.Add(CreateSetter(RadSlideView.NavigateToPreviousItemButtonStyleProperty, previousItemButtonStyleVertical));
            slideViewVerticalTrigger.Setters.Add(CreateSetter(RadSlideView.NavigateToNextItemButtonStyleProperty, nextItemButtonStyleVertical));
            slideViewStyle.Triggers.Add(slideViewVerticalTrigger);
            slideViewStyle.Setters.Add(CreateSetter(RadSlideView.ControlTemplateProperty, slideViewControlTemplateHorizontal));
            slideViewStyle.Setters.Add(CreateSetter(RadSlideView.NavigateToPreviousItemButtonStyleProperty, previousItemButtonStyleHorizontal));
            slideViewStyle.Setters.Add(CreateSetter(RadSlideView.NavigateToNextItemButtonStyleProperty, nextItemButtonStyleHorizontal));
            this["RadSlideViewStyle"] = slideViewStyle;

            Add(new Style(typeof(RadSlideView)) { BasedOn = slideViewStyle });
        }

        /// <summary>
        /// Builds one indicator dot: a 12x12 grid holding a centered 4x4 ellipse whose fill and
        /// size change with the visual state.
        /// </summary>
        private static object CreateIndicatorItem() {
            var grid = new Grid {
                WidthRequest = 12d,
                HeightRequest = 12d,
            };
            var ellipse = new Ellipse {
                StyleId = "ellipse",
                WidthRequest = 4d,
                HeightRequest = 4d,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                AutomationId = "RadSlideViewIndicatorItem",
            };
            // The setters in CreateEllipseState target "ellipse" by TargetName, and that name only
            // resolves if it is registered in a name scope on the element that owns the states.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            nameScope.RegisterName("ellipse", ellipse);

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            // MouseOver, Selected and SelectedMouseOver grow the dot to 6x6, while Disabled keeps
            // 4x4 and only changes the fill. Normal has no setters, so returning to it restores
            // the base fill set below and the 4x4 size.
            commonStates.States.Add(CreateEllipseState("MouseOver", "RadSlideViewEllipseMouseOverFill", true));
            commonStates.States.Add(CreateEllipseState("Selected", "RadOnAppSurfaceBrush", true));
            commonStates.States.Add(CreateEllipseState("SelectedMouseOver", "RadSlideViewEllipseMouseOverFill", true));
            commonStates.States.Add(CreateEllipseState("Disabled", "RadSlideViewEllipseDisabledFill", false));
            VisualStateManager.GetVisualStateGroups(grid).Add(commonStates);

            // The base fill is a dynamic resource, so a theme change repaints dots that are
            // already on screen.
            ellipse.SetDynamicResource(Shape.FillProperty, "RadSlideViewEllipseFill");
            grid.Children.Add(ellipse);
            return grid;
        }

        /// <summary>
        /// Every state sets the ellipse fill from the resource key. With enlarge true, it also sets
        /// a 6x6 size; for example, ("Selected", "RadOnAppSurfaceBrush", true) gives a 6x6 dot
        /// filled with that brush.
        /// </summary>
        private static VisualState CreateEllipseState(string name, string fillKey, bool enlarge) {
            var state = new VisualState { Name = name };
            state.Setters.Add(new Setter { TargetName = "ellipse", Property = Shape.FillProperty, Value = new DynamicResource(fillKey) });
            if (enlarge) {
                state.Setters.Add(new Setter { TargetName = "ellipse", Property = VisualElement.WidthRequestProperty, Value = 6d });
                state.Setters.Add(new Setter { TargetName = "ellipse", Property = VisualElement.HeightRequestProperty, Value = 6d });
            }
            return state;
        }

        /// <summary>
        /// Builds a new group list on each call. Only the disabled color differs between callers:
        /// indicator arrows use LabelDisabledTextColor and slide view arrows use
        /// RadButtonDisabledTextColor.
        /// </summary>
        private static VisualStateGroupList CreateButtonStates(string disabledTextColorKey) {
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            commonStates.States.Add(CreateTextColorState("PointerOver", "RadOnAppSurfaceColor"));
            commonStates.States.Add(CreateTextColorState("Pressed", "RadOnAppSurfaceColorAlpha50"));
            commonStates.States.Add(CreateTextColorState("Disabled", disabledTextColorKey));
            var groups = new VisualStateGroupList();
            groups.Add(commonStates);
            return groups;
        }

        /// <summary>
        /// The setter has no TargetName, so it changes the text color of the button that owns the
        /// states.
        /// </summary>
        private static VisualState CreateTextColorState(string name, string colorKey) {
            var state = new VisualState { Name = name };
            state.Setters.Add(CreateSetter(Button.TextColorProperty, new DynamicResource(colorKey)));
            return state;
        }

        /// <summary>
        /// Lays out an indicator as three tracks along its axis, Auto/Star/Auto: previous arrow,
        /// centered dots, next arrow. Rows are used when vertical and columns when horizontal.
        /// </summary>
        private static object CreateIndicatorLayout(bool isVertical, Style navigationButtonStyle) {
            var grid = new Grid();
            if (isVertical) {
                grid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto));
            } else {
                grid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto));
            }

            // The previous button has no Grid.SetRow or SetColumn because the default of 0 already
            // puts it in the first track.
            var previousButton = new RadButton {
                Text = isVertical ? TelerikFont.IconUpArrow : TelerikFont.IconLeftArrow,
                Style = navigationButtonStyle,
                AutomationId = "RadSlideViewIndicatorNavigateToPreviousItemButton",
            };
            previousButton.SetBinding(Button.CommandProperty, TemplatedParentBinding("NavigateToPreviousItemCommand"));
            grid.Children.Add(previousButton);

            // The RadLayout sits in the star track and is centered on the axis, so the dots stay
            // centered between the two arrows.
            var layout = new RadLayout();
            if (isVertical) {
                Grid.SetRow(layout, 1);
                layout.VerticalOptions = LayoutOptions.Center;
            } else {
                Grid.SetColumn(layout, 1);
                layout.HorizontalOptions = LayoutOptions.Center;
            }

            // The content copies the indicator's items, paging and animation settings from the
            // templated parent, so changes on the indicator reach the dots.
            var content = new SlideViewIndicatorContent { AutomationId = "RadSlideViewIndicatorContent" };
            content.SetBinding(SlideViewIndicatorContent.ItemsSourceProperty, TemplatedParentBinding("ItemsSource"));
            content.SetBinding(SlideViewIndicatorContent.MaxVisibleItemsProperty, TemplatedParentBinding("MaxVisibleItems"));
            content.SetBinding(SlideViewIndicatorContent.CurrentIndexProperty, TemplatedParentBinding("CurrentIndex"));
            content.SetBinding(SlideViewIndicatorContent.AnimationDurationProperty, TemplatedParentBinding("AnimationDuration"));
            content.SetBinding(SlideViewIndicatorContent.AnimationEasingProperty, TemplatedParentBinding("AnimationEasing"));
            content.SetBinding(SlideViewIndicatorContent.NavigateOnItemTapProperty, TemplatedParentBinding("NavigateOnItemTap"));
            content.SetBinding(VisualElement.IsEnabledProperty, TemplatedParentBinding("IsEnabled"));
            // Orientation is set here as a constant, not bound, because each template builds only
            // one orientation. The content is centered on the cross axis.
            if (isVertical) {
                content.SetValue(SlideViewIndicatorContent.OrientationProperty, global::Telerik.Maui.Orientation.Vertical);
                content.HorizontalOptions = LayoutOptions.Center;
            } else {
                content.SetValue(SlideViewIndicatorContent.OrientationProperty, global::Telerik.Maui.Orientation.Horizontal);
                content.VerticalOptions = LayoutOptions.Center;
            }
            layout.Children.Add(content);
            grid.Children.Add(layout);

            var nextButton = new RadButton {
                Text = isVertical ? TelerikFont.IconDownArrow : TelerikFont.IconRightArrow,
                Style = navigationButtonStyle,
                AutomationId = "RadSlideViewIndicatorNavigateToNextItemButton",
            };
            nextButton.SetBinding(Button.CommandProperty, TemplatedParentBinding("NavigateToNextItemCommand"));
            if (isVertical) {
                Grid.SetRow(nextButton, 2);
            } else {
                Grid.SetColumn(nextButton, 2);
            }
            grid.Children.Add(nextButton);
            return grid;
        }

        /// <summary>
        /// The axes are the reverse of the indicator layout. A vertical slide view uses columns and
        /// a horizontal one uses rows, and the slides sit in the middle star track. The outer
        /// tracks are where the indicator styles place the indicator (row 2 or column 2). Both
        /// navigation areas overlay the slides in the middle track and align to its start and end.
        /// </summary>
        private static object CreateSlideViewLayout(bool isVertical, Style touchableViewStyle) {
            var grid = new Grid {
                BackgroundColor = Colors.Transparent,
                IsClippedToBounds = true,
            };
            if (isVertical) {
                grid.ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto));
            } else {
                grid.RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto));
            }

            var content = new SlideViewContent {
                StyleId = "PART_SlideViewContent",
                AutomationId = "RadSlideViewContent",
            };
            // Registers the content under "PART_SlideViewContent" in a name scope on the template
            // root, so name lookups inside this template resolve to it.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);
            nameScope.RegisterName("PART_SlideViewContent", content);

            // Both orientations bind to "Items", but the vertical tree reads it from the templated
            // parent, while the horizontal tree reads it from the nearest RadSlideView ancestor.
            var itemsSource = isVertical
                ? RelativeBindingSource.TemplatedParent
                : new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(RadSlideView), 1);
            content.SetBinding(SlideViewContent.ItemsProperty, new Binding("Items", source: itemsSource));
            content.SetBinding(SlideViewContent.SpacingProperty, TemplatedParentBinding("Spacing"));
            content.SetBinding(SlideViewContent.HasLoopingProperty, TemplatedParentBinding("HasLooping"));
            if (isVertical) {
                content.SetValue(SlideViewContent.OrientationProperty, global::Telerik.Maui.Orientation.Vertical);
                Grid.SetColumn(content, 1);
            } else {
                content.SetValue(SlideViewContent.OrientationProperty, global::Telerik.Maui.Orientation.Horizontal);
                Grid.SetRow(content, 1);
            }
            grid.Children.Add(content);

            // On phones and tablets, the touchable style makes each tap area transparent with a
            // 40-unit minimum across the sliding axis, giving a larger touch target. Other idioms
            // get a null style, so the area only wraps its button.
            var idiom = DeviceInfo.Current.Idiom;
            Style idiomStyle = idiom == DeviceIdiom.Phone || idiom == DeviceIdiom.Tablet ? touchableViewStyle : null;

            var previousArea = new StackLayout { Style = idiomStyle };
            if (isVertical) {
                Grid.SetColumn(previousArea, 1);
                previousArea.HorizontalOptions = LayoutOptions.Center;
                previousArea.VerticalOptions = LayoutOptions.Start;
            } else {
                Grid.SetRow(previousArea, 1);
                previousArea.HorizontalOptions = LayoutOptions.Start;
                previousArea.VerticalOptions = LayoutOptions.Center;
            }
            // The area and its button both bind to the same command, so a tap anywhere in the area
            // navigates, not only a tap on the arrow.
            var previousTap = new TapGestureRecognizer();
            previousTap.SetBinding(TapGestureRecognizer.CommandProperty, TemplatedParentBinding("NavigateToPreviousItemCommand"));
            previousArea.GestureRecognizers.Add(previousTap);
            var previousButton = new RadButton { AutomationId = "RadSlideViewNavigateToPreviousItemButton" };
            previousButton.SetBinding(Button.CommandProperty, TemplatedParentBinding("NavigateToPreviousItemCommand"));
            // The button style comes from the templated parent at runtime, not from this
            // dictionary, so the control decides which style applies.
            previousButton.SetBinding(VisualElement.StyleProperty, TemplatedParentBinding("ActualNavigateToPreviousItemButtonStyle"));
            previousArea.Children.Add(previousButton);
            grid.Children.Add(previousArea);

            var nextArea = new StackLayout { Style = idiomStyle };
            if (isVertical) {
                Grid.SetColumn(nextArea, 1);
                nextArea.HorizontalOptions = LayoutOptions.Center;
                nextArea.VerticalOptions = LayoutOptions.End;
            } else {
                nextArea.HorizontalOptions = LayoutOptions.End;
                nextArea.VerticalOptions = LayoutOptions.Center;
                Grid.SetRow(nextArea, 1);
            }
            var nextTap = new TapGestureRecognizer();
            nextTap.SetBinding(TapGestureRecognizer.CommandProperty, TemplatedParentBinding("NavigateToNextItemCommand"));
            nextArea.GestureRecognizers.Add(nextTap);
            var nextButton = new RadButton { AutomationId = "RadSlideViewNavigateToNextItemButton" };
            nextButton.SetBinding(Button.CommandProperty, TemplatedParentBinding("NavigateToNextItemCommand"));
            nextButton.SetBinding(VisualElement.StyleProperty, TemplatedParentBinding("ActualNavigateToNextItemButtonStyle"));
            nextArea.Children.Add(nextButton);
            grid.Children.Add(nextArea);

            // No grid position is set here. It comes from the bound ActualIndicatorStyle; for
            // example, SlideViewIndicatorStyleHorizontal puts the indicator in row 2,
            // bottom-center, with a 7-unit margin.
            var indicator = new SlideViewIndicator { AutomationId = "RadSlideViewIndicator" };
            indicator.SetBinding(SlideViewIndicator.ItemsSourceProperty, TemplatedParentBinding("IndicatorItemsSource"));
            indicator.SetBinding(SlideViewIndicator.CurrentIndexProperty, TemplatedParentBinding("CurrentIndex"));
            indicator.SetBinding(SlideViewIndicator.HasLoopingProperty, TemplatedParentBinding("HasLooping"));
            indicator.SetBinding(VisualElement.StyleProperty, TemplatedParentBinding("ActualIndicatorStyle"));
            indicator.SetBinding(VisualElement.IsEnabledProperty, TemplatedParentBinding("IsEnabled"));
            grid.Children.Add(indicator);
            return grid;
        }

        /// <summary>
        /// Produces a binding on the control the template is applied to, resolved by property name
        /// at runtime.
        /// </summary>
        private static Binding TemplatedParentBinding(string path) {
            return new Binding(path, source: RelativeBindingSource.TemplatedParent);
        }

        /// <summary>
        /// The value can be a constant, a DynamicResource, a Binding, a Style or a
        /// VisualStateGroupList, as the calls above show.
        /// </summary>
        private static Setter CreateSetter(BindableProperty property, object value) {
            return new Setter { Property = property, Value = value };
        }
    }
}
