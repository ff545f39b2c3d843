#nullable disable
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.AIPrompt;
using Telerik.Maui.Controls.CollectionView;
using Telerik.Maui.Controls.DataControls;
using DynamicResource = Microsoft.Maui.Controls.Internals.DynamicResource;
using INameScope = Microsoft.Maui.Controls.Internals.INameScope;
using NameScope = Microsoft.Maui.Controls.Internals.NameScope;
using TelerikFont = Telerik.Maui.TelerikFont;
using TelerikOrientation = Telerik.Maui.Orientation;

namespace Telerik.Theming.Telerik.Styles
{
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    [Microsoft.Maui.Controls.Xaml.XamlFilePath("TelerikTheming/Styles/Telerik/AIPrompt.xaml")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen, Version=10.0.0.0, Culture=neutral, PublicKeyToken=null", "10.0.0.0")]
    public partial class AIPrompt : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public AIPrompt(Microsoft.Maui.Controls.ResourceDictionary buttons, Microsoft.Maui.Controls.ResourceDictionary editor)
        {
            MergedDictionaries.Add(editor);
            MergedDictionaries.Add(buttons);
            InitializeComponent();
        }

        /// <summary>
        /// Styles added with Add and no key become implicit defaults for their target type. Setters
        /// that use Dynamic resolve their keys when the style is applied, so those keys may be
        /// defined later in this method.
        /// </summary>
        private void InitializeComponent()
        {
            var tabViewHeaderStyle = CreateStyle(typeof(TabViewHeader),
                CreateSetter(TabViewContentBase.BackgroundColorProperty, Dynamic("RadSurfaceAltColor")),
                CreateSetter(TabViewContentBase.BorderColorProperty, Dynamic("RadBorderColor")),
                CreateSetter(TabViewContentBase.BorderThicknessProperty, new Thickness(0, 0, 0, 1)),
                CreateSetter(TabViewContentBase.CornerRadiusProperty, new Thickness(0)),
                CreateSetter(TabViewContentBase.ContentPaddingProperty, new Thickness(8)),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Fill),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Fill));
            this["RadAIPromptTabViewHeaderStyle"] = tabViewHeaderStyle;

            var tabViewContentStyle = CreateStyle(typeof(TabViewContent),
                CreateSetter(TabViewContentBase.BackgroundColorProperty, Dynamic("RadSurfaceColor")),
                CreateSetter(TabViewContentBase.BorderThicknessProperty, new Thickness(0)),
                CreateSetter(TabViewContentBase.CornerRadiusProperty, new Thickness(0)),
                CreateSetter(TemplatedView.PaddingProperty, new Thickness(0)));
            this["RadAIPromptTabViewContentStyle"] = tabViewContentStyle;

            var headerItemStyle = CreateStyle(typeof(TabViewHeaderItem),
                CreateSetter(TabViewHeaderItem.TextColorProperty, Dynamic("RadPrimaryColor")),
                CreateSetter(TabViewContentBase.BorderColorProperty, Colors.Transparent),
                CreateSetter(TabViewContentBase.BorderThicknessProperty, new Thickness(0)),
                CreateSetter(TabViewContentBase.CornerRadiusProperty, new Thickness(4)),
                CreateSetter(TabViewContentBase.ContentPaddingProperty, new Thickness(9, 5)),
                CreateSetter(TabViewHeaderItem.ImagePositionProperty, TabViewHeaderPosition.Left),
                CreateSetter(TabViewHeaderItem.ImageSpacingProperty, 2d),
                CreateSetter(TabViewHeaderItem.ImageWidthProperty, 16d),
                CreateSetter(TabViewHeaderItem.ImageHeightProperty, 16d),
                CreateSetter(View.MarginProperty, new Thickness(0, 0, 8, 0)),
                CreateSetter(TabViewHeaderItem.HorizontalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(TabViewHeaderItem.VerticalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Start),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center),
                CreateVisualStatesSetter(CreateGroup("CommonStates",
                    CreateState("Normal",
                        CreateSetter(TabViewContentBase.BackgroundColorProperty, Colors.Transparent)),
                    CreateState("PointerOver",
                        CreateSetter(TabViewContentBase.BackgroundColorProperty, Dynamic("RadPrimaryColorAlpha4"))),
                    CreateState("Selected",
                        CreateSetter(TabViewContentBase.BackgroundColorProperty, Dynamic("RadPrimaryColorAlpha16"))),
                    CreateState("Disabled",
                        CreateSetter(TabViewContentBase.BackgroundColorProperty, Colors.Transparent),
                        CreateSetter(VisualElement.OpacityProperty, 0.6)))));
            this["RadAIPromptHeaderItemStyle"] = headerItemStyle;

