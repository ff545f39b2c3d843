/*
 * Builds, in code, the theme resource dictionary for a prompt input control and its attached-file
 * list, send, speech-to-text and more buttons. The two dictionaries given to the constructor are
 * merged before any resource is created, so lookups by key can resolve through them. Resources are
 * created in order because later styles reuse earlier ones, either as variables or by key. Each
 * keyed control style also gets an implicit style based on it. Small static helpers build the
 * styles, setters, visual states and bindings.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Telerik.Maui;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.PromptInput;

namespace Telerik.Theming.Telerik.Styles {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptInput : ResourceDictionary {
        public PromptInput(Microsoft.Maui.Controls.ResourceDictionary buttons, Microsoft.Maui.Controls.ResourceDictionary entry) {
            // These must be merged before InitializeComponent, because it looks up
            // "RadTemplatedButtonStyle" by key and that lookup throws if the key is missing.
            this.MergedDictionaries.Add(buttons);
            this.MergedDictionaries.Add(entry);
            InitializeComponent();
        }

        private void InitializeComponent() {
            var contentViewTemplateBorderStyle = CreateStyle(typeof(RadBorder),
                CreateSetter(VisualElement.BackgroundColorProperty, CreateTemplateBinding("BackgroundColor")),
                CreateSetter(VisualElement.BackgroundProperty, CreateTemplateBinding("Background")),
                CreateSetter(RadBorder.BorderColorProperty, CreateTemplateBinding("BorderColor")),
                CreateSetter(RadBorder.BorderBrushProperty, CreateTemplateBinding("BorderBrush")),
                CreateSetter(RadBorder.BorderThicknessProperty, CreateTemplateBinding("BorderThickness")),
                CreateSetter(RadBorder.CornerRadiusProperty, CreateTemplateBinding("CornerRadius")),
                CreateSetter(TemplatedView.PaddingProperty, CreateTemplateBinding("ContentPadding")));
            this["ContentViewTemplateBorderStyle"] = contentViewTemplateBorderStyle;

            this["VanillaControlTemplate"] = new ControlTemplate(() => new ContentPresenter());

            this["EmptyVisualStates"] = CreateCommonStates(
                CreateState("Normal"),
                CreateState("MouseOver"),
                CreateState("Focused"),
                CreateState("Disabled"));

            var sendButtonImageSource = CreateFontImageSource(TelerikFont.IconSendMessage);
            this["PromptInputSendButtonImageSource"] = sendButtonImageSource;

            var moreButtonActionItemViewVisualStates = CreateCommonStates(
                CreateState("Normal",
                    CreateSetter(RadButtonBase.BackgroundProperty, CreateTransparentBrush())),
                CreateState("MouseOver",
                    CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadBaseHoverColor"))),
                CreateState("Disabled",
                    CreateSetter(VisualElement.OpacityProperty, 0.6d)));
            this["PromptInputMoreButtonActionItemViewVisualStates"] = moreButtonActionItemViewVisualStates;

            var moreButtonActionItemViewStyle = CreateStyle(typeof(RadTemplatedButton),
                CreateSetter(RadButtonBase.PaddingProperty, new Thickness(0d)),
                CreateSetter(RadButtonBase.BorderThicknessProperty, new Thickness(0d)),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Fill),
                CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center),
                CreateSetter(VisualElement.MinimumHeightRequestProperty, 24d),
                CreateSetter(VisualElement.MinimumWidthRequestProperty, 144d),
                CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor")),
                CreateSetter(RadButtonBase.BackgroundProperty, CreateTransparentBrush()),
                CreateSetter(RadButtonBase.CornerRadiusProperty, new CornerRadius(4d)),
                CreateSetter(VisualStateManager.VisualStateGroupsProperty, moreButtonActionItemViewVisualStates));
            this["PromptInputMoreButtonActionItemViewStyle"] = moreButtonActionItemViewStyle;

            this["PromptInputMoreButtonContentItemTemplate"] = new DataTemplate(() => {
                var button = new RadTemplatedButton();
                button.SetBinding(RadButtonBase.CommandProperty, new Binding("Command"));
                button.SetBinding(RadButtonBase.CommandParameterProperty, new Binding("CommandParameter"));
                button.SetValue(RadButtonBase.StyleProperty, FindResource("PromptInputMoreButtonActionItemViewStyle"));
                button.SetValue(RadButtonBase.PaddingProperty, new Thickness(8d, 0d));

                var content = new HorizontalStackLayout { Spacing = 8d };

                var image = new Image {
                    WidthRequest = 16d,
                    HeightRequest = 16d,
                    VerticalOptions = LayoutOptions.Center,
                };
                image.SetBinding(Image.SourceProperty, new Binding("ImageSource"));
                image.SetBinding(FontImageSourceUtils.FallbackColorProperty, CreateAncestorBinding("TextColor", typeof(RadTemplatedButton)));
                content.Children.Add(image);

                var label = new Label {
                    FontSize = 14d,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                label.SetBinding(Label.TextProperty, new Binding("Text"));
                label.SetBinding(Label.TextColorProperty, CreateAncestorBinding("TextColor", typeof(RadTemplatedButton)));
                content.Children.Add(label);

                button.SetValue(RadTemplatedButton.ContentProperty, content);
                return button;
            });

            var moreButtonStyle = CreateStyle(typeof(RadDropDownButton),
                CreateSetter(RadDropDownButton.IsDropDownIndicatorVisibleProperty, false),
                CreateSetter(RadDropDownButton.DropDownAnimationProperty, PopupAnimationType.Slide),
                CreateSetter(RadDropDownButton.DropDownVerticalOffsetProperty, -4d),
                CreateSetter(RadDropDownButton.DropDownPlacementProperty, global::Telerik.Maui.Controls.PlacementMode.Top),
                CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center),
                CreateSetter(RadButtonBase.BackgroundProperty, CreateTransparentBrush()),
                CreateSetter(RadButtonBase.BorderThicknessProperty, new Thickness(0d)),
                CreateSetter(VisualElement.MinimumWidthRequestProperty, 0d),
                CreateSetter(VisualElement.MinimumHeightRequestProperty, 0d),
                CreateSetter(VisualElement.WidthRequestProperty, 30d),
                CreateSetter(VisualElement.HeightRequestProperty, 30d),
                CreateSetter(RadButtonBase.CornerRadiusProperty, new CornerRadius(4d)),
                CreateSetter(RadButtonBase.PaddingProperty, new Thickness(0d)),
                CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor")),
                CreateSetter(RadTemplatedButton.FontSizeProperty, 16d),
                CreateSetter(RadDropDownButton.DropDownBackgroundColorProperty, new DynamicResource("RadAppSurfaceColor")),
                CreateSetter(RadDropDownButton.DropDownBorderThicknessProperty, new Thickness(1d)),
                CreateSetter(RadDropDownButton.DropDownCornerRadiusProperty, new Thickness(10d)),
                CreateSetter(RadDropDownButton.DropDownContentPaddingProperty, new Thickness(4d, 8d)),
                CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateCommonStates(
                    CreateState("Normal",
                        CreateSetter(VisualElement.OpacityProperty, 1d)),
                    CreateState("MouseOver",
                        CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadBaseHoverColor")),
                        CreateSetter(VisualElement.OpacityProperty, 1d)),
                    CreateState("Opened",
                        CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadPrimaryColor")),
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor")),
                        CreateSetter(VisualElement.OpacityProperty, 1d)),
                    CreateState("Disabled",
                        CreateSetter(VisualElement.OpacityProperty, 0.6d)))));
            this["PromptInputMoreButtonStyle"] = moreButtonStyle;

            var fileExtensionToImageSourceConverter = new PromptInputFileExtensionToImageSourceConverter {
                FallbackValue = CreateFontImageSource(TelerikFont.IconFile),
            };
            fileExtensionToImageSourceConverter.Dictionary.Add(new PromptInputFileExtensionToImageSourceConverterItem {
                FileExtensions = ".pptx",
                ImageSource = CreateFontImageSource(TelerikFont.IconFile),
            });
            fileExtensionToImageSourceConverter.Dictionary.Add(new PromptInputFileExtensionToImageSourceConverterItem {
                FileExtensions = ".doc, .docx",
                ImageSource = CreateFontImageSource(TelerikFont.IconFileWord),
            });
            fileExtensionToImageSourceConverter.Dictionary.Add(new PromptInputFileExtensionToImageSourceConverterItem {
                FileExtensions = ".pdf",
                ImageSource = CreateFontImageSource(TelerikFont.IconFilePdf),
            });
            fileExtensionToImageSourceConverter.Dictionary.Add(new PromptInputFileExtensionToImageSourceConverterItem {
                FileExtensions = ".png, .bmp, .jpg, .jpeg",
                ImageSource = CreateFontImageSource(TelerikFont.IconFileImage),
            });
            this["PromptInputFileExtensionToImageSourceConverter"] = fileExtensionToImageSourceConverter;

            var attachmentImageStyleBase = CreateStyle(typeof(Image),
                CreateSetter(VisualElement.WidthRequestProperty, 16d),
                CreateSetter(VisualElement.HeightRequestProperty, 16d));
            this["AttachmentImageStyleBase"] = attachmentImageStyleBase;

            var attachmentTitleStyleBase = CreateStyle(typeof(Label),
                CreateSetter(Label.FontAttributesProperty, FontAttributes.Bold),
                CreateSetter(Label.LineBreakModeProperty, LineBreakMode.TailTruncation),
                CreateSetter(Grid.ColumnProperty, 1),
                CreateSetter(Label.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor")));
            this["AttachmentTitleStyleBase"] = attachmentTitleStyleBase;

            var attachmentSubtitleStyleBase = CreateStyle(typeof(Label),
                CreateSetter(Grid.RowProperty, 1),
                CreateSetter(Grid.ColumnProperty, 1),
                CreateSetter(Label.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor")));
            this["AttachmentSubtitleStyleBase"] = attachmentSubtitleStyleBase;

            var attachedFileImageStyle = CreateStyle(typeof(Image),
                CreateSetter(View.MarginProperty, new Thickness(2d, 0d, 0d, 0d)),
                CreateSetter(Image.SourceProperty, new Binding("AttachedFile.FileName", converter: fileExtensionToImageSourceConverter, source: RelativeBindingSource.TemplatedParent)));
            attachedFileImageStyle.BasedOn = attachmentImageStyleBase;
            this["PromptInputAttachedFileImageStyle"] = attachedFileImageStyle;

            var attachedFileTitleStyle = CreateStyle(typeof(Label),
                CreateSetter(Label.TextProperty, new Binding("AttachedFile.FileName", source: RelativeBindingSource.TemplatedParent)));
            attachedFileTitleStyle.BasedOn = attachmentTitleStyleBase;
            this["PromptInputAttachedFileTitleStyle"] = attachedFileTitleStyle;

            var attachedFileSubtitleStyle = CreateStyle(typeof(Label),
                CreateSetter(Label.TextProperty, new Binding("AttachedFile.FileSize", converter: HumanReadableFileSizeConverter.Instance, source: RelativeBindingSource.TemplatedParent)));
            attachedFileSubtitleStyle.BasedOn = attachmentSubtitleStyleBase;
            this["PromptInputAttachedFileSubtitleStyle"] = attachedFileSubtitleStyle;

            var attachedFileRemoveButtonStyle = CreateStyle(typeof(RadTemplatedButton),
                CreateSetter(RadButtonBase.CommandProperty, CreateAncestorBinding("RemoveAttachedFileCommand", typeof(PromptInputAttachedFilesView))),
                CreateSetter(RadButtonBase.CommandParameterProperty, CreateTemplateBinding("AttachedFile")),
                CreateSetter(Grid.ColumnProperty, 2),
                CreateSetter(Grid.RowSpanProperty, 2),
                CreateSetter(VisualElement.WidthRequestProperty, 20d),
                CreateSetter(VisualElement.HeightRequestProperty, 20d),
                CreateSetter(RadTemplatedButton.VerticalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(RadTemplatedButton.FontFamilyProperty, TelerikFont.Name),
                CreateSetter(RadTemplatedButton.FontSizeProperty, 14d),
                CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColorAlpha50")),
                CreateSetter(RadButtonBase.BackgroundProperty, CreateTransparentBrush()),
                CreateSetter(RadButtonBase.BorderThicknessProperty, new Thickness(0d)),
                CreateSetter(RadButtonBase.PaddingProperty, new Thickness(0d)),
                CreateSetter(RadButtonBase.CornerRadiusProperty, new CornerRadius(4d)),
                CreateSetter(RadTemplatedButton.ContentProperty, TelerikFont.IconCancel2),
                CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateCommonStates(
                    CreateState("Normal"),
                    CreateState("MouseOver",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor"))),
                    CreateState("FocusedMouseOver",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor"))),
                    CreateState("Pressed",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor"))),
                    CreateState("FocusedPressed",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor"))),
                    CreateState("Disabled",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColorAlpha50"))))));
            this["PromptInputAttachedFileRemoveButtonStyle"] = attachedFileRemoveButtonStyle;

            var attachedFileItemViewControlTemplate = new ControlTemplate(() => {
                var border = new RadBorder();
                border.SetValue(VisualElement.StyleProperty, FindResource("ContentViewTemplateBorderStyle"));

                var grid = new Grid {
                    RowDefinitions = {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto),
                    },
                    ColumnSpacing = 8d,
                    RowSpacing = 2d,
                };

                var image = new Image();
                image.SetBinding(VisualElement.StyleProperty, CreateTemplateBinding("ActualImageStyle"));
                grid.Children.Add(image);

                var title = new Label();
                title.SetBinding(VisualElement.StyleProperty, CreateTemplateBinding("ActualTitleStyle"));
                grid.Children.Add(title);

                var subtitle = new Label();
                subtitle.SetBinding(VisualElement.StyleProperty, CreateTemplateBinding("ActualSubtitleStyle"));
                grid.Children.Add(subtitle);

                var removeButton = new RadTemplatedButton();
                removeButton.SetBinding(RadButtonBase.StyleProperty, CreateTemplateBinding("ActualRemoveButtonStyle"));
                removeButton.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
                grid.Children.Add(removeButton);

                border.Content = grid;
                return border;
            });
            this["PromptInputAttachedFileItemViewControlTemplate"] = attachedFileItemViewControlTemplate;

            var attachedFileItemViewStyle = CreateStyle(typeof(PromptInputAttachedFileItemView),
                CreateSetter(RadBorderContentView.CornerRadiusProperty, new Thickness(8d)),
                CreateSetter(RadBorderContentView.ContentPaddingProperty, new Thickness(8d, 4d)),
                CreateSetter(RadBorderContentView.BackgroundColorProperty, new DynamicResource("RadBorderColor")),
                CreateSetter(VisualElement.MinimumHeightRequestProperty, 56d),
                CreateSetter(RadCompositeContentView.ControlTemplateProperty, attachedFileItemViewControlTemplate),
                CreateSetter(PromptInputAttachedFileItemView.ImageStyleProperty, attachedFileImageStyle),
                CreateSetter(PromptInputAttachedFileItemView.TitleStyleProperty, attachedFileTitleStyle),
                CreateSetter(PromptInputAttachedFileItemView.SubtitleStyleProperty, attachedFileSubtitleStyle),
                CreateSetter(PromptInputAttachedFileItemView.RemoveButtonStyleProperty, attachedFileRemoveButtonStyle));
            this["PromptInputAttachedFileItemViewStyle"] = attachedFileItemViewStyle;
            this.Add(new Style(typeof(PromptInputAttachedFileItemView)) { BasedOn = attachedFileItemViewStyle });

            this["AttachedFileItemTemplate"] = new DataTemplate(() => {
                var itemView = new PromptInputAttachedFileItemView();
                itemView.SetBinding(PromptInputAttachedFileItemView.AttachedFileProperty, new Binding("."));
                return itemView;
            });

            var attachedFilesViewStyle = CreateStyle(typeof(PromptInputAttachedFilesView),
                CreateSetter(PromptInputAttachedFilesView.AttachedFilesProperty, CreateTemplateBinding("AttachedFiles")),
                CreateSetter(PromptInputAttachedFilesView.RemoveAttachedFileCommandProperty, CreateAncestorBinding("ActualRemoveAttachedFileCommand", typeof(RadPromptInput))),
                CreateSetter(Grid.ColumnSpanProperty, 3),
                CreateSetter(View.MarginProperty, new Thickness(6d, 2d, 6d, 6d)));
            this["PromptInputAttachedFilesViewStyle"] = attachedFilesViewStyle;
            this.Add(new Style(typeof(PromptInputAttachedFilesView)) { BasedOn = attachedFilesViewStyle });

            var sendButtonStyle = CreateStyle(typeof(RadTemplatedButton),
                CreateSetter(RadTemplatedButton.FontFamilyProperty, TelerikFont.Name),
                CreateSetter(RadTemplatedButton.FontSizeProperty, 16d),
                CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor")),
                CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadPrimaryBrush")),
                CreateSetter(RadButtonBase.BorderBrushProperty, CreateTransparentBrush()),
                CreateSetter(RadButtonBase.BorderThicknessProperty, new Thickness(0d)),
                CreateSetter(RadTemplatedButton.VerticalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(RadTemplatedButton.HorizontalTextAlignmentProperty, TextAlignment.Center),
                CreateSetter(RadButtonBase.PaddingProperty, new Thickness(0d)),
                CreateSetter(View.MarginProperty, new Thickness(4d, 0d, 0d, 0d)),
                CreateSetter(VisualElement.WidthRequestProperty, 30d),
                CreateSetter(VisualElement.HeightRequestProperty, 30d),
                CreateSetter(RadButtonBase.CornerRadiusProperty, new CornerRadius(4d)),
                CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateCommonStates(
                    CreateState("Normal"),
                    CreateState("MouseOver",
                        CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadPrimaryHoverBrush"))),
                    CreateState("FocusedMouseOver",
                        CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadPrimaryHoverBrush"))),
                    CreateState("Pressed",
                        CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadPrimaryActiveBrush")),
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor"))),
                    CreateState("FocusedPressed",
                        CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadPrimaryActiveBrush")),
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor"))),
                    CreateState("Disabled",
                        CreateSetter(RadButtonBase.BackgroundProperty, CreateTransparentBrush()),
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor")),
                        CreateSetter(VisualElement.OpacityProperty, 0.6d)))));
            sendButtonStyle.BasedOn = (Style)FindResource("RadTemplatedButtonStyle");
            this["PromptInputSendButtonStyle"] = sendButtonStyle;

            var speechToTextButtonStyle = CreateStyle(typeof(RadSpeechToTextButton),
                CreateSetter(VisualElement.IsVisibleProperty, CreateAncestorBinding("IsSpeechToTextButtonVisible", typeof(RadPromptInput))),
                CreateSetter(Grid.RowProperty, 3),
                CreateSetter(Grid.ColumnProperty, 4),
                CreateSetter(RadSpeechToTextButton.SpeechRecognizedCommandProperty, CreateTemplateBinding("SpeechRecognizedCommand")),
                CreateSetter(VisualElement.MinimumWidthRequestProperty, 0d),
                CreateSetter(VisualElement.MinimumHeightRequestProperty, 0d),
                CreateSetter(VisualElement.WidthRequestProperty, 30d),
                CreateSetter(VisualElement.HeightRequestProperty, 30d),
                CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor")),
                CreateSetter(RadTemplatedButton.FontSizeProperty, 16d),
                CreateSetter(RadButtonBase.BackgroundColorProperty, Colors.Transparent),
                CreateSetter(RadButtonBase.BorderThicknessProperty, new Thickness(0d)),
                CreateSetter(RadButtonBase.CornerRadiusProperty, new CornerRadius(4d)),
                CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateCommonStates(
                    CreateState("Normal"),
                    CreateState("MouseOver",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor")),
                        CreateSetter(RadButtonBase.BackgroundColorProperty, new DynamicResource("RadPrimaryHoverColor"))),
                    CreateState("FocusedMouseOver",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor")),
                        CreateSetter(RadButtonBase.BackgroundColorProperty, new DynamicResource("RadPrimaryHoverColor"))),
                    CreateState("Pressed",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor")),
                        CreateSetter(RadButtonBase.BackgroundColorProperty, new DynamicResource("RadPrimaryActiveColor"))),
                    CreateState("FocusedPressed",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor")),
                        CreateSetter(RadButtonBase.BackgroundColorProperty, new DynamicResource("RadPrimaryActiveColor"))),
                    CreateState("Listening",
                        CreateSetter(RadTemplatedButton.ContentProperty, TelerikFont.IconStopRecording),
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor"))),
                    CreateState("ListeningMouseOver",
                        CreateSetter(RadTemplatedButton.ContentProperty, TelerikFont.IconStopRecording),
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor"))),
                    CreateState("ListeningPressed",
                        CreateSetter(RadTemplatedButton.ContentProperty, TelerikFont.IconStopRecording),
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor"))),
                    CreateState("Error",
                        CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnErrorColor")),
                        CreateSetter(RadButtonBase.BackgroundColorProperty, new DynamicResource("RadErrorColor"))),
                    CreateState("Disabled",
                        CreateSetter(RadButtonBase.BackgroundColorProperty, Colors.Transparent),
                        CreateSetter(VisualElement.OpacityProperty, 0.6d)))));
            this["PromptInputSpeechToTextButtonStyle"] = speechToTextButtonStyle;

            var displayMode = DeviceInfo.Idiom == DeviceIdiom.Desktop ? "Expanded" : "Automatic";
            var radPromptInputStyle = CreateStyle(typeof(RadPromptInput),
                CreateSetter(RadPromptInput.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor")),
                CreateSetter(RadPromptInput.PlaceholderColorProperty, new DynamicResource("RadSubtleColor")),
                CreateSetter(RadBorderContentView.BackgroundColorProperty, new DynamicResource("RadAppSurfaceColor")),
                CreateSetter(RadBorderContentView.BorderColorProperty, new DynamicResource("RadBorderColor")),
                CreateSetter(RadBorderContentView.BorderThicknessProperty, new Thickness(1d)),
                CreateSetter(VisualElement.MinimumHeightRequestProperty, 28d),
                CreateSetter(RadBorderContentView.CornerRadiusProperty, new Thickness(8d)),
                CreateSetter(RadPromptInput.DisplayModeProperty, Enum.Parse(RadPromptInput.DisplayModeProperty.ReturnType, displayMode)),
                CreateSetter(RadPromptInput.SpeechToTextButtonStyleProperty, speechToTextButtonStyle),
                CreateSetter(RadPromptInput.MoreButtonStyleProperty, moreButtonStyle),
                CreateSetter(RadPromptInput.SendMessageButtonImageProperty, sendButtonImageSource),
                CreateSetter(RadPromptInput.SendButtonStyleProperty, sendButtonStyle),
                CreateSetter(RadPromptInput.MoreButtonActionItemViewStyleProperty, moreButtonActionItemViewStyle),
                CreateSetter(RadPromptInput.IsSpeechToTextButtonVisibleProperty, true),
                CreateSetter(RadPromptInput.IsMoreButtonVisibleProperty, true));
            this["RadPromptInputStyle"] = radPromptInputStyle;
            this.Add(new Style(typeof(RadPromptInput)) { BasedOn = radPromptInputStyle });
        }

        /// <summary>
        /// Checks this dictionary, including merged ones, and then the application resources. The
        /// data and control templates call this again each time they are instantiated, so their
        /// keys must still resolve then.
        /// </summary>
        private object FindResource(string key) {
            if (TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private static Style CreateStyle(Type targetType, params Setter[] setters) {
            var style = new Style(targetType);
            foreach (var setter in setters)
                style.Setters.Add(setter);
            return style;
        }

        private static Setter CreateSetter(BindableProperty property, object value) {
            return new Setter { Property = property, Value = value };
        }

        private static VisualState CreateState(string name, params Setter[] setters) {
            var state = new VisualState { Name = name };
            foreach (var setter in setters)
                state.Setters.Add(setter);
            return state;
        }

        /// <summary>
        /// Wraps every state in a single "CommonStates" group.
        /// </summary>
        private static VisualStateGroupList CreateCommonStates(params VisualState[] states) {
            var group = new VisualStateGroup { Name = "CommonStates" };
            foreach (var state in states)
                group.States.Add(state);
            return new VisualStateGroupList { group };
        }

        private static Binding CreateTemplateBinding(string path) {
            return new Binding(path, source: RelativeBindingSource.TemplatedParent);
        }

        /// <summary>
        /// Ancestor level 1 binds to the nearest enclosing element of that type.
        /// </summary>
        private static Binding CreateAncestorBinding(string path, Type ancestorType) {
            return new Binding(path, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, ancestorType, 1));
        }

        private static Brush CreateTransparentBrush() {
            return new SolidColorBrush(Colors.Transparent);
        }

        private static FontImageSource CreateFontImageSource(string glyph) {
            // The color is a dynamic resource, so glyph icons follow theme changes.
            var imageSource = new FontImageSource {
                FontFamily = TelerikFont.Name,
                Glyph = glyph,
                Size = 16d,
            };
            ((IDynamicResourceHandler)imageSource).SetDynamicResource(FontImageSource.ColorProperty, "RadOnAppSurfaceColor");
            return imageSource;
        }
    }
}
