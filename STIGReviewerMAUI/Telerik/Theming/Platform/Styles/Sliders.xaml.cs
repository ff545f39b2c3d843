/*
 * Builds binding helpers and a range-slider control template for a .NET MAUI resource dictionary.
 * Two static helpers create typed bindings to a slider's TicksPlacement property; they differ only
 * in whether the caller's converter is carried over. The nested class holds a resource owner, a
 * root dictionary, template references and a chain of name scopes, all of which must be assigned
 * before BuildRangeSliderTemplate runs. That method builds a Grid with five auto-sized rows. It
 * fills the grid with a back track, a ticks presenter, a labels presenter and a range thumb
 * presenter. Their styles are bound to properties of the templated slider or looked up once as
 * static resources, and the grid is returned as the template's root.
 */
#pragma warning disable
namespace Telerik.Theming.Platform.Styles;

public partial class Sliders : global::Microsoft.Maui.Controls.ResourceDictionary
{
	/// <summary>
	/// Builds a TypedBinding that reads and writes TicksPlacement on a RadSliderBase without
	/// reflection. Only Source is taken from the extension; its path, mode and converter are not
	/// used. When Source is null, MAUI resolves the binding against the target's BindingContext.
	/// </summary>
	internal static global::Microsoft.Maui.Controls.BindingBase CreateTicksPlacementBinding(global::Microsoft.Maui.Controls.Xaml.BindingExtension extension)
	{
		// Used only when the binding mode writes back to the source, for example TwoWay; it
		// assigns the target's value straight to the slider.
		var setter = new global::System.Action<global::Telerik.Maui.Controls.RadSliderBase, global::Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement>((source, value) => source.TicksPlacement = value);
		// The true in the tuple tells TypedBinding the value was resolved. A null slider is not
		// reached here, because TypedBinding checks the source before calling the getter.
		var getter = new global::System.Func<global::Telerik.Maui.Controls.RadSliderBase, global::System.ValueTuple<global::Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement, bool>>(source => (source.TicksPlacement, true));
		// The single handler pairs the slider itself with the name TicksPlacement. The binding
		// listens for PropertyChanged on that object with that name, so a change to the property
		// refreshes the target.
		var binding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Telerik.Maui.Controls.RadSliderBase, global::Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement>(getter, setter, new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.RadSliderBase, object>, string>[]
		{
			new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.RadSliderBase, object>, string>(source => source, "TicksPlacement")
		});
		// Setting Source pins the binding to the extension's object instead of the inherited
		// BindingContext.
		binding.Source = extension.Source;
		return binding;
	}

	/// <summary>
	/// Same binding as CreateTicksPlacementBinding, except that the extension's converter is also
	/// copied. The converter lets the target's type differ from SliderTicksPlacement.
	/// ConverterParameter is not copied, so the converter receives null as its parameter.
	/// </summary>
	internal static global::Microsoft.Maui.Controls.BindingBase CreateTicksPlacementConverterBinding(global::Microsoft.Maui.Controls.Xaml.BindingExtension extension)
	{
		var setter = new global::System.Action<global::Telerik.Maui.Controls.RadSliderBase, global::Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement>((source, value) => source.TicksPlacement = value);
		var getter = new global::System.Func<global::Telerik.Maui.Controls.RadSliderBase, global::System.ValueTuple<global::Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement, bool>>(source => (source.TicksPlacement, true));
		var binding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::Telerik.Maui.Controls.RadSliderBase, global::Telerik.Maui.Controls.RangeSlider.SliderTicksPlacement>(getter, setter, new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.RadSliderBase, object>, string>[]
		{
			new global::System.Tuple<global::System.Func<global::Telerik.Maui.Controls.RadSliderBase, object>, string>(source => source, "TicksPlacement")
		});
		// Must be set before the binding is applied; MAUI does not allow a binding to be changed
		// once it is in use.
		binding.Converter = extension.Converter;
		binding.Source = extension.Source;
		return binding;
	}