            var headerItemTemplate = new ControlTemplate(() =>
            {
                var border = new RadBorder();
                border.SetBinding(VisualElement.BackgroundColorProperty, TemplateBinding("BackgroundColor"));
                border.SetBinding(RadBorder.BorderColorProperty, TemplateBinding("BorderColor"));
                border.SetBinding(RadBorder.BorderThicknessProperty, TemplateBinding("BorderThickness"));
                border.SetBinding(RadBorder.CornerRadiusProperty, TemplateBinding("CornerRadius"));
                border.SetBinding(TemplatedView.PaddingProperty, TemplateBinding("ContentPadding"));
                border.SetBinding(ContentView.ContentProperty, TemplateBinding("Content"));

                var root = new Grid();
                root.Children.Add(border);
                return root;
            });
            this["RadAIPromptHeaderItemTemplate"] = headerItemTemplate;

            var tabViewStyle = CreateStyle(typeof(RadTabView),
                CreateSetter(RadTabView.HeaderStyleProperty, Dynamic("RadAIPromptTabViewHeaderStyle")),
                CreateSetter(RadTabView.HeaderItemStyleProperty, headerItemStyle),
                CreateSetter(RadTabView.HeaderItemTemplateProperty, headerItemTemplate),
                CreateSetter(RadTabView.ContentStyleProperty, Dynamic("RadAIPromptTabViewContentStyle")),
                CreateSetter(RadTabView.IsHeaderOverlaidProperty, false),
                CreateVisualStatesSetter(CreateGroup("CommonStates",
                    CreateState("Normal"),
                    CreateState("Disabled",
                        CreateSetter(VisualElement.OpacityProperty, 0.6)))));
            this["RadAIPromptTabViewStyle"] = tabViewStyle;

