using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Telerik.Maui;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.DataPager;

namespace Telerik.Theming.Platform.Styles
{
	public partial class DataPager : ResourceDictionary
	{
		public DataPager()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			var fontFamilyConverter = new DictionaryConverter { FallbackValue = null };
			fontFamilyConverter.Dictionary.Add(new DictionaryConverterItem { Key = TelerikFont.IconGoToFirstPage, Value = TelerikFont.Name });
			fontFamilyConverter.Dictionary.Add(new DictionaryConverterItem { Key = TelerikFont.IconGoToPreviousPage, Value = TelerikFont.Name });
			fontFamilyConverter.Dictionary.Add(new DictionaryConverterItem { Key = TelerikFont.IconGoToNextPage, Value = TelerikFont.Name });
			fontFamilyConverter.Dictionary.Add(new DictionaryConverterItem { Key = TelerikFont.IconGoToLastPage, Value = TelerikFont.Name });
			fontFamilyConverter.Dictionary.Add(new DictionaryConverterItem { Key = TelerikFont.IconEllipsis, Value = TelerikFont.Name });
			this["DataPagerTextToFontFamilyConverter"] = fontFamilyConverter;

			var contentStyle = new Style(typeof(DataPagerContent));
			AddSetter(contentStyle, DataPagerContent.PageIndexProperty, TemplateBinding("PageIndex"));
			AddSetter(contentStyle, DataPagerContent.PageCountProperty, TemplateBinding("PageCount"));
			AddSetter(contentStyle, DataPagerContent.MinNumericButtonsCountProperty, TemplateBinding("MinNumericButtonsCount"));
			AddSetter(contentStyle, DataPagerContent.MaxNumericButtonsCountProperty, TemplateBinding("MaxNumericButtonsCount"));
			AddSetter(contentStyle, DataPagerContent.EllipsisModeProperty, TemplateBinding("EllipsisMode"));
			AddSetter(contentStyle, DataPagerContent.DisplayModeProperty, TemplateBinding("DisplayMode"));
			AddSetter(contentStyle, DataPagerContent.AdaptiveDisplayModesProperty, TemplateBinding("AdaptiveDisplayModes"));
			AddSetter(contentStyle, DataPagerContent.ItemSpacingProperty, TemplateBinding("ItemSpacing"));
			this["DataPagerContentStyle"] = contentStyle;

			var numericButtonsViewStyle = new Style(typeof(DataPagerNumericButtonsView));
			AddSetter(numericButtonsViewStyle, DataPagerNumericButtonsView.PageIndexProperty, TemplateBinding("PageIndex"));
			AddSetter(numericButtonsViewStyle, DataPagerNumericButtonsView.NumericButtonsStyleProperty, TemplateBinding("ActualNumericButtonsStyle"));
			AddSetter(numericButtonsViewStyle, View.HorizontalOptionsProperty, LayoutOptions.Start);
			AddSetter(numericButtonsViewStyle, DataPagerNumericButtonsView.ItemSpacingProperty, TemplateBinding("ItemSpacing"));
			this["DataPagerNumericButtonsViewStyle"] = numericButtonsViewStyle;

			this["DataPagerButtonVisualStates_Mobile"] = CreateCommonStates(
				CreateState("Normal",
					CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor")),
					CreateSetter(RadButtonBase.BackgroundProperty, CreateTransparentBrush())),
				CreateState("Pressed"),
				CreateSelectedState(),
				CreateSelectedDisabledState(),
				CreateDisabledState());