	private sealed partial class SliderTemplates
	{
		/// <summary>
		/// Root of every XamlServiceProvider built below, so StaticResource lookups start from this
		/// dictionary's resources.
		/// </summary>
		public global::Telerik.Theming.Platform.Styles.Sliders resourceOwner;
		public global::Microsoft.Maui.Controls.ControlTemplate controlTemplate1;
		/// <summary>
		/// Last entry in the parent-object chain passed to each value target provider, after the
		/// grid and controlTemplate6.
		/// </summary>
		public global::Telerik.Theming.Platform.Styles.Sliders __root;
		/// <summary>
		/// This field and iNameScope1 through iNameScope83 make up 84 outer scopes. They are
		/// listed, after the grid's own scope, in every scope array built below, so name lookups
		/// fall back outward from the template.
		/// </summary>
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope1;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope2;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope3;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope4;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope5;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope6;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope7;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope8;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope9;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope10;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope11;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope12;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope13;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope14;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope15;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope16;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope17;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope18;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope19;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope20;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope21;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope22;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope23;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope24;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope25;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope26;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope27;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope28;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope29;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope30;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope31;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope32;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope33;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope34;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope35;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope36;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope37;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope38;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope39;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope40;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope41;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope42;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope43;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope44;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope45;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope46;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope47;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope48;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope49;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope50;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope51;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope52;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope53;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope54;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope55;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope56;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope57;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope58;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope59;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope60;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope61;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope62;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope63;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope64;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope65;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope66;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope67;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope68;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope69;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope70;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope71;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope72;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope73;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope74;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope75;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope76;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope77;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope78;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope79;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope80;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope81;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope82;
		public global::Microsoft.Maui.Controls.Internals.INameScope iNameScope83;
		/// <summary>
		/// Of the template fields, BuildRangeSliderTemplate reads only controlTemplate6, as the
		/// grid's parent in the lookup chain.
		/// </summary>
		public global::Microsoft.Maui.Controls.ControlTemplate controlTemplate6;
		public global::Microsoft.Maui.Controls.ControlTemplate controlTemplate7;
		public global::Microsoft.Maui.Controls.ControlTemplate controlTemplate8;
		public global::Microsoft.Maui.Controls.ControlTemplate controlTemplate9;


