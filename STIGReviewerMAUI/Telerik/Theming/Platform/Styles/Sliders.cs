/*
 * Builds the slider theme in code: shadows, a corner-radius converter, templates and styles are
 * stored under string keys, each built on earlier objects, with implicit styles for three slider
 * types.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.CircularSlider;
using Telerik.Maui.Controls.RangeSlider;
using ShapePath = Microsoft.Maui.Controls.Shapes.Path;
using SliderSingleThumbPresenter = global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter;

namespace Telerik.Theming.Platform.Styles
{
	public partial class Sliders : ResourceDictionary
	{
		public Sliders()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Order matters because later styles take earlier objects directly; colors resolve by key
		/// through dynamic resources.
		/// </summary>
		private void InitializeComponent()
		{
			var sliderThumbShadow = new Shadow { Offset = new Point(0d, 0d), Radius = 0f, Opacity = 0.15f };
			SetDynamic(sliderThumbShadow, Shadow.BrushProperty, "RadOnAppSurfaceColor");
			this["SliderThumbShadow"] = sliderThumbShadow;

			var sliderTooltipShadow = new Shadow { Offset = new Point(0d, 0d), Radius = 3f, Opacity = 0.5f };
			SetDynamic(sliderTooltipShadow, Shadow.BrushProperty, "RadOnAppSurfaceColor");
			this["SliderTooltipShadow"] = sliderTooltipShadow;

			var sliderTooltipArrowShadow = new Shadow { Offset = new Point(0d, 2d), Radius = 3f, Opacity = 0.5f };
			SetDynamic(sliderTooltipArrowShadow, Shadow.BrushProperty, "RadOnAppSurfaceColor");
			this["SliderTooltipArrowShadow"] = sliderTooltipArrowShadow;

			var ticksPlacementToCornerRadiusConverter = new DictionaryConverter { FallbackValue = "4" };
			ticksPlacementToCornerRadiusConverter.Dictionary.Add(new DictionaryConverterItem { Key = SliderTicksPlacement.None, Value = "10" });
			this["TicksPlacementToCornerRadiusConverter"] = ticksPlacementToCornerRadiusConverter;

			var sliderRangeTrackControlTemplate = new ControlTemplate(() =>
			{
				var radBorder = new RadBorder();
				radBorder.SetBinding(VisualElement.HeightRequestProperty, TemplateBinding("TrackThickness"));
				radBorder.SetBinding(VisualElement.BackgroundColorProperty, TemplateBinding("Fill"));
				radBorder.SetBinding(RadBorder.BorderColorProperty, TemplateBinding("Stroke"));
				radBorder.SetBinding(RadBorder.BorderThicknessProperty, TemplateBinding("StrokeThickness"));
				radBorder.SetBinding(RadBorder.CornerRadiusProperty, TemplateBinding("CornerRadius"));
				return radBorder;
			});
			this["SliderRangeTrackControlTemplate"] = sliderRangeTrackControlTemplate;

			var sliderRangeTrackStyle = new Style(typeof(SliderRangeTrack));
			sliderRangeTrackStyle.Setters.Add(CreateSetter(SliderRangeTrack.ControlTemplateProperty, sliderRangeTrackControlTemplate));
			sliderRangeTrackStyle.Setters.Add(CreateSetter(SliderRangeTrack.FillProperty, Dynamic("RadPrimaryColor")));
			sliderRangeTrackStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
			sliderRangeTrackStyle.Setters.Add(CreateSetter(VisualElement.MinimumHeightRequestProperty, 28d));
			sliderRangeTrackStyle.Setters.Add(CreateSetter(SliderRangeTrack.CornerRadiusProperty, new Thickness(2d)));
			sliderRangeTrackStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
			sliderRangeTrackStyle.Setters.Add(CreateVisualStatesSetter(
				CreateState("Normal", CreateSetter(VisualElement.OpacityProperty, 1d)),
				CreateState("PointerOver", CreateSetter(VisualElement.OpacityProperty, 0.9)),
				CreateState("Pressed", CreateSetter(VisualElement.OpacityProperty, 0.8)),
				CreateState("Disabled", CreateSetter(SliderRangeTrack.FillProperty, Dynamic("RadSliderRangeTrackDisabledColor")))));
			this["SliderRangeTrackStyle"] = sliderRangeTrackStyle;

			var sliderTicksPresenterStyle = new Style(typeof(SliderTicksPresenter));
			sliderTicksPresenterStyle.Triggers.Add(CreateRowTrigger("TicksPlacement", "Start", 1));
			sliderTicksPresenterStyle.Triggers.Add(CreateRowTrigger("TicksPlacement", "Center", 2));
			sliderTicksPresenterStyle.Triggers.Add(CreateRowTrigger("TicksPlacement", "End", 3));
			sliderTicksPresenterStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
			this["SliderTicksPresenterStyle"] = sliderTicksPresenterStyle;

			var sliderLabelsPresenterStyle = new Style(typeof(SliderLabelsPresenter));
			sliderLabelsPresenterStyle.Triggers.Add(CreateRowTrigger("LabelsPlacement", "Start", 0));
			sliderLabelsPresenterStyle.Triggers.Add(CreateRowTrigger("LabelsPlacement", "End", 4));
			this["SliderLabelsPresenterStyle"] = sliderLabelsPresenterStyle;

			var sliderBackTrackStyle = new Style(typeof(RadBorder));
			sliderBackTrackStyle.Setters.Add(CreateSetter(RadBorder.CornerRadiusProperty, new Thickness(2d)));
			sliderBackTrackStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Dynamic("RadSliderBackTrackColor")));
			sliderBackTrackStyle.Setters.Add(CreateVisualStatesSetter(
				CreateState("Normal"),
				CreateState("Pressed"),
				CreateState("Disabled", CreateSetter(VisualElement.BackgroundProperty, Dynamic("RadSliderBackTrackDisabledColor")))));
			this["SliderBackTrackStyle"] = sliderBackTrackStyle;

			var circularSliderBackTrackStyle = new Style(typeof(ShapePath));
			circularSliderBackTrackStyle.Setters.Add(CreateSetter(Shape.StrokeProperty, Dynamic("RadSliderBackTrackColor")));
			circularSliderBackTrackStyle.Setters.Add(CreateSetter(Shape.StrokeLineCapProperty, PenLineCap.Round));
			circularSliderBackTrackStyle.Setters.Add(CreateSetter(Shape.StrokeLineJoinProperty, PenLineJoin.Round));
			circularSliderBackTrackStyle.Setters.Add(CreateVisualStatesSetter(
				CreateState("Normal"),
				CreateState("Pressed"),
				CreateState("Disabled", CreateSetter(Shape.StrokeProperty, Dynamic("RadSliderBackTrackDisabledColor")))));
			this["CircularSliderBackTrackStyle"] = circularSliderBackTrackStyle;

			var circularSliderRangeTrackStyle = new Style(typeof(ShapePath));
			circularSliderRangeTrackStyle.Setters.Add(CreateSetter(Shape.StrokeProperty, Dynamic("RadPrimaryColor")));
			circularSliderRangeTrackStyle.Setters.Add(CreateSetter(Shape.StrokeLineCapProperty, PenLineCap.Round));
			circularSliderRangeTrackStyle.Setters.Add(CreateSetter(Shape.StrokeLineJoinProperty, PenLineJoin.Round));
			circularSliderRangeTrackStyle.Setters.Add(CreateVisualStatesSetter(
				CreateState("Normal"),
				CreateState("Disabled", CreateSetter(Shape.StrokeProperty, Dynamic("RadSliderRangeTrackDisabledColor")))));
			this["CircularSliderRangeTrackStyle"] = circularSliderRangeTrackStyle;

			var sliderTickStyle = new Style(typeof(RadBorder));
			sliderTickStyle.Setters.Add(CreateSetter(RadBorder.CornerRadiusProperty, new Thickness(1d)));
			sliderTickStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 2d));
			sliderTickStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 6d));
			sliderTickStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Dynamic("RadSliderTickBackgroundColor")));
			sliderTickStyle.Setters.Add(CreateVisualStatesSetter(
				CreateState("Normal"),
				CreateState("Focused"),
				CreateState("Disabled", CreateSetter(VisualElement.BackgroundColorProperty, Dynamic("RadSliderTickDisabledBackgroundColor")))));
			this["SliderTickStyle"] = sliderTickStyle;

			var sliderMiddleTickStyle = new Style(typeof(RadBorder)) { BasedOn = sliderTickStyle };
			sliderMiddleTickStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 10d));
			sliderMiddleTickStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Dynamic("RadSliderMiddleTickBackgroundColor")));
			this["SliderMiddleTickStyle"] = sliderMiddleTickStyle;

			var sliderOutOfRangeTickStyle = new Style(typeof(RadBorder));
			sliderOutOfRangeTickStyle.Setters.Add(CreateSetter(RadBorder.CornerRadiusProperty, new Thickness(1d)));
			sliderOutOfRangeTickStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 2d));
			sliderOutOfRangeTickStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 6d));
			sliderOutOfRangeTickStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Dynamic("RadSliderOutOfRangeTickBackgroundColor")));
			sliderOutOfRangeTickStyle.Setters.Add(CreateVisualStatesSetter(
				CreateState("Normal"),
				CreateState("Focused"),
				CreateState("Disabled", CreateSetter(VisualElement.BackgroundColorProperty, Dynamic("RadSliderOutOfRangeTickDisabledBackgroundColor")))));
			this["SliderOutOfRangeTickStyle"] = sliderOutOfRangeTickStyle;

			var sliderOutOfRangeMiddleTickStyle = new Style(typeof(RadBorder)) { BasedOn = sliderOutOfRangeTickStyle };
			sliderOutOfRangeMiddleTickStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 10d));
			sliderOutOfRangeMiddleTickStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Dynamic("RadSliderOutOfRangeMiddleTickBackgroundColor")));
			this["SliderOutOfRangeMiddleTickStyle"] = sliderOutOfRangeMiddleTickStyle;

			var sliderLabelStyle = new Style(typeof(Label));
			sliderLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, 10d));
			sliderLabelStyle.Setters.Add(CreateSetter(Label.TextColorProperty, Dynamic("RadOnAppSurfaceColor")));
			sliderLabelStyle.Setters.Add(CreateVisualStatesSetter(
				CreateState("Normal"),
				CreateState("Focused"),
				CreateState("Disabled", CreateSetter(Label.TextColorProperty, Dynamic("LabelDisabledTextColor")))));
			this["SliderLabelStyle"] = sliderLabelStyle;

			var sliderTooltipControlTemplate = new ControlTemplate(LoadSliderTooltipControlTemplate);
			this["SliderTooltipControlTemplate"] = sliderTooltipControlTemplate;

			var sliderTooltipContentTemplate = new DataTemplate(() =>
			{
				var label = new Label();
				label.SetBinding(Label.TextProperty, new Binding("FormattedValue"));
				SetDynamic(label, Label.TextColorProperty, "TooltipTextColor");
				label.FontSize = 10d;
				return label;
			});
			this["SliderTooltipContentTemplate"] = sliderTooltipContentTemplate;

			var sliderThumbControlTemplate = new ControlTemplate(() =>
			{
				var rectangle = new Rectangle
				{
					WidthRequest = 8d,
					HeightRequest = 20d,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
				};
				rectangle.SetBinding(Shape.FillProperty, TemplateBinding("Fill"));
				rectangle.SetBinding(Shape.StrokeProperty, TemplateBinding("Stroke"));
				rectangle.SetBinding(Shape.StrokeThicknessProperty, TemplateBinding("StrokeThickness"));
				rectangle.SetBinding(Rectangle.RadiusXProperty, TemplateBinding("CornerRadius.Left"));
				rectangle.SetBinding(Rectangle.RadiusYProperty, TemplateBinding("CornerRadius.Top"));
				VisualStateManager.GetVisualStateGroups(rectangle).Add(CreateCommonStates(
					CreateState("Normal"),
					CreateState("Focused"),
					CreateState("Disabled", CreateSetter(Shape.FillProperty, Dynamic("RadSliderThumbDisabledColor")))));
				var noTicksTrigger = new DataTrigger(typeof(Rectangle)) { Binding = SliderBaseBinding("TicksPlacement"), Value = "None" };
				noTicksTrigger.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 20d));
				rectangle.Triggers.Add(noTicksTrigger);
				return rectangle;
			});
			this["SliderThumbControlTemplate"] = sliderThumbControlTemplate;

			var circularSliderThumbControlTemplate = new ControlTemplate(() =>
			{
				var rectangle = new Rectangle
				{
					WidthRequest = 20d,
					HeightRequest = 20d,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
				};
				rectangle.SetBinding(Shape.FillProperty, TemplateBinding("Fill"));
				rectangle.SetBinding(Shape.StrokeProperty, TemplateBinding("Stroke"));
				rectangle.SetBinding(Shape.StrokeThicknessProperty, TemplateBinding("StrokeThickness"));
				rectangle.SetBinding(Rectangle.RadiusXProperty, TemplateBinding("CornerRadius.Left"));
				rectangle.SetBinding(Rectangle.RadiusYProperty, TemplateBinding("CornerRadius.Top"));
				VisualStateManager.GetVisualStateGroups(rectangle).Add(CreateCommonStates(
					CreateState("Normal"),
					CreateState("Focused"),
					CreateState("Disabled", CreateSetter(Shape.FillProperty, Dynamic("RadSliderThumbDisabledColor")))));
				return rectangle;
			});
			this["CircularSliderThumbControlTemplate"] = circularSliderThumbControlTemplate;

			var sliderThumbAndroidControlTemplate = new ControlTemplate(() =>
			{
				var radLayout = new RadLayout();
				INameScope nameScope = new NameScope();
				NameScope.SetNameScope(radLayout, nameScope);
				var ellipse = new Ellipse
				{
					StyleId = "Ellipse",
					WidthRequest = 12d,
					HeightRequest = 12d,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
				};
				nameScope.RegisterName("Ellipse", ellipse);
				var backgroundEllipse = new Ellipse
				{
					StyleId = "BackgroundEllipse",
					WidthRequest = 12d,
					HeightRequest = 12d,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
				};
				nameScope.RegisterName("BackgroundEllipse", backgroundEllipse);
				VisualStateManager.GetVisualStateGroups(radLayout).Add(CreateCommonStates(
					CreateState("Normal",
						CreateTargetSetter("Ellipse", Shape.FillProperty, TemplateBinding("Fill")),
						CreateTargetSetter("BackgroundEllipse", VisualElement.OpacityProperty, 0d)),
					CreateState("Pressed",
						CreateTargetSetter("Ellipse", Shape.FillProperty, TemplateBinding("Fill")),
						CreateTargetSetter("Ellipse", VisualElement.ScaleXProperty, 1.67),
						CreateTargetSetter("Ellipse", VisualElement.ScaleYProperty, 1.67),
						CreateTargetSetter("BackgroundEllipse", VisualElement.OpacityProperty, 0.12)),
					CreateState("Disabled",
						CreateTargetSetter("Ellipse", Shape.FillProperty, Dynamic("RadSliderThumbDisabledColor")),
						CreateTargetSetter("BackgroundEllipse", VisualElement.OpacityProperty, 0d))));
				ellipse.SetBinding(Shape.StrokeProperty, TemplateBinding("Stroke"));
				ellipse.SetBinding(Shape.StrokeThicknessProperty, TemplateBinding("StrokeThickness"));
				radLayout.Children.Add(ellipse);
				backgroundEllipse.SetBinding(Shape.FillProperty, TemplateBinding("Fill"));
				radLayout.Children.Add(backgroundEllipse);
				return radLayout;
			});
			this["SliderThumbControlTemplate_Android"] = sliderThumbAndroidControlTemplate;

			var sliderThumbWinUIControlTemplate = new ControlTemplate(() =>
			{
				var radLayout = new RadLayout { BackgroundColor = Colors.Transparent };
				INameScope nameScope = new NameScope();
				NameScope.SetNameScope(radLayout, nameScope);
				var radBorder = new RadBorder
				{
					WidthRequest = 22d,
					HeightRequest = 22d,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
				};
				var ellipse = new Ellipse
				{
					StyleId = "Ellipse",
					WidthRequest = 12d,
					HeightRequest = 12d,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
				};
				nameScope.RegisterName("Ellipse", ellipse);
				VisualStateManager.GetVisualStateGroups(radLayout).Add(CreateCommonStates(
					CreateState("Normal",
						CreateTargetSetter("Ellipse", Shape.FillProperty, TemplateBinding("Fill"))),
					CreateState("PointerOver",
						CreateTargetSetter("Ellipse", Shape.FillProperty, TemplateBinding("Fill")),
						CreateTargetSetter("Ellipse", VisualElement.OpacityProperty, 0.9),
						CreateTargetSetter("Ellipse", VisualElement.ScaleXProperty, 1.16),
						CreateTargetSetter("Ellipse", VisualElement.ScaleYProperty, 1.16)),
					CreateState("Pressed",
						CreateTargetSetter("Ellipse", Shape.FillProperty, TemplateBinding("Fill")),
						CreateTargetSetter("Ellipse", VisualElement.OpacityProperty, 0.8),
						CreateTargetSetter("Ellipse", VisualElement.ScaleXProperty, 0.83),
						CreateTargetSetter("Ellipse", VisualElement.ScaleYProperty, 0.83)),
					CreateState("Disabled",
						CreateTargetSetter("Ellipse", Shape.FillProperty, Dynamic("RadSliderThumbDisabledColor")),
						CreateTargetSetter("Ellipse", VisualElement.ScaleXProperty, 1.38),
						CreateTargetSetter("Ellipse", VisualElement.ScaleYProperty, 1.38))));
				SetDynamic(radBorder, VisualElement.BackgroundColorProperty, "RadSurfaceAltColor");
				radBorder.SetBinding(RadBorder.BorderColorProperty, TemplateBinding("Stroke"));
				radBorder.SetBinding(RadBorder.BorderThicknessProperty, TemplateBinding("StrokeThickness"));
				radBorder.SetBinding(RadBorder.CornerRadiusProperty, TemplateBinding("CornerRadius"));
				radLayout.Children.Add(radBorder);
				radLayout.Children.Add(ellipse);
				return radLayout;
			});
			this["SliderThumbControlTemplate_WinUI"] = sliderThumbWinUIControlTemplate;

			var sliderThumbBaseStyle = new Style(typeof(SliderThumb));
			sliderThumbBaseStyle.Setters.Add(CreateSetter(VisualElement.MinimumWidthRequestProperty, 28d));
			sliderThumbBaseStyle.Setters.Add(CreateSetter(VisualElement.MinimumHeightRequestProperty, 28d));
			sliderThumbBaseStyle.Setters.Add(CreateSetter(VisualElement.BackgroundProperty, new SolidColorBrush(Colors.Transparent)));
			sliderThumbBaseStyle.Setters.Add(CreateSetter(SliderThumb.FillProperty, Dynamic("RadSliderThumbFillColor")));
			sliderThumbBaseStyle.Setters.Add(CreateSetter(SliderThumb.StrokeProperty, Dynamic("RadSliderThumbStrokeColor")));
			sliderThumbBaseStyle.Setters.Add(CreateSetter(SliderThumb.StrokeThicknessProperty, 1d));
			sliderThumbBaseStyle.Setters.Add(CreateSetter(SliderThumb.CornerRadiusProperty, SliderBaseBinding("TicksPlacement", ticksPlacementToCornerRadiusConverter)));
			sliderThumbBaseStyle.Setters.Add(CreateSetter(VisualElement.ShadowProperty, sliderThumbShadow));
			this["SliderThumbBaseStyle"] = sliderThumbBaseStyle;

			var sliderThumbStyle = new Style(typeof(SliderThumb)) { BasedOn = sliderThumbBaseStyle };
			sliderThumbStyle.Setters.Add(CreateSetter(SliderThumb.ControlTemplateProperty, sliderThumbControlTemplate));
			this["SliderThumbStyle"] = sliderThumbStyle;

			var circularSliderThumbStyle = new Style(typeof(SliderThumb)) { BasedOn = sliderThumbBaseStyle };
			circularSliderThumbStyle.Setters.Add(CreateSetter(SliderThumb.CornerRadiusProperty, new Thickness(10d)));
			circularSliderThumbStyle.Setters.Add(CreateSetter(SliderThumb.ControlTemplateProperty, circularSliderThumbControlTemplate));
			this["CircularSliderThumbStyle"] = circularSliderThumbStyle;

			var radRangeSliderControlTemplate = new ControlTemplate(LoadRadRangeSliderControlTemplate);
			this["RadRangeSliderControlTemplate"] = radRangeSliderControlTemplate;
			var radRangeSliderAndroidControlTemplate = new ControlTemplate(LoadRadRangeSliderAndroidControlTemplate);
			this["RadRangeSliderControlTemplate_Android"] = radRangeSliderAndroidControlTemplate;

			var radSliderBaseStyle = new Style(typeof(RadSliderBase));
			var centerTicksTrigger = new Trigger(typeof(RadSliderBase)) { Property = RadSliderBase.TicksPlacementProperty, Value = "Center" };
			centerTicksTrigger.Setters.Add(CreateSetter(RadSliderBase.InRangeTickStyleProperty, Dynamic("SliderMiddleTickStyle")));
			centerTicksTrigger.Setters.Add(CreateSetter(RadSliderBase.OutOfRangeTickStyleProperty, Dynamic("SliderOutOfRangeMiddleTickStyle")));
			radSliderBaseStyle.Triggers.Add(centerTicksTrigger);
			radSliderBaseStyle.Setters.Add(CreateSetter(RadSliderBase.TextColorProperty, Dynamic("RadOnAppSurfaceColor")));
			radSliderBaseStyle.Setters.Add(CreateSetter(RadSliderBase.TooltipContentTemplateProperty, sliderTooltipContentTemplate));
			radSliderBaseStyle.Setters.Add(CreateSetter(RadSliderBase.TooltipControlTemplateProperty, sliderTooltipControlTemplate));
			radSliderBaseStyle.Setters.Add(CreateSetter(RadSliderBase.LabelStyleProperty, sliderLabelStyle));
			radSliderBaseStyle.Setters.Add(CreateSetter(RadSliderBase.InRangeTickStyleProperty, sliderTickStyle));
			radSliderBaseStyle.Setters.Add(CreateSetter(RadSliderBase.OutOfRangeTickStyleProperty, sliderOutOfRangeTickStyle));
			this["RadSliderBaseStyle"] = radSliderBaseStyle;

			var radRangeSliderStyle = new Style(typeof(RadRangeSlider)) { BasedOn = radSliderBaseStyle };
			radRangeSliderStyle.Setters.Add(CreateSetter(RadSliderBase.ControlTemplateProperty, radRangeSliderControlTemplate));
			radRangeSliderStyle.Setters.Add(CreateSetter(RadRangeSlider.StartThumbStyleProperty, sliderThumbStyle));
			radRangeSliderStyle.Setters.Add(CreateSetter(RadRangeSlider.EndThumbStyleProperty, sliderThumbStyle));
			radRangeSliderStyle.Setters.Add(CreateSetter(RadSliderBase.BackTrackStyleProperty, sliderBackTrackStyle));
			radRangeSliderStyle.Setters.Add(CreateSetter(RadSliderBase.RangeTrackStyleProperty, sliderRangeTrackStyle));
			this["RadRangeSliderStyle"] = radRangeSliderStyle;
			Add(new Style(typeof(RadRangeSlider)) { BasedOn = radRangeSliderStyle });

			var radSliderControlTemplate = new ControlTemplate(LoadRadSliderControlTemplate);
			this["RadSliderControlTemplate"] = radSliderControlTemplate;
			var radSliderAndroidControlTemplate = new ControlTemplate(LoadRadSliderAndroidControlTemplate);
			this["RadSliderControlTemplate_Android"] = radSliderAndroidControlTemplate;

			var radSliderStyle = new Style(typeof(RadSlider)) { BasedOn = radSliderBaseStyle };
			radSliderStyle.Setters.Add(CreateSetter(RadSliderBase.ControlTemplateProperty, radSliderControlTemplate));
			radSliderStyle.Setters.Add(CreateSetter(RadSlider.ThumbStyleProperty, sliderThumbStyle));
			radSliderStyle.Setters.Add(CreateSetter(RadSliderBase.BackTrackStyleProperty, sliderBackTrackStyle));
			radSliderStyle.Setters.Add(CreateSetter(RadSliderBase.RangeTrackStyleProperty, sliderRangeTrackStyle));
			this["RadSliderStyle"] = radSliderStyle;
			Add(new Style(typeof(RadSlider)) { BasedOn = radSliderStyle });

			var radCircularSliderControlTemplate = new ControlTemplate(() =>
			{
				var grid = new Grid
				{
					BackgroundColor = Colors.Transparent,
					RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star)),
				};

				var backTrackPresenter = new CircularSliderSingleThumbPresenter { ZIndex = 0 };
				var backTrack = new ShapePath();
				backTrack.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualBackTrackStyle"));
				backTrackPresenter.SetValue(CircularSliderSingleThumbPresenter.BackTrackProperty, backTrack);
				grid.Children.Add(backTrackPresenter);

				var rangeTrackPresenter = new CircularSliderSingleThumbPresenter { ZIndex = 2 };
				var rangeTrack = new ShapePath();
				rangeTrack.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualRangeTrackStyle"));
				rangeTrackPresenter.SetValue(SliderSingleThumbPresenter.RangeTrackProperty, rangeTrack);
				grid.Children.Add(rangeTrackPresenter);

				grid.Children.Add(new SliderTicksPresenter { ZIndex = 1 });
				grid.Children.Add(new SliderLabelsPresenter { ZIndex = 1 });

				var thumbPresenter = new CircularSliderSingleThumbPresenter { ZIndex = 3 };
				var sliderThumb = new SliderThumb { AutomationId = "RadCircularSliderThumb" };
				sliderThumb.SetBinding(VisualElement.StyleProperty, TemplateBinding("ActualThumbStyle"));
				thumbPresenter.SetValue(SliderSingleThumbPresenter.ThumbProperty, sliderThumb);
				grid.Children.Add(thumbPresenter);
				return grid;
			});
			this["RadCircularSliderControlTemplate"] = radCircularSliderControlTemplate;

			var radCircularSliderStyle = new Style(typeof(RadCircularSlider)) { BasedOn = radSliderBaseStyle };
			radCircularSliderStyle.Setters.Add(CreateSetter(RadSliderBase.ControlTemplateProperty, radCircularSliderControlTemplate));
			radCircularSliderStyle.Setters.Add(CreateSetter(RadSlider.ThumbStyleProperty, circularSliderThumbStyle));
			radCircularSliderStyle.Setters.Add(CreateSetter(RadSliderBase.BackTrackStyleProperty, circularSliderBackTrackStyle));
			radCircularSliderStyle.Setters.Add(CreateSetter(RadSliderBase.RangeTrackStyleProperty, circularSliderRangeTrackStyle));
			this["RadCircularSliderStyle"] = radCircularSliderStyle;
			Add(new Style(typeof(RadCircularSlider)) { BasedOn = radCircularSliderStyle });

			static DynamicResource Dynamic(string key) => new DynamicResource(key);

			static void SetDynamic(Element element, BindableProperty property, string key)
				=> ((IDynamicResourceHandler)element).SetDynamicResource(property, key);

			static Binding TemplateBinding(string path)
				=> new Binding(path, source: RelativeBindingSource.TemplatedParent);

			static Binding SliderBaseBinding(string path, IValueConverter converter = null)
				=> new Binding(path, converter: converter, source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(RadSliderBase), 1));

			static Setter CreateSetter(BindableProperty property, object value)
				=> new Setter { Property = property, Value = value };

			static Setter CreateTargetSetter(string targetName, BindableProperty property, object value)
				=> new Setter { TargetName = targetName, Property = property, Value = value };

			static VisualState CreateState(string name, params Setter[] setters)
			{
				var state = new VisualState { Name = name };
				foreach (var setter in setters)
				{
					state.Setters.Add(setter);
				}
				return state;
			}

			static VisualStateGroup CreateCommonStates(params VisualState[] states)
			{
				var group = new VisualStateGroup { Name = "CommonStates" };
				foreach (var state in states)
				{
					group.States.Add(state);
				}
				return group;
			}

			static Setter CreateVisualStatesSetter(params VisualState[] states)
				=> CreateSetter(VisualStateManager.VisualStateGroupsProperty, new VisualStateGroupList { CreateCommonStates(states) });

			static DataTrigger CreateRowTrigger(string path, string value, int row)
			{
				var trigger = new DataTrigger(typeof(VisualElement)) { Binding = TemplateBinding(path), Value = value };
				trigger.Setters.Add(CreateSetter(Grid.RowProperty, row));
				return trigger;
			}
		}
	}
}