			var macCatalystVisualStates = CreateCommonStates(
				CreateState("Normal"),
				CreateState("Focused"),
				CreateState("MouseOver",
					CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadDataPagerButtonPointerOverBackground"))),
				CreateState("FocusedMouseOver"),
				CreateState("Pressed"),
				CreateState("FocusedPressed"),
				CreateSelectedState(),
				CreateSelectedDisabledState(),
				CreateDisabledState());
			this["DataPagerButtonVisualStates_MacCatalyst"] = macCatalystVisualStates;

			this["DataPagerButtonVisualStates_WinUI"] = CreateCommonStates(
				CreateState("Normal"),
				CreateState("Focused"),
				CreateState("MouseOver",
					CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadDataPagerButtonPointerOverBackground")),
					CreateSetter(RadButtonBase.BorderBrushProperty, new DynamicResource("RadBorderBrush"))),
				CreateState("FocusedMouseOver",
					CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadDataPagerButtonPointerOverBackground"))),
				CreateState("Pressed"),
				CreateState("FocusedPressed"),
				CreateSelectedState(),
				CreateSelectedDisabledState(),
				CreateDisabledState());

			var buttonControlTemplate = new ControlTemplate(() =>
			{
				var nameScope = new NameScope();
				var effectsView = CreateEffectsView(nameScope, 0d);
				NameScope.SetNameScope(effectsView, nameScope);
				return effectsView;
			});
			this["DataPagerButtonControlTemplate"] = buttonControlTemplate;

			this["DataPagerButtonControlTemplate_WinUI"] = new ControlTemplate(() =>
			{
				var grid = new Microsoft.Maui.Controls.Grid();
				var nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);

				var focusBorder = new RadBorder();
				focusBorder.SetValue(VisualElement.InputTransparentProperty, true);
				focusBorder.SetBinding(VisualElement.IsVisibleProperty, TemplateBinding("IsKeyboardFocused"));
				focusBorder.SetBinding(RadBorder.CornerRadiusProperty, TemplateBinding("CornerRadius", converter: CornerRadiusToThicknessConverter.Instance));
				focusBorder.SetBinding(TemplatedView.PaddingProperty, TemplateBinding("Padding"));
				focusBorder.SetValue(FocusBorderUtils.IsFocusBorderProperty, true);
				grid.Children.Add(focusBorder);

				grid.Children.Add(CreateEffectsView(nameScope, 4d));
				return grid;
			});

			var buttonStyle = new Style(typeof(DataPagerButton));
			AddSetter(buttonStyle, RadButtonBase.ControlTemplateProperty, buttonControlTemplate);
			AddSetter(buttonStyle, global::Telerik.Maui.Controls.Theming.RadEffects.RippleModeProperty, global::Telerik.Maui.Theming.RippleMode.Round);
			AddSetter(buttonStyle, global::Telerik.Maui.Controls.Theming.RadEffects.RippleColorProperty, new DynamicResource("RadOnAppSurfaceColorAlpha12"));
			AddSetter(buttonStyle, FocusBorderUtils.HasFocusBorderProperty, true);
			AddSetter(buttonStyle, RadButtonBase.CornerRadiusProperty, new CornerRadius(5d));
			AddSetter(buttonStyle, RadTemplatedButton.HorizontalTextAlignmentProperty, TextAlignment.Center);
			AddSetter(buttonStyle, RadTemplatedButton.VerticalTextAlignmentProperty, TextAlignment.Center);
			AddSetter(buttonStyle, RadTemplatedButton.FontFamilyProperty, new Binding("Content", converter: fontFamilyConverter, source: RelativeBindingSource.Self));
			AddSetter(buttonStyle, RadTemplatedButton.FontSizeProperty, 12d);
			AddSetter(buttonStyle, RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor"));
			AddSetter(buttonStyle, RadButtonBase.BackgroundProperty, CreateTransparentBrush());
			AddSetter(buttonStyle, RadButtonBase.BorderBrushProperty, CreateTransparentBrush());
			AddSetter(buttonStyle, RadButtonBase.BorderThicknessProperty, new Thickness(0d));
			AddSetter(buttonStyle, RadButtonBase.PaddingProperty, new Thickness(4d, 0d));
			AddSetter(buttonStyle, VisualElement.MinimumWidthRequestProperty, 20d);
			AddSetter(buttonStyle, VisualElement.MinimumHeightRequestProperty, 20d);
			AddSetter(buttonStyle, View.HorizontalOptionsProperty, LayoutOptions.Start);
			AddSetter(buttonStyle, ToolTipProperties.TextProperty, null);
			AddSetter(buttonStyle, VisualElement.ShadowProperty, null);
			AddSetter(buttonStyle, VisualStateManager.VisualStateGroupsProperty, macCatalystVisualStates);
			this["DataPagerButtonStyle"] = buttonStyle;

			this["DataPagerNavigateToFirstPageButtonStyle"] = CreateNavigationButtonStyle(buttonStyle,
				TelerikFont.IconGoToFirstPage, "NavigateToFirstPageCommand", 0,
				DataPagerItemType.FirstPage, "NavigateToFirstPageButton");

			this["DataPagerNavigateToPreviousPageButtonStyle"] = CreateNavigationButtonStyle(buttonStyle,
				TelerikFont.IconGoToPreviousPage, "NavigateToPreviousPageCommand",
				TemplateBinding("PageIndex", converter: ArithmeticConverter.Minus1Converter),
				DataPagerItemType.PreviousPage, "NavigateToPreviousPageButton");

			this["DataPagerNavigateToNextPageButtonStyle"] = CreateNavigationButtonStyle(buttonStyle,
				TelerikFont.IconGoToNextPage, "NavigateToNextPageCommand",
				TemplateBinding("PageIndex", converter: ArithmeticConverter.Plus1Converter),
				DataPagerItemType.NextPage, "NavigateToNextPageButton");

			this["DataPagerNavigateToLastPageButtonStyle"] = CreateNavigationButtonStyle(buttonStyle,
				TelerikFont.IconGoToLastPage, "NavigateToLastPageCommand",
				TemplateBinding("PageCount", converter: ArithmeticConverter.Minus1Converter),
				DataPagerItemType.LastPage, "NavigateToLastPageButton");

			var numericButtonStyle = new Style(typeof(DataPagerButton)) { BasedOn = buttonStyle };
			AddSetter(numericButtonStyle, RadButtonBase.CommandProperty, new Binding("NavigateToPageCommand",
				source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(RadDataPager), 1)));
			this["DataPagerNumericButtonStyle"] = numericButtonStyle;

			var comboBoxStyle = new Style(typeof(RadComboBox));
			AddSetter(comboBoxStyle, VisualElement.MinimumWidthRequestProperty, 48d);
			AddSetter(comboBoxStyle, RadComboBox.BackgroundColorProperty, new DynamicResource("RadDataPagerComboBoxBackgroundColor"));
			AddSetter(comboBoxStyle, View.VerticalOptionsProperty, LayoutOptions.Center);
			AddSetter(comboBoxStyle, RadComboBox.IsClearButtonVisibleProperty, false);
			this["DataPagerComboBoxStyle"] = comboBoxStyle;

			var navigationComboBoxStyle = new Style(typeof(RadComboBox)) { BasedOn = comboBoxStyle };
			AddSetter(navigationComboBoxStyle, DataPagerContent.ItemTypeProperty, DataPagerItemType.NavigationComboBox);
			AddSetter(navigationComboBoxStyle, VisualElement.MinimumWidthRequestProperty, 58d);
			AddSetter(navigationComboBoxStyle, View.HorizontalOptionsProperty, LayoutOptions.Start);
			AddSetter(navigationComboBoxStyle, RadComboBox.IsFilteringEnabledProperty, true);
			AddSetter(navigationComboBoxStyle, RadComboBox.ItemsSourceProperty, TemplateBinding("PageCount", converter: CountToListConverter.Instance));
			AddSetter(navigationComboBoxStyle, Element.AutomationIdProperty, "NavigationComboBox");
			this["DataPagerNavigationComboBoxStyle"] = navigationComboBoxStyle;

			var pageSizesViewLabelStyle = new Style(typeof(Microsoft.Maui.Controls.Label));
			AddSetter(pageSizesViewLabelStyle, Microsoft.Maui.Controls.Label.TextProperty, Localize("DataPager_PageSizesView_LabelText"));
			AddSetter(pageSizesViewLabelStyle, Microsoft.Maui.Controls.Label.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor"));
			AddSetter(pageSizesViewLabelStyle, View.VerticalOptionsProperty, LayoutOptions.Center);
			AddSetter(pageSizesViewLabelStyle, VisualStateManager.VisualStateGroupsProperty, CreateLabelVisualStates());
			this["DataPagerPageSizesViewLabelStyle"] = pageSizesViewLabelStyle;

			var pageSizesViewComboBoxStyle = new Style(typeof(RadComboBox)) { BasedOn = comboBoxStyle };
			AddSetter(pageSizesViewComboBoxStyle, View.MarginProperty, new Thickness(8d, 0d, 0d, 0d));
			AddSetter(pageSizesViewComboBoxStyle, RadComboBox.ItemsSourceProperty, TemplateBinding("DataPager.PageSizes"));
			AddSetter(pageSizesViewComboBoxStyle, Element.AutomationIdProperty, "PageSizesViewComboBox");
			this["DataPagerPageSizesViewComboBoxStyle"] = pageSizesViewComboBoxStyle;

			var pageSizesViewControlTemplate = new ControlTemplate(() =>
			{
				var layout = new Microsoft.Maui.Controls.HorizontalStackLayout();

				var label = new Microsoft.Maui.Controls.Label();
				label.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualLabelStyle"));
				layout.Children.Add(label);

				var comboBox = new RadComboBox();
				comboBox.SetBinding(RadComboBox.SelectedItemProperty, TemplateBinding("DataPager.PageSize", BindingMode.TwoWay));
				comboBox.SetBinding(RadComboBox.StyleProperty, TemplateBinding("ActualComboBoxStyle"));
				layout.Children.Add(comboBox);

				return layout;
			});
			this["DataPagerPageSizesViewControlTemplate"] = pageSizesViewControlTemplate;

			var pageSizesViewStyle = new Style(typeof(DataPagerPageSizesView));
			AddSetter(pageSizesViewStyle, RadCompositeContentView.ControlTemplateProperty, pageSizesViewControlTemplate);
			AddSetter(pageSizesViewStyle, DataPagerPageSizesView.DataPagerProperty, TemplateBinding("."));
			AddSetter(pageSizesViewStyle, View.HorizontalOptionsProperty, LayoutOptions.Start);
			AddSetter(pageSizesViewStyle, DataPagerPageSizesView.LabelStyleProperty, new DynamicResource("DataPagerPageSizesViewLabelStyle"));
			AddSetter(pageSizesViewStyle, DataPagerPageSizesView.ComboBoxStyleProperty, new DynamicResource("DataPagerPageSizesViewComboBoxStyle"));
			this["DataPagerPageSizesViewStyle"] = pageSizesViewStyle;

			var navigationViewLabelsStyle = new Style(typeof(Microsoft.Maui.Controls.Label));
			AddSetter(navigationViewLabelsStyle, Microsoft.Maui.Controls.Label.TextColorProperty, new DynamicResource("RadOnAppSurfaceColor"));
			AddSetter(navigationViewLabelsStyle, View.VerticalOptionsProperty, LayoutOptions.Center);
			AddSetter(navigationViewLabelsStyle, VisualStateManager.VisualStateGroupsProperty, CreateLabelVisualStates());
			this["DataPagerNavigationViewLabelsStyle"] = navigationViewLabelsStyle;

			var navigationViewComboBoxStyle = new Style(typeof(RadComboBox)) { BasedOn = comboBoxStyle };
			AddSetter(navigationViewComboBoxStyle, View.MarginProperty, new Thickness(8d, 0d));
			AddSetter(navigationViewComboBoxStyle, RadComboBox.IsFilteringEnabledProperty, true);
			AddSetter(navigationViewComboBoxStyle, RadComboBox.ItemsSourceProperty, TemplateBinding("DataPager.PageCount", converter: CountToListConverter.Instance));
			AddSetter(navigationViewComboBoxStyle, Element.AutomationIdProperty, "NavigationViewComboBox");
			this["DataPagerNavigationViewComboBoxStyle"] = navigationViewComboBoxStyle;

			var navigationViewControlTemplate = new ControlTemplate(() =>
			{
				var layout = new Microsoft.Maui.Controls.HorizontalStackLayout();

				var pageNumberLabel = new Microsoft.Maui.Controls.Label();
				pageNumberLabel.SetValue(Microsoft.Maui.Controls.Label.TextProperty, Localize("DataPager_NavigationView_PageNumberText"));
				pageNumberLabel.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualLabelsStyle"));
				layout.Children.Add(pageNumberLabel);

				var comboBox = new RadComboBox();
				comboBox.SetBinding(RadComboBox.SelectedIndexProperty, TemplateBinding("DataPager.PageIndex", BindingMode.TwoWay));
				comboBox.SetBinding(RadComboBox.StyleProperty, TemplateBinding("ActualComboBoxStyle"));
				layout.Children.Add(comboBox);

				var pageCountLabel = new Microsoft.Maui.Controls.Label();
				pageCountLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, new Binding("DataPager.PageCount",
					stringFormat: (string)Localize("DataPager_NavigationView_OfPageCountText"),
					source: RelativeBindingSource.TemplatedParent));
				pageCountLabel.SetValue(Element.AutomationIdProperty, "NavigationViewPageCountLabel");
				pageCountLabel.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualLabelsStyle"));
				layout.Children.Add(pageCountLabel);

				return layout;
			});
			this["DataPagerNavigationViewControlTemplate"] = navigationViewControlTemplate;

			var navigationViewStyle = new Style(typeof(DataPagerNavigationView));
			AddSetter(navigationViewStyle, RadCompositeContentView.ControlTemplateProperty, navigationViewControlTemplate);
			AddSetter(navigationViewStyle, DataPagerNavigationView.DataPagerProperty, TemplateBinding("."));
			AddSetter(navigationViewStyle, View.HorizontalOptionsProperty, LayoutOptions.End);
			AddSetter(navigationViewStyle, DataPagerNavigationView.LabelsStyleProperty, new DynamicResource("DataPagerNavigationViewLabelsStyle"));
			AddSetter(navigationViewStyle, DataPagerNavigationView.ComboBoxStyleProperty, new DynamicResource("DataPagerNavigationViewComboBoxStyle"));
			this["DataPagerNavigationViewStyle"] = navigationViewStyle;

			var rootBorderStyle = new Style(typeof(RadBorder));
			AddSetter(rootBorderStyle, VisualElement.BackgroundColorProperty, TemplateBinding("BackgroundColor"));
			AddSetter(rootBorderStyle, VisualElement.BackgroundProperty, TemplateBinding("Background"));
			AddSetter(rootBorderStyle, RadBorder.BorderColorProperty, TemplateBinding("BorderColor"));
			AddSetter(rootBorderStyle, RadBorder.BorderBrushProperty, TemplateBinding("BorderBrush"));
			AddSetter(rootBorderStyle, RadBorder.BorderThicknessProperty, TemplateBinding("BorderThickness"));
			AddSetter(rootBorderStyle, RadBorder.CornerRadiusProperty, TemplateBinding("CornerRadius"));
			AddSetter(rootBorderStyle, TemplatedView.PaddingProperty, TemplateBinding("ContentPadding"));
			this["DataPagerRootBorderStyle"] = rootBorderStyle;

			var dataPagerControlTemplate = new ControlTemplate(() =>
			{
				var rootBorder = new RadBorder();
				rootBorder.SetValue(VisualElement.StyleProperty, rootBorderStyle);

				var content = new DataPagerContent();
				content.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualDataPagerContentStyle"));

				var firstPageButton = new DataPagerButton();
				firstPageButton.SetBinding(RadButtonBase.StyleProperty, TemplateBinding("ActualNavigateToFirstPageButtonStyle"));
				content.Items.Add(firstPageButton);

				var previousPageButton = new DataPagerButton();
				previousPageButton.SetBinding(RadButtonBase.StyleProperty, TemplateBinding("ActualNavigateToPreviousPageButtonStyle"));
				content.Items.Add(previousPageButton);

				var numericButtonsView = new DataPagerNumericButtonsView();
				numericButtonsView.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualNumericButtonsViewStyle"));
				content.Items.Add(numericButtonsView);

				var navigationComboBox = new RadComboBox();
				navigationComboBox.SetBinding(RadComboBox.StyleProperty, TemplateBinding("ActualNavigationComboBoxStyle"));
				navigationComboBox.SetBinding(RadComboBox.SelectedIndexProperty, TemplateBinding("PageIndex", BindingMode.TwoWay));
				content.Items.Add(navigationComboBox);

				var nextPageButton = new DataPagerButton();
				nextPageButton.SetBinding(RadButtonBase.StyleProperty, TemplateBinding("ActualNavigateToNextPageButtonStyle"));
				content.Items.Add(nextPageButton);

				var lastPageButton = new DataPagerButton();
				lastPageButton.SetBinding(RadButtonBase.StyleProperty, TemplateBinding("ActualNavigateToLastPageButtonStyle"));
				content.Items.Add(lastPageButton);

				var pageSizesView = new DataPagerPageSizesView();
				pageSizesView.SetBinding(RadCompositeContentView.StyleProperty, TemplateBinding("PageSizesViewStyle"));
				content.Items.Add(pageSizesView);

				var navigationView = new DataPagerNavigationView();
				navigationView.SetBinding(RadCompositeContentView.StyleProperty, TemplateBinding("NavigationViewStyle"));
				content.Items.Add(navigationView);

				rootBorder.SetValue(ContentView.ContentProperty, content);
				return rootBorder;
			});
			this["RadDataPagerControlTemplate"] = dataPagerControlTemplate;

			var dataPagerStyle = new Style(typeof(RadDataPager));
			AddSetter(dataPagerStyle, RadCompositeContentView.ControlTemplateProperty, dataPagerControlTemplate);
			AddSetter(dataPagerStyle, RadBorderContentView.BackgroundProperty, new DynamicResource("RadDataPagerBackground"));
			AddSetter(dataPagerStyle, RadBorderContentView.BorderBrushProperty, new DynamicResource("RadDataPagerBorderBrush"));
			AddSetter(dataPagerStyle, RadBorderContentView.BorderThicknessProperty, new Thickness(1d));
			AddSetter(dataPagerStyle, RadBorderContentView.ContentPaddingProperty, new Thickness(12d, 8d));
			AddSetter(dataPagerStyle, RadDataPager.ItemSpacingProperty, 16d);
			AddSetter(dataPagerStyle, VisualElement.HeightRequestProperty, 38d);
			AddSetter(dataPagerStyle, RadDataPager.NavigateToFirstPageButtonStyleProperty, new DynamicResource("DataPagerNavigateToFirstPageButtonStyle"));
			AddSetter(dataPagerStyle, RadDataPager.NavigateToPreviousPageButtonStyleProperty, new DynamicResource("DataPagerNavigateToPreviousPageButtonStyle"));
			AddSetter(dataPagerStyle, RadDataPager.NavigateToNextPageButtonStyleProperty, new DynamicResource("DataPagerNavigateToNextPageButtonStyle"));
			AddSetter(dataPagerStyle, RadDataPager.NavigateToLastPageButtonStyleProperty, new DynamicResource("DataPagerNavigateToLastPageButtonStyle"));
			AddSetter(dataPagerStyle, RadDataPager.NumericButtonStyleProperty, new DynamicResource("DataPagerNumericButtonStyle"));
			AddSetter(dataPagerStyle, RadDataPager.NavigationComboBoxStyleProperty, new DynamicResource("DataPagerNavigationComboBoxStyle"));
			AddSetter(dataPagerStyle, RadDataPager.PageSizesViewStyleProperty, new DynamicResource("DataPagerPageSizesViewStyle"));
			AddSetter(dataPagerStyle, RadDataPager.NavigationViewStyleProperty, new DynamicResource("DataPagerNavigationViewStyle"));
			this["RadDataPagerStyle"] = dataPagerStyle;

			this.Add(new Style(typeof(RadDataPager)) { BasedOn = dataPagerStyle });
		}