		/// <summary>
		/// Each call builds a fresh element tree with its own name scope, so every slider that
		/// applies the template gets separate instances. The tree is returned as object, and the
		/// caller uses the grid as the template content.
		/// </summary>
		internal object BuildRangeSliderTemplate()
		{
			// TemplatedParent makes every binding that uses this source resolve against the
			// control that applies the template, not against the BindingContext.
			var bindingContext = global::Microsoft.Maui.Controls.RelativeBindingSource.TemplatedParent;
			// Only a holder for binding settings; its values are copied into a real Binding
			// further down.
			var styleBindingContext1 = new global::Microsoft.Maui.Controls.Xaml.BindingExtension();
			global::Telerik.Maui.Controls.RadBorder radD1 = new global::Telerik.Maui.Controls.RadBorder();
			global::Telerik.Maui.Controls.RangeSlider.SliderBackTrackPresenter radD2 = new global::Telerik.Maui.Controls.RangeSlider.SliderBackTrackPresenter();
			global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension staticResource1 = new global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension();
			global::Telerik.Maui.Controls.RangeSlider.SliderTicksPresenter radD3 = new global::Telerik.Maui.Controls.RangeSlider.SliderTicksPresenter();
			global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension staticResource2 = new global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension();
			global::Telerik.Maui.Controls.RangeSlider.SliderLabelsPresenter radD4 = new global::Telerik.Maui.Controls.RangeSlider.SliderLabelsPresenter();
			var templateBinding1 = new global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension();
			global::Telerik.Maui.Controls.RangeSlider.SliderRangeTrack radD5 = new global::Telerik.Maui.Controls.RangeSlider.SliderRangeTrack();
			var templateBinding2 = new global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension();
			global::Telerik.Maui.Controls.RangeSlider.SliderThumb radD6 = new global::Telerik.Maui.Controls.RangeSlider.SliderThumb();
			var templateBinding3 = new global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension();
			global::Telerik.Maui.Controls.RangeSlider.SliderThumb radD7 = new global::Telerik.Maui.Controls.RangeSlider.SliderThumb();
			global::Telerik.Maui.Controls.RangeSlider.SliderRangeThumbPresenter radD8 = new global::Telerik.Maui.Controls.RangeSlider.SliderRangeThumbPresenter();
			// The grid becomes the template root and owns a new name scope, so names defined
			// inside one instance cannot collide with another.
			global::Microsoft.Maui.Controls.Grid grid0 = new global::Microsoft.Maui.Controls.Grid();global::Microsoft.Maui.Controls.Internals.INameScope nscope0 = new global::Microsoft.Maui.Controls.Internals.NameScope();
			// The eight slider parts each store the grid's scope in transientNamescope, tying them
			// to this instance's scope. The grid itself gets a transparent background.
			global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(grid0, nscope0);radD2.transientNamescope = nscope0;radD1.transientNamescope = nscope0;radD3.transientNamescope = nscope0;radD4.transientNamescope = nscope0;radD8.transientNamescope = nscope0;radD5.transientNamescope = nscope0;radD6.transientNamescope = nscope0;radD7.transientNamescope = nscope0;grid0.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
			// Five auto rows are declared, but only the back track and the range thumb presenter
			// are placed, both in row 2. The ticks and labels presenters get no row here, so their
			// row comes from their styles or defaults to 0. Assigning the back track's row
			// straight after the collection keeps all row setup ahead of the style bindings.
			grid0.SetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty, new global::Microsoft.Maui.Controls.RowDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.RowDefinition {  Height = global::Microsoft.Maui.GridLength.Auto },
				new global::Microsoft.Maui.Controls.RowDefinition {  Height = global::Microsoft.Maui.GridLength.Auto },
				new global::Microsoft.Maui.Controls.RowDefinition {  Height = global::Microsoft.Maui.GridLength.Auto },
				new global::Microsoft.Maui.Controls.RowDefinition {  Height = global::Microsoft.Maui.GridLength.Auto },
				new global::Microsoft.Maui.Controls.RowDefinition {  Height = global::Microsoft.Maui.GridLength.Auto }
			});radD2.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
			// With Source set to TemplatedParent, the path ActualBackTrackStyle is read from the
			// slider. A new style on the slider therefore restyles the border live.
			styleBindingContext1.Source = bindingContext;
			styleBindingContext1.Path = "ActualBackTrackStyle";
			// Mode, converter, string format and update event are copied even though none is set
			// on the holder, so they keep their defaults.
			global::Microsoft.Maui.Controls.Binding styleBinding1 = new global::Microsoft.Maui.Controls.Binding(styleBindingContext1.Path, styleBindingContext1.Mode, styleBindingContext1.Converter, styleBindingContext1.ConverterParameter, styleBindingContext1.StringFormat, styleBindingContext1.Source){UpdateSourceEventName = styleBindingContext1.UpdateSourceEventName};styleBinding1.FallbackValue = styleBindingContext1.FallbackValue;
			// FallbackValue and TargetNullValue are likewise unset, so a null style from the
			// slider leaves the border with no explicit style.
			styleBinding1.TargetNullValue = styleBindingContext1.TargetNullValue;radD1.SetBinding(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, styleBinding1);
			// The border lives inside the back track presenter, and only the presenter joins the
			// grid. Grid children added later draw on top, so the back track sits beneath
			// everything added after it.
			radD2.Children.Add(radD1);
			grid0.Children.Add(radD2);
			// A static resource is resolved once, during ProvideValue below; later changes to the
			// dictionary entry do not reach this presenter. If the key is not found, ProvideValue
			// throws.
			staticResource1.Key = "SliderTicksPresenterStyle";
			// The provider starts from resourceOwner, so the key is searched in this dictionary
			// and then outward.
			var serviceProvider1 = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider(resourceOwner);
			// The parent chain runs from the ticks presenter to the grid, then controlTemplate6,
			// then __root. The target property is Style, and the scope array puts the grid's new
			// scope first. Resource and name lookups therefore try the innermost element first
			// before moving outward.
			var valueTargetProvider1 = new global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider(new object[]{radD3, grid0, controlTemplate6, __root}, global::Microsoft.Maui.Controls.VisualElement.StyleProperty, new global::Microsoft.Maui.Controls.Internals.INameScope[]{nscope0, iNameScope, iNameScope1, iNameScope2, iNameScope3, iNameScope4, iNameScope5, iNameScope6, iNameScope7, iNameScope8, iNameScope9, iNameScope10, iNameScope11, iNameScope12, iNameScope13, iNameScope14, iNameScope15, iNameScope16, iNameScope17, iNameScope18, iNameScope19, iNameScope20, iNameScope21, iNameScope22, iNameScope23, iNameScope24, iNameScope25, iNameScope26, iNameScope27, iNameScope28, iNameScope29, iNameScope30, iNameScope31, iNameScope32, iNameScope33, iNameScope34, iNameScope35, iNameScope36, iNameScope37, iNameScope38, iNameScope39, iNameScope40, iNameScope41, iNameScope42, iNameScope43, iNameScope44, iNameScope45, iNameScope46, iNameScope47, iNameScope48, iNameScope49, iNameScope50, iNameScope51, iNameScope52, iNameScope53, iNameScope54, iNameScope55, iNameScope56, iNameScope57, iNameScope58, iNameScope59, iNameScope60, iNameScope61, iNameScope62, iNameScope63, iNameScope64, iNameScope65, iNameScope66, iNameScope67, iNameScope68, iNameScope69, iNameScope70, iNameScope71, iNameScope72, iNameScope73, iNameScope74, iNameScope75, iNameScope76, iNameScope77, iNameScope78, iNameScope79, iNameScope80, iNameScope81, iNameScope82, iNameScope83}, resourceOwner)
				;serviceProvider1.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IReferenceProvider), valueTargetProvider1);
				serviceProvider1.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget), valueTargetProvider1);
				// The line info provider gives ProvideValue a position to report if lookup fails.
				// The resolved style is applied with SetValue, not bound, so it stays fixed for
				// this instance.
				serviceProvider1.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider(new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(439, 54)));object staticResourceValue1 = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension)staticResource1).ProvideValue(serviceProvider1);radD3.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, staticResourceValue1);
			grid0.Children.Add(radD3);
			// Same one-time lookup as for the ticks presenter, now using the labels presenter's
			// key. The parent chain and scope array are the same apart from the target element.
			staticResource2.Key = "SliderLabelsPresenterStyle";
			var serviceProvider2 = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider(resourceOwner);
			var valueTargetProvider2 = new global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider(new object[]{radD4, grid0, controlTemplate6, __root}, global::Microsoft.Maui.Controls.VisualElement.StyleProperty, new global::Microsoft.Maui.Controls.Internals.INameScope[]{nscope0, iNameScope, iNameScope1, iNameScope2, iNameScope3, iNameScope4, iNameScope5, iNameScope6, iNameScope7, iNameScope8, iNameScope9, iNameScope10, iNameScope11, iNameScope12, iNameScope13, iNameScope14, iNameScope15, iNameScope16, iNameScope17, iNameScope18, iNameScope19, iNameScope20, iNameScope21, iNameScope22, iNameScope23, iNameScope24, iNameScope25, iNameScope26, iNameScope27, iNameScope28, iNameScope29, iNameScope30, iNameScope31, iNameScope32, iNameScope33, iNameScope34, iNameScope35, iNameScope36, iNameScope37, iNameScope38, iNameScope39, iNameScope40, iNameScope41, iNameScope42, iNameScope43, iNameScope44, iNameScope45, iNameScope46, iNameScope47, iNameScope48, iNameScope49, iNameScope50, iNameScope51, iNameScope52, iNameScope53, iNameScope54, iNameScope55, iNameScope56, iNameScope57, iNameScope58, iNameScope59, iNameScope60, iNameScope61, iNameScope62, iNameScope63, iNameScope64, iNameScope65, iNameScope66, iNameScope67, iNameScope68, iNameScope69, iNameScope70, iNameScope71, iNameScope72, iNameScope73, iNameScope74, iNameScope75, iNameScope76, iNameScope77, iNameScope78, iNameScope79, iNameScope80, iNameScope81, iNameScope82, iNameScope83}, resourceOwner)
				;serviceProvider2.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IReferenceProvider), valueTargetProvider2);
				serviceProvider2.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget), valueTargetProvider2);
				// The labels style is resolved and applied before the presenter joins the grid, so
				// it already carries its style when added.
				serviceProvider2.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider(new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(440, 55)));object staticResourceValue2 = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension)staticResource2).ProvideValue(serviceProvider2);radD4.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, staticResourceValue2);
			grid0.Children.Add(radD4);
			// Row 2 matches the back track, so the thumbs and range track overlay it in the same
			// row.
			radD8.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
			// A TemplateBinding is turned into an ordinary Binding whose source is the templated
			// parent. The range track's style therefore follows the slider's
			// ActualRangeTrackStyle.
			templateBinding1.Path = "ActualRangeTrackStyle";
			global::Microsoft.Maui.Controls.Binding templateBinding1Binding = new global::Microsoft.Maui.Controls.Binding(templateBinding1.Path, templateBinding1.Mode, templateBinding1.Converter, templateBinding1.ConverterParameter, templateBinding1.StringFormat, bindingContext);radD5.SetBinding(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, templateBinding1Binding);
			// The range track is not added to the grid directly. The thumb presenter receives it
			// through RangeTrackProperty and is responsible for showing it.
			radD8.SetValue(global::Telerik.Maui.Controls.RangeSlider.SliderRangeThumbPresenter.RangeTrackProperty, radD5);
			templateBinding2.Path = "ActualStartThumbStyle";
			// The start thumb's style follows ActualStartThumbStyle on the slider, independently
			// of the end thumb.
			global::Microsoft.Maui.Controls.Binding templateBinding2Binding = new global::Microsoft.Maui.Controls.Binding(templateBinding2.Path, templateBinding2.Mode, templateBinding2.Converter, templateBinding2.ConverterParameter, templateBinding2.StringFormat, bindingContext);radD6.SetBinding(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, templateBinding2Binding);
			// As with the range track, the start thumb reaches the visual tree only through the
			// presenter's StartThumbProperty.
			radD8.SetValue(global::Telerik.Maui.Controls.RangeSlider.SliderRangeThumbPresenter.StartThumbProperty, radD6);
			templateBinding3.Path = "ActualEndThumbStyle";
			// The end thumb uses its own path, ActualEndThumbStyle, so the two thumbs can be
			// styled differently.
			global::Microsoft.Maui.Controls.Binding templateBinding3Binding = new global::Microsoft.Maui.Controls.Binding(templateBinding3.Path, templateBinding3.Mode, templateBinding3.Converter, templateBinding3.ConverterParameter, templateBinding3.StringFormat, bindingContext);radD7.SetBinding(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, templateBinding3Binding);
			// All three parts are attached before the presenter joins the grid, so it is complete
			// when added.
			radD8.SetValue(global::Telerik.Maui.Controls.RangeSlider.SliderRangeThumbPresenter.EndThumbProperty, radD7);
			// Added last, the thumb presenter draws above the back track, ticks and labels, which
			// keeps the thumbs visible over them.
			grid0.Children.Add(radD8);
			// Returns the root grid; the caller treats this as the whole template content for one
			// slider.
			return grid0;}
	}
}
