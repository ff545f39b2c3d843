/*
 * Builds the visual trees for four templates of the checklists page in code: a closable tab
 * header, a row-details panel, and the header and per-row selection checkboxes of a data grid.
 * Each Build method creates its elements, gives them one new NameScope, sets layout values and
 * bindings, and returns the root element typed as object. Bindings draw on four sources: the
 * templated parent (IsSelected, Text), the page root (CloseTabCommand), radDataGrid (Width) and
 * the inherited BindingContext (IsSelected on a row). The two checkbox templates also attach
 * IsCheckedChanged handlers on icf, so checkbox changes reach that object alongside any binding.
 */
#pragma warning disable
namespace STIGreviewerMAUI.Views
{
	public partial class ChecklistsPage : global::Microsoft.Maui.Controls.ContentPage
	{
		private sealed partial class PageTemplates
		{
			/// <summary>
			/// Returns __that1, a Grid with no row or column definitions, so its three children
			/// (ns, ns7, then __that) share one cell and stack in the order they are added, with
			/// later children drawn over earlier ones. Each call builds a fresh tree, so every tab
			/// header owns its own borders, label and button, and none of them are shared between
			/// tabs.
			/// </summary>
			internal object BuildTabHeaderTemplate()
			{
				// Dynamic resources are resolved by key through the element's resource lookup and
				// re-applied when the resource changes. A theme switch therefore recolors existing
				// headers without rebuilding them.
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes = new global::Microsoft.Maui.Controls.Internals.DynamicResource("RadAppSurfaceColor");
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes1 = new global::Microsoft.Maui.Controls.Internals.DynamicResource("RadBorderColor");
				global::Telerik.Maui.Controls.RadBorder ns = new global::Telerik.Maui.Controls.RadBorder();
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes2 = new global::Microsoft.Maui.Controls.Internals.DynamicResource("RadPrimaryActionColor");
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes3 = new global::Microsoft.Maui.Controls.Internals.DynamicResource("RadBorderAltColor");
				global::Telerik.Maui.Controls.RadBorder ns7 = new global::Telerik.Maui.Controls.RadBorder();
				// TemplatedParent makes the control this template is applied to (the tab item) the
				// binding source. The "IsSelected" paths below are therefore read from that
				// control, not from the BindingContext.
				global::Microsoft.Maui.Controls.RelativeBindingSource RelativeBindingSource = global::Microsoft.Maui.Controls.RelativeBindingSource.TemplatedParent;
				global::Microsoft.Maui.Controls.Xaml.BindingExtension BindingExtension = new global::Microsoft.Maui.Controls.Xaml.BindingExtension();
				global::Telerik.Maui.Controls.RadBorder ns8 = new global::Telerik.Maui.Controls.RadBorder();
				global::Microsoft.Maui.Controls.ColumnDefinition element = new global::Microsoft.Maui.Controls.ColumnDefinition();
				global::Microsoft.Maui.Controls.ColumnDefinition element1 = new global::Microsoft.Maui.Controls.ColumnDefinition();
				global::Microsoft.Maui.Controls.ColumnDefinition element2 = new global::Microsoft.Maui.Controls.ColumnDefinition();
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes4 = new global::Microsoft.Maui.Controls.Internals.DynamicResource("RadBorderColor");
				global::Telerik.Maui.Controls.RadBorder ns9 = new global::Telerik.Maui.Controls.RadBorder();
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes5 = new global::Microsoft.Maui.Controls.Internals.DynamicResource("RadPrimaryColor");
				global::Telerik.Maui.Controls.RadBorder ns10 = new global::Telerik.Maui.Controls.RadBorder();
				global::Microsoft.Maui.Controls.RelativeBindingSource RelativeBindingSource1 = global::Microsoft.Maui.Controls.RelativeBindingSource.TemplatedParent;
				global::Microsoft.Maui.Controls.Xaml.BindingExtension BindingExtension1 = new global::Microsoft.Maui.Controls.Xaml.BindingExtension();
				global::Telerik.Maui.Controls.RadBorder ns11 = new global::Telerik.Maui.Controls.RadBorder();
				global::Microsoft.Maui.Controls.Grid grid = new global::Microsoft.Maui.Controls.Grid();
				global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension TemplateBindingExtension = new global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension();
				global::Microsoft.Maui.Controls.RelativeBindingSource RelativeBindingSource2 = global::Microsoft.Maui.Controls.RelativeBindingSource.TemplatedParent;
				global::Microsoft.Maui.Controls.Xaml.BindingExtension BindingExtension2 = new global::Microsoft.Maui.Controls.Xaml.BindingExtension();
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes6 = new global::Microsoft.Maui.Controls.Internals.DynamicResource("RadTabSelectedTextColor");
				global::Microsoft.Maui.Controls.Setter setter = new global::Microsoft.Maui.Controls.Setter();
				global::Microsoft.Maui.Controls.DataTrigger dataTrigger = new global::Microsoft.Maui.Controls.DataTrigger(typeof(global::Microsoft.Maui.Controls.Label));
				global::Microsoft.Maui.Controls.Label label = new global::Microsoft.Maui.Controls.Label();
				global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension StaticResourceExtension = new global::Microsoft.Maui.Controls.Xaml.StaticResourceExtension();
				global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension TemplateBindingExtension1 = new global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension();
				global::Microsoft.Maui.Controls.Xaml.ReferenceExtension ReferenceExtension = new global::Microsoft.Maui.Controls.Xaml.ReferenceExtension();
				global::Microsoft.Maui.Controls.Xaml.BindingExtension BindingExtension3 = new global::Microsoft.Maui.Controls.Xaml.BindingExtension();
				global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension TemplateBindingExtension2 = new global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension();
				global::Telerik.Maui.Controls.RadButton radButton = new global::Telerik.Maui.Controls.RadButton();
				// __that is the three-column content row, and __that1 is the root that layers the
				// backgrounds beneath it.
				global::Microsoft.Maui.Controls.Grid __that = new global::Microsoft.Maui.Controls.Grid();
				global::Microsoft.Maui.Controls.Grid __that1 = new global::Microsoft.Maui.Controls.Grid();
				// One scope is attached to the root, and each named-capable child points its
				// transientNamescope at the same scope. Lookups from anywhere in this header
				// therefore resolve in one place, separate from other headers.
				global::Microsoft.Maui.Controls.Internals.INameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
				global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(__that1, nameScope);
				grid.transientNamescope = nameScope;
				ns9.transientNamescope = nameScope;
				__that.transientNamescope = nameScope;
				ns.transientNamescope = nameScope;
				ns7.transientNamescope = nameScope;
				ns11.transientNamescope = nameScope;
				label.transientNamescope = nameScope;
				radButton.transientNamescope = nameScope;
				// ns is the unselected background. Its CornerRadius Thickness rounds two corners
				// by 4 and leaves the other two square, and a 1-unit border surrounds it.
				ns.SetValue(global::Telerik.Maui.Controls.RadBorder.CornerRadiusProperty, new global::Microsoft.Maui.Thickness(4.0, 4.0, 0.0, 0.0));
				ns.SetValue(global::Telerik.Maui.Controls.RadBorder.BorderThicknessProperty, new global::Microsoft.Maui.Thickness(1.0));
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)ns).SetDynamicResource(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, dynRes.Key);
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)ns).SetDynamicResource(global::Telerik.Maui.Controls.RadBorder.BorderColorProperty, dynRes1.Key);
				((global::Microsoft.Maui.Controls.Layout)__that1).Children.Add(ns);
				// ns7 has the same shape as ns but uses the primary-action colors. It sits above
				// ns in the stack, so whenever it is visible it hides ns completely.
				ns7.SetValue(global::Telerik.Maui.Controls.RadBorder.CornerRadiusProperty, new global::Microsoft.Maui.Thickness(4.0, 4.0, 0.0, 0.0));
				ns7.SetValue(global::Telerik.Maui.Controls.RadBorder.BorderThicknessProperty, new global::Microsoft.Maui.Thickness(1.0));
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)ns7).SetDynamicResource(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, dynRes2.Key);
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)ns7).SetDynamicResource(global::Telerik.Maui.Controls.RadBorder.BorderColorProperty, dynRes3.Key);
				BindingExtension.Source = RelativeBindingSource;
				BindingExtension.Path = "IsSelected";
				// The Binding is built from every field of the extension, so Mode, Converter,
				// StringFormat and the rest keep the extension's defaults. Only Source and Path
				// were set explicitly.
				global::Microsoft.Maui.Controls.Binding binding = new global::Microsoft.Maui.Controls.Binding(BindingExtension.Path, BindingExtension.Mode, BindingExtension.Converter, BindingExtension.ConverterParameter, BindingExtension.StringFormat, BindingExtension.Source)
				{
					UpdateSourceEventName = BindingExtension.UpdateSourceEventName
				};
				binding.FallbackValue = BindingExtension.FallbackValue;
				binding.TargetNullValue = BindingExtension.TargetNullValue;
				// IsVisible is bound straight to the parent's IsSelected, so the accent background
				// appears only on the selected tab and ns shows through on all the others.
				ns7.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, binding);
				((global::Microsoft.Maui.Controls.Layout)__that1).Children.Add(ns7);
				// Margin Thickness(9, 1) means 9 on the left and right and 1 on the top and
				// bottom. MinimumHeightRequest keeps the row at least 48 tall even when the text
				// is small.
				__that.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpacingProperty, 6.0);
				__that.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(9.0, 1.0));
				__that.SetValue(global::Microsoft.Maui.Controls.VisualElement.MinimumHeightRequestProperty, 48.0);
				// The columns are Auto, Star, Auto. The bar and the close button keep their own
				// widths, and the label takes what is left. For example, a 200-wide header loses
				// 18 to the margin, leaving 182. The bar uses 3 + 8 margin = 11, the button uses
				// 32 + 16 margin = 48, and the two 6-unit spacings use 12. That leaves 111 for the
				// label.
				element.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, global::Microsoft.Maui.GridLength.Auto);
				((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)(global::Microsoft.Maui.Controls.ColumnDefinitionCollection)__that.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add((global::Microsoft.Maui.Controls.ColumnDefinition)element);
				element1.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, global::Microsoft.Maui.GridLength.Star);
				((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)(global::Microsoft.Maui.Controls.ColumnDefinitionCollection)__that.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add((global::Microsoft.Maui.Controls.ColumnDefinition)element1);
				element2.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, global::Microsoft.Maui.GridLength.Auto);
				((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)(global::Microsoft.Maui.Controls.ColumnDefinitionCollection)__that.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add((global::Microsoft.Maui.Controls.ColumnDefinition)element2);
				// grid is the thin accent bar in column 0. Its 3 width plus 8 right margin
				// separates it from the title, and the 6 top and bottom margins, together with
				// Fill, let it stretch the row height minus 12.
				grid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
				grid.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 3.0);
				grid.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0.0, 6.0, 8.0, 6.0));
				grid.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Fill);
				// ns9 is the always-visible base bar. CornerRadius 1.5 is half of the bar's 3
				// width, so both ends come out fully rounded, and zero border thickness leaves
				// only the fill color.
				ns9.SetValue(global::Telerik.Maui.Controls.RadBorder.CornerRadiusProperty, new global::Microsoft.Maui.Thickness(1.5));
				ns9.SetValue(global::Telerik.Maui.Controls.RadBorder.BorderThicknessProperty, new global::Microsoft.Maui.Thickness(0.0));
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)ns9).SetDynamicResource(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, dynRes4.Key);
				((global::Microsoft.Maui.Controls.Layout)grid).Children.Add(ns9);
				// ns11 overlays ns9 in the same grid with RadPrimaryColor. Because it is visible
				// only while IsSelected is true, the bar changes color on the selected tab.
				ns11.SetValue(global::Telerik.Maui.Controls.RadBorder.CornerRadiusProperty, new global::Microsoft.Maui.Thickness(1.5));
				ns11.SetValue(global::Telerik.Maui.Controls.RadBorder.BorderThicknessProperty, new global::Microsoft.Maui.Thickness(0.0));
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)ns11).SetDynamicResource(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, dynRes5.Key);
				BindingExtension1.Source = RelativeBindingSource1;
				BindingExtension1.Path = "IsSelected";
				global::Microsoft.Maui.Controls.Binding binding1 = new global::Microsoft.Maui.Controls.Binding(BindingExtension1.Path, BindingExtension1.Mode, BindingExtension1.Converter, BindingExtension1.ConverterParameter, BindingExtension1.StringFormat, BindingExtension1.Source)
				{
					UpdateSourceEventName = BindingExtension1.UpdateSourceEventName
				};
				binding1.FallbackValue = BindingExtension1.FallbackValue;
				binding1.TargetNullValue = BindingExtension1.TargetNullValue;
				ns11.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, binding1);
				((global::Microsoft.Maui.Controls.Layout)grid).Children.Add(ns11);
				((global::Microsoft.Maui.Controls.Layout)__that).Children.Add(grid);
				// The title sits in the Star column. TailTruncation cuts a long title with an
				// ellipsis instead of pushing the close button out of view.
				label.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
				TemplateBindingExtension.Path = "Text";
				// gzk turns the template binding on the parent's "Text" into the BindingBase
				// applied to the label, so the title follows the tab item's Text.
				global::Microsoft.Maui.Controls.BindingBase bindingBase = global::STIGreviewerMAUI.Views.ChecklistsPage.gzk(TemplateBindingExtension);
				label.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, bindingBase);
				label.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 18.0);
				label.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
				label.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
				label.SetValue(global::Microsoft.Maui.Controls.Label.LineBreakModeProperty, global::Microsoft.Maui.LineBreakMode.TailTruncation);
				// binding2 is a third, separate IsSelected binding on the templated parent. It
				// drives the label's DataTrigger rather than visibility.
				BindingExtension2.Source = RelativeBindingSource2;
				BindingExtension2.Path = "IsSelected";
				global::Microsoft.Maui.Controls.Binding binding2 = new global::Microsoft.Maui.Controls.Binding(BindingExtension2.Path, BindingExtension2.Mode, BindingExtension2.Converter, BindingExtension2.ConverterParameter, BindingExtension2.StringFormat, BindingExtension2.Source)
				{
					UpdateSourceEventName = BindingExtension2.UpdateSourceEventName
				};
				binding2.FallbackValue = BindingExtension2.FallbackValue;
				binding2.TargetNullValue = BindingExtension2.TargetNullValue;
				// This Setter is configured, but the trigger receives its own new Setter with the
				// same property and value below.
				setter.Property = global::Microsoft.Maui.Controls.Label.TextColorProperty;
				setter.Value = dynRes6;
				dataTrigger.Binding = binding2;
				// While the bound IsSelected matches "True", the trigger applies
				// RadTabSelectedTextColor to the label. When it stops matching, the label returns
				// to its own TextColor.
				dataTrigger.Value = "True";
				// The setter's value is a DynamicResource, so the selected text color also follows
				// resource changes while the trigger is active.
				dataTrigger.Setters.Add(new global::Microsoft.Maui.Controls.Setter
				{
					Property = global::Microsoft.Maui.Controls.Label.TextColorProperty,
					Value = dynRes6
				});
				((global::System.Collections.Generic.IList<global::Microsoft.Maui.Controls.TriggerBase>)label.GetValue(global::Microsoft.Maui.Controls.VisualElement.TriggersProperty)).Add(dataTrigger);
				((global::Microsoft.Maui.Controls.Layout)__that).Children.Add(label);
				// The close button sits in the last Auto column. Zero padding lets the "✕" glyph
				// fit a 32×32 box, the 8 margin on every side widens its hit spacing, and the
				// transparent background and border leave only the glyph visible.
				radButton.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
				radButton.SetValue(global::Microsoft.Maui.Controls.Button.TextProperty, "✕");
				radButton.SetValue(global::Microsoft.Maui.Controls.Button.PaddingProperty, new global::Microsoft.Maui.Thickness(0.0));
				radButton.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(8.0));
				radButton.SetValue(global::Microsoft.Maui.Controls.Button.FontSizeProperty, 18.0);
				radButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 32.0);
				radButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 32.0);
				radButton.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
				radButton.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
				radButton.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
				radButton.SetValue(global::Microsoft.Maui.Controls.Button.BorderColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
				// The converter is fetched once, at build time, by a StaticResource lookup on this
				// key. ProvideValue needs the service provider built below to find the resource,
				// and a missing key makes that call fail rather than yield null.
				StaticResourceExtension.Key = "TabHeaderTextCanCloseConverter";
				global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider serviceProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider(icf);
				// The object array lists the target first and then its containers outward to the
				// page root, and the scope array lists this header's scope first. ProvideValue
				// walks these when resolving the resource and references, so their order matters.
				global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider valueTargetProvider = new global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider(new object[] { TemplateBindingExtension1, radButton, __that, __that1, controlTemplate, radTabView, grid20, __root }, typeof(global::Microsoft.Maui.Controls.Xaml.TemplateBindingExtension).GetProperty("Converter", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance), new global::Microsoft.Maui.Controls.Internals.INameScope[] { nameScope, iNameScope, iNameScope1, iNameScope2, iNameScope3, iNameScope4, iNameScope5, iNameScope6, iNameScope7, iNameScope8, iNameScope9, iNameScope10, iNameScope11, iNameScope12, iNameScope13, iNameScope14, iNameScope15, iNameScope16, iNameScope17, iNameScope18, iNameScope19, iNameScope20, iNameScope21, iNameScope22, iNameScope23, iNameScope24 }, icf);
				serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IReferenceProvider), valueTargetProvider);
				serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget), valueTargetProvider);
				serviceProvider.Add(typeof(global::Microsoft.Maui.Controls.Xaml.IXmlLineInfoProvider), new global::Microsoft.Maui.Controls.Xaml.Internals.XmlLineInfoProvider(new global::Microsoft.Maui.Controls.Xaml.XmlLineInfo(168, 48)));
				// The resource is cast to IValueConverter, so a resource under this key that is
				// not a converter throws here.
				TemplateBindingExtension1.Converter = (global::Microsoft.Maui.Controls.IValueConverter)((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension)StaticResourceExtension).ProvideValue(serviceProvider);
				TemplateBindingExtension1.Path = "Text";
				// The button's IsVisible comes from the parent's Text passed through that
				// converter. The converter's answer for each title therefore decides whether a
				// given tab can be closed.
				global::Microsoft.Maui.Controls.BindingBase bindingBase1 = global::STIGreviewerMAUI.Views.ChecklistsPage.gzl(TemplateBindingExtension1);
				radButton.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, bindingBase1);
				ReferenceExtension.Name = "checklistsPage";
				// Command binds to CloseTabCommand on the page root itself rather than on the
				// templated parent. Every tab's close button therefore invokes the same page-level
				// command.
				global::STIGreviewerMAUI.Views.ChecklistsPage checklistsPage = __root;
				BindingExtension3.Source = checklistsPage;
				BindingExtension3.Path = "CloseTabCommand";
				global::Microsoft.Maui.Controls.Binding binding3 = new global::Microsoft.Maui.Controls.Binding(BindingExtension3.Path, BindingExtension3.Mode, BindingExtension3.Converter, BindingExtension3.ConverterParameter, BindingExtension3.StringFormat, BindingExtension3.Source)
				{
					UpdateSourceEventName = BindingExtension3.UpdateSourceEventName
				};
				binding3.FallbackValue = BindingExtension3.FallbackValue;
				binding3.TargetNullValue = BindingExtension3.TargetNullValue;
				radButton.SetBinding(global::Microsoft.Maui.Controls.Button.CommandProperty, binding3);
				// CommandParameter is the parent's Text, so the command learns which tab to close
				// from its title. Two tabs with equal Text pass equal parameters.
				TemplateBindingExtension2.Path = "Text";
				global::Microsoft.Maui.Controls.BindingBase bindingBase2 = global::STIGreviewerMAUI.Views.ChecklistsPage.gzm(TemplateBindingExtension2);
				radButton.SetBinding(global::Microsoft.Maui.Controls.Button.CommandParameterProperty, bindingBase2);
				((global::Microsoft.Maui.Controls.Layout)__that).Children.Add(radButton);
				((global::Microsoft.Maui.Controls.Layout)__that1).Children.Add(__that);
				// Only the root is returned. The caller reaches the borders, label and button
				// through it.
				return __that1;
			}
			/// <summary>
			/// Wraps a new ChecklistDetailsCardsView in a ScrollView. Because the height is fixed
			/// at 400 and the width is capped at the grid's width, details taller than 400 scroll
			/// inside the row instead of growing it.
			/// </summary>
			internal object BuildRowDetailsTemplate()
			{
				global::Microsoft.Maui.Controls.Xaml.ReferenceExtension ReferenceExtension = new global::Microsoft.Maui.Controls.Xaml.ReferenceExtension();
				global::Microsoft.Maui.Controls.Xaml.BindingExtension BindingExtension = new global::Microsoft.Maui.Controls.Xaml.BindingExtension();
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes = new global::Microsoft.Maui.Controls.Internals.DynamicResource("RadBaseSubtleColor");
				global::STIGreviewerMAUI.Views.ChecklistDetailsCardsView checklistDetailsCardsView = new global::STIGreviewerMAUI.Views.ChecklistDetailsCardsView();
				global::Microsoft.Maui.Controls.ScrollView scrollView = new global::Microsoft.Maui.Controls.ScrollView();
				// A new scope is attached to the ScrollView, and the cards view shares it, so each
				// expanded row has its own name lookups.
				global::Microsoft.Maui.Controls.Internals.INameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
				global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(scrollView, nameScope);
				checklistDetailsCardsView.transientNamescope = nameScope;
				scrollView.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 400.0);
				// Start alignment keeps the panel at the left edge when it is narrower than the
				// row.
				scrollView.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
				scrollView.SetValue(global::Microsoft.Maui.Controls.ScrollView.VerticalScrollBarVisibilityProperty, global::Microsoft.Maui.ScrollBarVisibility.Default);
				ReferenceExtension.Name = "dataGrid";
				// radDataGrid is the binding source, so the cap tracks the grid's current Width
				// and updates when the grid is resized.
				global::Telerik.Maui.Controls.RadDataGrid gridSource = radDataGrid;
				BindingExtension.Source = gridSource;
				BindingExtension.Path = "Width";
				// hbs produces the BindingBase from this extension, and the result is applied to
				// MaximumWidthRequest.
				global::Microsoft.Maui.Controls.BindingBase bindingBase = global::STIGreviewerMAUI.Views.ChecklistsPage.hbs(BindingExtension);
				scrollView.SetBinding(global::Microsoft.Maui.Controls.VisualElement.MaximumWidthRequestProperty, bindingBase);
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)scrollView).SetDynamicResource(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, dynRes.Key);
				// No binding or source is set on the cards view here, so its bindings resolve
				// against whatever BindingContext the ScrollView passes down to it.
				scrollView.Content = checklistDetailsCardsView;
				return scrollView;
			}
			/// <summary>
			/// Builds the grid's select-all header: one checkbox, centered in a
			/// HorizontalStackLayout, with 12 of left padding that offsets it from the column edge.
			/// </summary>
			internal object BuildSelectionHeaderTemplate()
			{
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes = new global::Microsoft.Maui.Controls.Internals.DynamicResource("GridCheckBoxStyle");
				global::Telerik.Maui.Controls.RadCheckBox radCheckBox = new global::Telerik.Maui.Controls.RadCheckBox();
				global::Microsoft.Maui.Controls.HorizontalStackLayout horizontalStackLayout = new global::Microsoft.Maui.Controls.HorizontalStackLayout();
				global::Microsoft.Maui.Controls.Internals.INameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
				global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(horizontalStackLayout, nameScope);
				radCheckBox.transientNamescope = nameScope;
				// The checkbox is registered as "headerCheckBox" in this template's own scope. A
				// lookup by that name therefore finds it only through this layout, not through the
				// page.
				nameScope.RegisterName("headerCheckBox", radCheckBox);
				global::Telerik.Maui.Controls.RadCheckBox item = radCheckBox;
				string text;
				// StyleId is filled in only when it is still null, so a value set earlier on the
				// checkbox is kept.
				if (((global::Microsoft.Maui.Controls.Element)item).StyleId == null)
				{
					((global::Microsoft.Maui.Controls.Element)item).StyleId = text = "headerCheckBox";
				}
				horizontalStackLayout.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
				horizontalStackLayout.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
				horizontalStackLayout.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(12.0, 0.0, 0.0, 0.0));
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)radCheckBox).SetDynamicResource(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, dynRes.Key);
				// No binding is set on the header checkbox, so OnHeaderCheckboxChanged on icf is
				// the only path by which its state reaches other code.
				radCheckBox.IsCheckedChanged += icf.OnHeaderCheckboxChanged;
				((global::Microsoft.Maui.Controls.Layout)horizontalStackLayout).Children.Add(radCheckBox);
				return horizontalStackLayout;
			}
			/// <summary>
			/// Builds the per-row checkbox. The NameScope is attached to the checkbox itself
			/// because the checkbox is the whole template.
			/// </summary>
			internal object BuildSelectionCellTemplate()
			{
				global::Microsoft.Maui.Controls.Xaml.BindingExtension BindingExtension = new global::Microsoft.Maui.Controls.Xaml.BindingExtension();
				global::Microsoft.Maui.Controls.Internals.DynamicResource dynRes = new global::Microsoft.Maui.Controls.Internals.DynamicResource("GridCheckBoxStyle");
				global::Telerik.Maui.Controls.RadCheckBox radCheckBox = new global::Telerik.Maui.Controls.RadCheckBox();
				global::Microsoft.Maui.Controls.Internals.INameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
				global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(radCheckBox, nameScope);
				// The binding has no Source, so it resolves "IsSelected" on the row's
				// BindingContext. TwoWay mode means a click writes the item's IsSelected, and a
				// change to the item's IsSelected updates the check mark.
				BindingExtension.Mode = global::Microsoft.Maui.Controls.BindingMode.TwoWay;
				BindingExtension.Path = "IsSelected";
				// hbt turns the extension into the BindingBase applied to IsChecked.
				global::Microsoft.Maui.Controls.BindingBase bindingBase = global::STIGreviewerMAUI.Views.ChecklistsPage.hbt(BindingExtension);
				radCheckBox.SetBinding(global::Telerik.Maui.Controls.RadCheckBox.IsCheckedProperty, bindingBase);
				((global::Microsoft.Maui.Controls.Internals.IDynamicResourceHandler)radCheckBox).SetDynamicResource(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, dynRes.Key);
				radCheckBox.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
				radCheckBox.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
				// Alongside the TwoWay binding, icf.OnRowCheckboxChanged is subscribed, so the
				// same IsChecked change reaches both the row item and that handler.
				radCheckBox.IsCheckedChanged += icf.OnRowCheckboxChanged;
				return radCheckBox;
			}
		}
	}
}
#pragma warning restore