		private static Style CreateNavigationButtonStyle(Style basedOn, string icon, string commandPath, object commandParameter, DataPagerItemType itemType, string automationId)
		{
			var style = new Style(typeof(DataPagerButton)) { BasedOn = basedOn };
			AddSetter(style, RadTemplatedButton.ContentProperty, icon);
			AddSetter(style, RadButtonBase.CommandProperty, TemplateBinding(commandPath));
			AddSetter(style, RadButtonBase.CommandParameterProperty, commandParameter);
			AddSetter(style, DataPagerContent.ItemTypeProperty, itemType);
			AddSetter(style, Element.AutomationIdProperty, automationId);
			return style;
		}

		private static RadEffectsView CreateEffectsView(INameScope nameScope, double margin)
		{
			var effectsView = new RadEffectsView { StyleId = "PART_EffectsView" };
			nameScope.RegisterName("PART_EffectsView", effectsView);

			var presenter = new ContentPresenter();
			effectsView.SetBinding(VisualElement.BackgroundColorProperty, TemplateBinding("BackgroundColor"));
			effectsView.SetBinding(VisualElement.BackgroundProperty, TemplateBinding("Background"));
			effectsView.SetBinding(RadBorder.BorderColorProperty, TemplateBinding("BorderColor"));
			effectsView.SetBinding(RadBorder.BorderBrushProperty, TemplateBinding("BorderBrush"));
			effectsView.SetBinding(RadBorder.BorderThicknessProperty, TemplateBinding("BorderThickness"));
			effectsView.SetBinding(RadBorder.CornerRadiusProperty, TemplateBinding("CornerRadius", converter: CornerRadiusToThicknessConverter.Instance));
			effectsView.SetBinding(TemplatedView.PaddingProperty, TemplateBinding("Padding"));
			effectsView.SetValue(View.MarginProperty, new Thickness(margin));
			presenter.SetBinding(ContentPresenterUtils.ContentProperty, TemplateBinding("ActualContent"));
			effectsView.SetValue(ContentView.ContentProperty, presenter);
			return effectsView;
		}