            var inputViewTemplate = new ControlTemplate(() =>
            {
                var rootGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Star),
                        new RowDefinition(GridLength.Auto)),
                    RowSpacing = 16,
                    Margin = new Thickness(16),
                };
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(rootGrid, nameScope);
                RegisterName(nameScope, rootGrid, "rootGrid");

                var editor = new RadEditor();
                editor.SetBinding(RadInputView.TextProperty, new Binding("InputText", BindingMode.TwoWay, source: RelativeBindingSource.TemplatedParent));
                editor.SetBinding(RadCompositeContentView.StyleProperty, TemplateBinding("ActualInputEditorStyle"));
                editor.SetValue(RadInputView.CornerRadiusProperty, new CornerRadius(4));

                var editorContainer = new Grid { Margin = new Thickness(0) };
                editorContainer.Children.Add(editor);
                rootGrid.Children.Add(editorContainer);

                var suggestionsExpander = new RadExpander();
                Grid.SetRow(suggestionsExpander, 1);
                suggestionsExpander.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualSuggestionsExpanderStyle"));
                rootGrid.Children.Add(suggestionsExpander);

                var inputButton = new RadTemplatedButton();
                Grid.SetRow(inputButton, 2);
                inputButton.SetBinding(RadButtonBase.StyleProperty, TemplateBinding("ActualInputButtonStyle"));
                rootGrid.Children.Add(inputButton);

                return rootGrid;
            });
            this.Add(CreateStyle(typeof(AIPromptInputView),
                CreateSetter(AIPromptView.ControlTemplateProperty, inputViewTemplate)));

            var inputButtonStyle = CreateStyle(typeof(RadTemplatedButton),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Start));
            inputButtonStyle.BasedOn = (Style)this.FindResource("RadPrimaryTemplatedButtonStyle");
            this["AIPromptInputButtonStyle"] = inputButtonStyle;

            var inputEditorStyle = CreateStyle(typeof(RadEditor),
                CreateSetter(View.MarginProperty, new Thickness(0)));
            inputEditorStyle.BasedOn = (Style)this.FindResource("RadEditorStyle");
            this["AIPromptInputEditorStyle"] = inputEditorStyle;

            var suggestionsExpanderStyle = CreateStyle(typeof(RadExpander),
                CreateSetter(RadExpander.HeaderStyleProperty, CreateStyle(typeof(ExpanderHeader),
                    CreateSetter(ExpandableViewHeader.IndicatorColorProperty, Dynamic("RadOnAppSurfaceColor")),
                    CreateSetter(RadBorderContentView.BackgroundColorProperty, Colors.Transparent),
                    CreateSetter(RadBorderContentView.BorderColorProperty, Dynamic("RadBorderColor")))));
            this["AIPromptSuggestionsExpanderStyle"] = suggestionsExpanderStyle;

            var itemShadow = new Shadow
            {
                Offset = new Point(0, 0),
                Radius = 0f,
                Brush = ParseBrush("Transparent"),
            };
            this["AIPromptViewItemShadow"] = itemShadow;

            this["AIPromptSuggestionLabelStyle"] = CreateStyle(typeof(Label),
                CreateSetter(Label.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                CreateVisualStatesSetter(CreateGroup("CommonStates",
                    CreateState("Normal"),
                    CreateState("Disabled",
                        CreateSetter(VisualElement.OpacityProperty, 0.6)))));

            var suggestionStyle = CreateStyle(typeof(AIPromptInputSuggestionView),
                CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSurfaceColor")),
                CreateSetter(RadBorderContentView.BorderColorProperty, Dynamic("RadBorderColor")),
                CreateSetter(VisualElement.ShadowProperty, itemShadow),
                CreateSetter(AIPromptInputSuggestionView.LabelStyleProperty, Dynamic("AIPromptSuggestionLabelStyle")),
                CreateVisualStatesSetter(CreateGroup("CommonStates",
                    CreateState("Normal",
                        CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSurfaceColor"))),
                    CreateState("PointerOver",
                        CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSecondarySubtleHoverColor"))),
                    CreateState("Disabled",
                        CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSurfaceColor"))))));
            this["AIPromptSuggestionStyle"] = suggestionStyle;

            this["AIPromptOutputItemTitleLabelStyle"] = CreateStyle(typeof(Label),
                CreateSetter(Label.TextColorProperty, Dynamic("RadOnAppSurfaceColor")));

            this["AIPromptOutputItemInputTextLabelStyle"] = CreateStyle(typeof(Label),
                CreateSetter(Label.TextColorProperty, Dynamic("RadSubtleColor")));

            this["AIPromptOutputItemResponseTextLabelStyle"] = CreateStyle(typeof(Label),
                CreateSetter(Label.TextColorProperty, Dynamic("RadOnAppSurfaceColor")));

            var copyButtonStyle = new Style(typeof(RadTemplatedButton));
            copyButtonStyle.BasedOn = (Style)this.FindResource("RadFlatTemplatedButtonStyle");
            this["AIPromptOutputItemCopyButtonStyle"] = copyButtonStyle;

            var retryButtonStyle = new Style(typeof(RadTemplatedButton));
            retryButtonStyle.BasedOn = (Style)this.FindResource("RadFlatTemplatedButtonStyle");
            this["AIPromptOutputItemRetryButtonStyle"] = retryButtonStyle;

            var ratingViewTemplate = new ControlTemplate(() =>
            {
                var root = new HorizontalStackLayout();
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(root, nameScope);

                var likeButton = new RadToggleButton();
                RegisterName(nameScope, likeButton, "PART_LikeToggleButton");
                var dislikeButton = new RadToggleButton();
                RegisterName(nameScope, dislikeButton, "PART_DislikeToggleButton");

                var toggleButtonStyle = CreateStyle(typeof(RadToggleButton),
                    CreateSetter(VisualElement.MinimumWidthRequestProperty, 36d),
                    CreateSetter(VisualElement.MinimumHeightRequestProperty, 20d),
                    CreateSetter(RadToggleButton.FontFamilyProperty, TelerikFont.Name),
                    CreateSetter(RadToggleButton.FontSizeProperty, 12d),
                    CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                    CreateSetter(RadButtonBase.BackgroundProperty, ParseBrush("Transparent")),
                    CreateSetter(RadButtonBase.BorderThicknessProperty, new Thickness(0)),
                    CreateSetter(RadButtonBase.PaddingProperty, new Thickness(0)),
                    CreateSetter(VisualElement.ShadowProperty, null),
                    CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center),
                    CreateVisualStatesSetter(CreateGroup("CommonStates",
                        CreateState("Normal",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, ParseBrush("Transparent"))),
                        CreateState("Focused"),
                        CreateState("MouseOver",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadOnAppSurfaceColorAlpha4"))),
                        CreateState("FocusedMouseOver",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadOnAppSurfaceColorAlpha4"))),
                        CreateState("Pressed",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadOnAppSurfaceColorAlpha16"))),
                        CreateState("FocusedPressed",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadOnAppSurfaceColorAlpha16"))),
                        CreateState("Disabled",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, ParseBrush("Transparent")),
                            CreateSetter(VisualElement.OpacityProperty, 0.6)),
                        CreateState("Toggled",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadPrimaryColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, ParseBrush("Transparent"))),
                        CreateState("FocusedToggled",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadPrimaryColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, ParseBrush("Transparent"))),
                        CreateState("ToggledMouseOver",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadPrimaryColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadOnAppSurfaceColorAlpha4"))),
                        CreateState("FocusedToggledMouseOver",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadPrimaryColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadOnAppSurfaceColorAlpha4"))),
                        CreateState("ToggledPressed",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadPrimaryColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadOnAppSurfaceColorAlpha16"))),
                        CreateState("FocusedToggledPressed",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadPrimaryColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadOnAppSurfaceColorAlpha16"))),
                        CreateState("ToggledDisabled",
                            CreateSetter(RadToggleButton.TextColorProperty, Dynamic("RadPrimaryColor")),
                            CreateSetter(RadButtonBase.BackgroundProperty, ParseBrush("Transparent")),
                            CreateSetter(VisualElement.OpacityProperty, 0.6)))));
                root.Resources.Add(toggleButtonStyle);

                likeButton.SetValue(RadToggleButton.ContentProperty, TelerikFont.IconThumbsUp);
                root.Children.Add(likeButton);
                dislikeButton.SetValue(RadToggleButton.ContentProperty, TelerikFont.IconThumbsDown);
                root.Children.Add(dislikeButton);

                return root;
            });
            this["AIPromptRatingViewControlTemplate"] = ratingViewTemplate;

            this["AIPromptRatingStyle"] = CreateStyle(typeof(AIPromptRatingView),
                CreateSetter(TemplatedView.ControlTemplateProperty, ratingViewTemplate));

            var outputItemStyle = CreateStyle(typeof(AIPromptOutputItemView),
                CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSurfaceAltColor")),
                CreateSetter(RadBorderContentView.BorderColorProperty, Dynamic("RadBorderColor")),
                CreateSetter(RadBorderContentView.BorderThicknessProperty, new Thickness(1)),
                CreateSetter(RadBorderContentView.CornerRadiusProperty, new Thickness(8)),
                CreateSetter(View.MarginProperty, new Thickness(0)),
                CreateSetter(AIPromptOutputItemView.TitleLabelStyleProperty, Dynamic("AIPromptOutputItemTitleLabelStyle")),
                CreateSetter(AIPromptOutputItemView.InputTextLabelStyleProperty, Dynamic("AIPromptOutputItemInputTextLabelStyle")),
                CreateSetter(AIPromptOutputItemView.ResponseTextLabelStyleProperty, Dynamic("AIPromptOutputItemResponseTextLabelStyle")),
                CreateSetter(AIPromptOutputItemView.CopyButtonStyleProperty, Dynamic("AIPromptOutputItemCopyButtonStyle")),
                CreateSetter(AIPromptOutputItemView.RetryButtonStyleProperty, Dynamic("AIPromptOutputItemRetryButtonStyle")),
                CreateSetter(AIPromptOutputItemView.RatingStyleProperty, Dynamic("AIPromptRatingStyle")));
            this["AIPromptOutputItemStyle"] = outputItemStyle;

            var outputItemTemplate = new DataTemplate(() =>
            {
                var outputItem = new AIPromptOutputItemView();
                outputItem.SetBinding(RadCompositeContentView.StyleProperty, AncestorBinding("ActualOutputItemStyle", typeof(AIPromptOutputView)));
                outputItem.SetValue(VisualElement.ShadowProperty, itemShadow);
                return outputItem;
            });
            this["AIPromptOutputItemTemplate"] = outputItemTemplate;

            this["AIPromptOuputViewItemStyle"] = CreateStyle(typeof(RadCollectionViewItemView),
                CreateSetter(RadBorder.BorderThicknessProperty, new Thickness(0)),
                CreateSetter(TemplatedView.ControlTemplateProperty, new ControlTemplate(() => new ContentPresenter())),
                CreateVisualStatesSetter(
                    CreateGroup("CommonStates",
                        CreateState("Normal"),
                        CreateState("MouseOver"),
                        CreateState("Selected"),
                        CreateState("Disabled")),
                    CreateGroup("OrientationStates",
                        CreateState("Vertical"),
                        CreateState("Horizontal"))));

            var outputViewTemplate = new ControlTemplate(() =>
            {
                var collectionView = new RadCollectionView();
                collectionView.SetValue(RadCollectionView.ItemTemplateProperty, outputItemTemplate);
                collectionView.SetBinding(RadCollectionView.ItemsSourceProperty, TemplateBinding("OutputItems"));
                collectionView.SetDynamicResource(RadCollectionView.ItemViewStyleProperty, "AIPromptOuputViewItemStyle");
                collectionView.SetValue(RadCollectionView.SelectionModeProperty, CollectionViewSelectionMode.None);
                collectionView.SetValue(View.MarginProperty, new Thickness(16));

                var itemsLayout = new CollectionViewLinearLayout();
                itemsLayout.SetValue(CollectionViewLayoutBase.OrientationProperty, TelerikOrientation.Vertical);
                itemsLayout.SetValue(CollectionViewLinearLayout.ItemSpacingProperty, 12d);
                collectionView.SetValue(RadCollectionView.ItemsLayoutProperty, itemsLayout);

                return collectionView;
            });
            this.Add(CreateStyle(typeof(AIPromptOutputView),
                CreateSetter(AIPromptView.ControlTemplateProperty, outputViewTemplate)));

            var commandTemplate = new DataTemplate(() =>
            {
                var commandItem = new AIPromptCommandItemView();
                commandItem.SetBinding(RadCompositeContentView.StyleProperty, AncestorBinding("ActualCommandStyle", typeof(AIPromptCommandView)));
                return commandItem;
            });
            this["AIPromptCommandTemplate"] = commandTemplate;

            var commandGroupTemplate = new DataTemplate(() =>
            {
                var commandGroup = new AIPromptCommandGroupView();
                commandGroup.SetBinding(RadCompositeContentView.StyleProperty, AncestorBinding("ActualCommandGroupStyle", typeof(AIPromptCommandView)));
                return commandGroup;
            });
            this["AIPromptCommandGroupTemplate"] = commandGroupTemplate;

            var commandTemplateSelector = new AIPromptCommandTemplateSelector
            {
                CommandTemplate = commandTemplate,
                GroupTemplate = commandGroupTemplate,
            };
            this["AIPromptCommandTemplateSelector"] = commandTemplateSelector;

            var commandsLayoutTemplate = new DataTemplate(() =>
            {
                var layout = new VerticalStackLayout();
                layout.SetValue(StackBase.SpacingProperty, 8d);
                return layout;
            });
            this["AIPromptCommandsItemsControlItemsLayoutTemplate"] = commandsLayoutTemplate;

            var commandViewTemplate = new ControlTemplate(() =>
            {
                var itemsControl = new NonVirtualizedItemsControl();
                itemsControl.SetValue(NonVirtualizedItemsControl.SelectionModeProperty, Microsoft.Maui.Controls.SelectionMode.None);
                itemsControl.SetValue(NonVirtualizedItemsControl.ItemTemplateProperty, commandTemplateSelector);
                itemsControl.SetBinding(NonVirtualizedItemsControl.ItemTappedCommandProperty, TemplateBinding("CommandTappedCommand"));
                itemsControl.SetBinding(NonVirtualizedItemsControl.ItemsSourceProperty, TemplateBinding("Commands"));
                itemsControl.ItemsLayoutTemplate = commandsLayoutTemplate;
                itemsControl.SetValue(View.MarginProperty, new Thickness(16));
                return itemsControl;
            });
            this.Add(CreateStyle(typeof(AIPromptCommandView),
                CreateSetter(AIPromptView.ControlTemplateProperty, commandViewTemplate)));

            this["AIPromptCommandLabelStyle"] = CreateStyle(typeof(Label),
                CreateSetter(Label.TextColorProperty, Dynamic("RadOnAppSurfaceColor")),
                CreateVisualStatesSetter(CreateGroup("CommonStates",
                    CreateState("Normal"),
                    CreateState("Disabled",
                        CreateSetter(VisualElement.OpacityProperty, 0.6)))));

            this["AIPromptCommandStyle"] = CreateStyle(typeof(AIPromptCommandItemView),
                CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSurfaceColor")),
                CreateSetter(RadBorderContentView.BorderColorProperty, Dynamic("RadBorderColor")),
                CreateSetter(VisualElement.ShadowProperty, itemShadow),
                CreateSetter(AIPromptCommandItemView.LabelStyleProperty, Dynamic("AIPromptCommandLabelStyle")),
                CreateVisualStatesSetter(CreateGroup("CommonStates",
                    CreateState("Normal",
                        CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSurfaceColor"))),
                    CreateState("PointerOver",
                        CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSecondarySubtleHoverColor"))),
                    CreateState("Disabled",
                        CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSurfaceColor"))))));

            this["AIPromptCommandGroupStyle"] = CreateStyle(typeof(AIPromptCommandGroupView),
                CreateSetter(AIPromptCommandGroupView.ExpanderStyleProperty, CreateStyle(typeof(RadExpander),
                    CreateSetter(RadExpander.HeaderStyleProperty, CreateStyle(typeof(ExpanderHeader),
                        CreateSetter(ExpandableViewHeader.IndicatorColorProperty, Dynamic("RadOnAppSurfaceColor")),
                        CreateSetter(RadBorderContentView.BackgroundColorProperty, Colors.Transparent),
                        CreateSetter(RadBorderContentView.BorderColorProperty, Dynamic("RadBorderColor")))))));

            var aiPromptStyle = CreateStyle(typeof(RadAIPrompt),
                CreateSetter(RadAIPrompt.TabViewStyleProperty, tabViewStyle),
                CreateSetter(RadAIPrompt.InputButtonStyleProperty, inputButtonStyle),
                CreateSetter(RadAIPrompt.InputEditorStyleProperty, inputEditorStyle),
                CreateSetter(RadAIPrompt.SuggestionsExpanderStyleProperty, suggestionsExpanderStyle),
                CreateSetter(RadAIPrompt.SuggestionStyleProperty, suggestionStyle),
                CreateSetter(RadAIPrompt.OutputItemStyleProperty, outputItemStyle),
                CreateSetter(RadAIPrompt.CommandStyleProperty, Dynamic("AIPromptCommandStyle")),
                CreateSetter(RadAIPrompt.CommandGroupStyleProperty, Dynamic("AIPromptCommandGroupStyle")));
            this["RadAIPromptStyle"] = aiPromptStyle;

            this.Add(new Style(typeof(RadAIPrompt)) { BasedOn = aiPromptStyle });

            var closePopupButtonStyle = CreateStyle(typeof(RadTemplatedButton),
                CreateSetter(RadButtonBase.BorderThicknessProperty, new Thickness(0)),
                CreateSetter(RadButtonBase.PaddingProperty, new Thickness(0)));
            closePopupButtonStyle.BasedOn = (Style)this.FindResource("RadTemplatedButtonStyle");
            this["RadAIPromptClosePopupButtonStyle"] = closePopupButtonStyle;

            var popupContentViewShadow = new Shadow
            {
                Offset = new Point(0, 8),
                Radius = 40f,
                Brush = ParseBrush("#40000000"),
            };
            this["AIPromptPopupContentViewShadow"] = popupContentViewShadow;

            var popupContentViewTemplate = new ControlTemplate(() =>
            {
                var border = new RadBorder();
                border.SetBinding(VisualElement.BackgroundColorProperty, TemplateBinding("BackgroundColor"));
                border.SetBinding(VisualElement.BackgroundProperty, TemplateBinding("Background"));
                border.SetBinding(RadBorder.BorderColorProperty, TemplateBinding("BorderColor"));
                border.SetBinding(RadBorder.BorderBrushProperty, TemplateBinding("BorderBrush"));
                border.SetBinding(RadBorder.BorderThicknessProperty, TemplateBinding("BorderThickness"));
                border.SetBinding(RadBorder.CornerRadiusProperty, TemplateBinding("CornerRadius"));
                border.SetBinding(TemplatedView.PaddingProperty, TemplateBinding("ContentPadding"));
                border.SetValue(VisualElement.ShadowProperty, popupContentViewShadow);

                var contentGrid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(new GridLength(48, GridUnitType.Absolute)),
                        new RowDefinition(GridLength.Star)),
                };

                var contentPresenter = new ContentPresenter();
                Grid.SetRowSpan(contentPresenter, 2);
                contentGrid.Children.Add(contentPresenter);

                var closeButtonContainer = new Grid
                {
                    Padding = new Thickness(8),
                    Margin = new Thickness(8),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                };

                var closeTapGesture = new TapGestureRecognizer();
                closeTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, TemplateBinding("ActualClosePopupCommand"));
                closeButtonContainer.GestureRecognizers.Add(closeTapGesture);

                var closeButton = new RadTemplatedButton();
                closeButton.SetBinding(RadButtonBase.StyleProperty, TemplateBinding("ActualClosePopupButtonStyle"));
                closeButtonContainer.Children.Add(closeButton);
                contentGrid.Children.Add(closeButtonContainer);

                border.SetValue(ContentView.ContentProperty, contentGrid);
                return border;
            });
            this["AIPromptPopupContentViewControlTemplate"] = popupContentViewTemplate;

            var popupContentViewStyle = CreateStyle(typeof(AIPromptPopupContentView),
                CreateSetter(RadCompositeContentView.ControlTemplateProperty, popupContentViewTemplate),
                CreateSetter(RadBorderContentView.BackgroundColorProperty, Dynamic("RadSurfaceAltColor")),
                CreateSetter(AIPromptPopupContentView.ClosePopupButtonStyleProperty, closePopupButtonStyle),
                CreateSetter(RadBorderContentView.CornerRadiusProperty, new Thickness(0)));
            this["RadAIPromptPopupContentViewStyle"] = popupContentViewStyle;

            var aiPromptButtonStyle = CreateStyle(typeof(RadAIPromptButton),
                CreateSetter(VisualElement.WidthRequestProperty, 36d),
                CreateSetter(VisualElement.HeightRequestProperty, 36d),
                CreateSetter(RadTemplatedButton.FontFamilyProperty, TelerikFont.Name),
                CreateSetter(RadTemplatedButton.FontSizeProperty, 16d),
                CreateSetter(RadTemplatedButton.TextColorProperty, Dynamic("RadOnPrimaryColor")),
                CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadPrimaryColor")),
                CreateSetter(RadButtonBase.BorderBrushProperty, ParseBrush("Transparent")),
                CreateSetter(RadTemplatedButton.ContentProperty, TelerikFont.IconSparkle),
                CreateSetter(RadButtonBase.CornerRadiusProperty, new CornerRadius(18)),
                CreateSetter(RadButtonBase.PaddingProperty, new Thickness(0)),
                CreateSetter(RadTemplatedButton.HorizontalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(RadTemplatedButton.VerticalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(RadAIPromptButton.PopupContentViewStyleProperty, popupContentViewStyle),
                CreateVisualStatesSetter(CreateGroup("CommonStates",
                    CreateState("Normal",
                        CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadPrimaryColor"))),
                    CreateState("MouseOver",
                        CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadPrimaryHoverColor"))),
                    CreateState("FocusedMouseOver",
                        CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadPrimaryHoverColor"))),
                    CreateState("Pressed",
                        CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadPrimaryActiveColor"))),
                    CreateState("FocusedPressed",
                        CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadPrimaryActiveColor"))),
                    CreateState("Disabled",
                        CreateSetter(RadButtonBase.BackgroundProperty, Dynamic("RadPrimaryColor")),
                        CreateSetter(VisualElement.OpacityProperty, 0.6)))));
            this["RadAIPromptButtonStyle"] = aiPromptButtonStyle;

            this.Add(new Style(typeof(RadAIPromptButton)) { BasedOn = aiPromptButtonStyle });
        }

        /// <summary>
        /// Looks in this dictionary first, then in the application resources, and throws
        /// KeyNotFoundException if neither has the key. The BasedOn lookups in InitializeComponent
        /// call this, so base button and editor styles must already be present when the dictionary
        /// is built.
        /// </summary>
        private object FindResource(string key)
        {
            if (this.TryGetValue(key, out object value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new KeyNotFoundException($"Resource '{key}' was not found.");
        }

        private static Setter CreateSetter(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }

        private static Style CreateStyle(Type targetType, params Setter[] setters)
        {
            var style = new Style(targetType);
            foreach (var setter in setters)
            {
                style.Setters.Add(setter);
            }

            return style;
        }

        private static VisualState CreateState(string name, params Setter[] setters)
        {
            var state = new VisualState { Name = name };
            foreach (var setter in setters)
            {
                state.Setters.Add(setter);
            }

            return state;
        }

        private static VisualStateGroup CreateGroup(string name, params VisualState[] states)
        {
            var group = new VisualStateGroup { Name = name };
            foreach (var state in states)
            {
                group.States.Add(state);
            }

            return group;
        }

        private static Setter CreateVisualStatesSetter(params VisualStateGroup[] groups)
        {
            var groupList = new VisualStateGroupList();
            foreach (var group in groups)
            {
                groupList.Add(group);
            }

            return CreateSetter(VisualStateManager.VisualStateGroupsProperty, groupList);
        }

        private static DynamicResource Dynamic(string key)
        {
            return new DynamicResource(key);
        }

        private static Binding TemplateBinding(string path)
        {
            // Binds to the control that uses the template, not to the BindingContext.
            return new Binding(path, source: RelativeBindingSource.TemplatedParent);
        }

        private static Binding AncestorBinding(string path, Type ancestorType)
        {
            // Ancestor level 1 binds to the nearest enclosing element of the given type, not to an
            // outer one.
            return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, ancestorType, 1));
        }

        private static Brush ParseBrush(string value)
        {
            // Returns null if the converted value is not a Brush.
            return new BrushTypeConverter().ConvertFromInvariantString(value) as Brush;
        }

        private static void RegisterName(INameScope nameScope, Element element, string name)
        {
            nameScope.RegisterName(name, element);
            // Sets StyleId to the name only if it is null, so a StyleId set earlier is kept.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Builds a typed one-way binding from an AIPromptOutputView to its ActualOutputItemStyle,
        /// taking the source from the markup extension so it matches what the XAML declared.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase CreateOutputItemStyleBinding(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension)
        {
            // No converter is supplied, so the Style read from the view is passed through unchanged.
            global::System.Action<global::Telerik.Maui.Controls.AIPrompt.AIPromptOutputView, global::Microsoft.Maui.Controls.Style> cvt = null;
            // The getter always reports success, so a null ActualOutputItemStyle is applied as null
            // instead of falling back; the handler entry listens on the view itself for changes to the
            // property name given.
            var obj = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Telerik.Maui.Controls.AIPrompt.AIPromptOutputView, global::Microsoft.Maui.Controls.Style>(
                static source => (source.ActualOutputItemStyle, true), cvt,
                new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptOutputView, object>, string>[]
                {
                    new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptOutputView, object>, string>(static source => source, "ActualOutputItemStyle")
                });
            ((global::Microsoft.Maui.Controls.Internals.TypedBindingBase)obj).Source = @extension.Source;
            return obj;
        }

        /// <summary>
        /// Same pattern as the output item binding, reading ActualCommandStyle from an
        /// AIPromptCommandView; the property name string must match the getter or updates are missed.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase CreateCommandStyleBinding(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension)
        {
            global::System.Action<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, global::Microsoft.Maui.Controls.Style> cvt = null;
            var obj = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, global::Microsoft.Maui.Controls.Style>(
                static source => (source.ActualCommandStyle, true), cvt,
                new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, object>, string>[]
                {
                    new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, object>, string>(static source => source, "ActualCommandStyle")
                });
            ((global::Microsoft.Maui.Controls.Internals.TypedBindingBase)obj).Source = @extension.Source;
            return obj;
        }

        /// <summary>
        /// Reads ActualCommandGroupStyle, again from AIPromptCommandView, so command groups share the
        /// command view type.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase CreateCommandGroupStyleBinding(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension)
        {
            global::System.Action<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, global::Microsoft.Maui.Controls.Style> cvt = null;
            var obj = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, global::Microsoft.Maui.Controls.Style>(
                static source => (source.ActualCommandGroupStyle, true), cvt,
                new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, object>, string>[]
                {
                    new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.AIPrompt.AIPromptCommandView, object>, string>(static source => source, "ActualCommandGroupStyle")
                });
            ((global::Microsoft.Maui.Controls.Internals.TypedBindingBase)obj).Source = @extension.Source;
            return obj;
        }
    }
}