		private static VisualState CreateSelectedState() => CreateState("Selected",
			CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor")),
			CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadPrimaryBrush")));

		private static VisualState CreateSelectedDisabledState() => CreateState("SelectedDisabled",
			CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadOnPrimaryColor")),
			CreateSetter(RadButtonBase.BackgroundProperty, new DynamicResource("RadDataPagerSelectedDisabledBackground")),
			CreateSetter(ToolTipProperties.TextProperty, null));

		private static VisualState CreateDisabledState() => CreateState("Disabled",
			CreateSetter(RadTemplatedButton.TextColorProperty, new DynamicResource("RadButtonDisabledTextColor")),
			CreateSetter(ToolTipProperties.TextProperty, null));

		private static VisualStateGroupList CreateLabelVisualStates() => CreateCommonStates(
			CreateState("Normal"),
			CreateState("Disabled", CreateSetter(Microsoft.Maui.Controls.Label.TextColorProperty, new DynamicResource("LabelDisabledTextColor"))));

		private static VisualStateGroupList CreateCommonStates(params VisualState[] states)
		{
			var group = new VisualStateGroup { Name = "CommonStates" };
			foreach (var state in states)
			{
				group.States.Add(state);
			}

			var groups = new VisualStateGroupList();
			groups.Add(group);
			return groups;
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

		private static Setter CreateSetter(BindableProperty property, object value) => new Setter { Property = property, Value = value };

		private static void AddSetter(Style style, BindableProperty property, object value) => style.Setters.Add(CreateSetter(property, value));

		private static Binding TemplateBinding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null)
			=> new Binding(path, mode, converter, source: RelativeBindingSource.TemplatedParent);

		private static Brush CreateTransparentBrush() => new SolidColorBrush(Microsoft.Maui.Graphics.Colors.Transparent);

		private static object Localize(string key)
			=> ((Microsoft.Maui.Controls.Xaml.IMarkupExtension)new LocalizeExtension { Text = key }).ProvideValue(null);
	}
}
