/*
 * Builds the visual tree for a single-thumb slider as a transparent five-row Grid in which the
 * back track, range track and thumb are stacked in row 2, with tick and label presenters added
 * alongside. Track and thumb styles bind to the templated parent's "Actual…" style properties, so
 * they follow that control, while tick and label styles are read once from `__root` by key when
 * the template is built.
 */
namespace Telerik.Theming.Platform.Styles
{
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using Microsoft.Maui.Graphics;

	public partial class Sliders
	{
		private sealed partial class SliderTemplates
		{
			/// <summary>
			/// Each call creates fresh element instances, so every templated control gets its own
			/// tree; the Grid is returned as object.
			/// </summary>
			internal object BuildSliderTemplate()
			{
				global::Telerik.Maui.Controls.RadBorder Border = new global::Telerik.Maui.Controls.RadBorder();
				Border.SetBinding(VisualElement.StyleProperty, new Binding("ActualBackTrackStyle", source: RelativeBindingSource.TemplatedParent));

				global::Telerik.Maui.Controls.RangeSlider.SliderBackTrackPresenter BackTrack = new global::Telerik.Maui.Controls.RangeSlider.SliderBackTrackPresenter()
				{
					Children =
					{
						Border
					}
				};
				BackTrack.SetValue(Grid.RowProperty, 2);

				global::Telerik.Maui.Controls.RangeSlider.SliderRangeTrack RangeTrack = new global::Telerik.Maui.Controls.RangeSlider.SliderRangeTrack();
				RangeTrack.SetBinding(VisualElement.StyleProperty, new Binding("ActualRangeTrackStyle", source: RelativeBindingSource.TemplatedParent));

				global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter SingleThumb = new global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter();
				SingleThumb.SetValue(Grid.RowProperty, 2);
				// The range track is never added to the Grid directly; it enters the tree only
				// through this presenter's RangeTrackProperty.
				SingleThumb.SetValue(global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter.RangeTrackProperty, RangeTrack);

				global::Telerik.Maui.Controls.RangeSlider.SliderTicksPresenter Ticks = new global::Telerik.Maui.Controls.RangeSlider.SliderTicksPresenter();
				// A plain SetValue copies the current entry, so a later change to that `__root`
				// key does not reach templates already built.
				Ticks.SetValue(VisualElement.StyleProperty, __root["SliderTicksPresenterStyle"]);

				global::Telerik.Maui.Controls.RangeSlider.SliderLabelsPresenter Labels = new global::Telerik.Maui.Controls.RangeSlider.SliderLabelsPresenter();
				Labels.SetValue(VisualElement.StyleProperty, __root["SliderLabelsPresenterStyle"]);

				global::Telerik.Maui.Controls.RangeSlider.SliderThumb SliderThumb = new global::Telerik.Maui.Controls.RangeSlider.SliderThumb();
				SliderThumb.SetBinding(VisualElement.StyleProperty, new Binding("ActualThumbStyle", source: RelativeBindingSource.TemplatedParent));

				global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter Thumb = new global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter();
				Thumb.SetValue(Grid.RowProperty, 2);
				// This is the same presenter type as SingleThumb, but it is given the thumb
				// instead of the range track.
				Thumb.SetValue(global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter.ThumbProperty, SliderThumb);

				Grid sliderRoot = new Grid()
				{
					BackgroundColor = Colors.Transparent,
					RowDefinitions =
					{
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto),
						new RowDefinition(GridLength.Auto)
					},
					Children =
					{
						BackTrack,
						SingleThumb,
						Ticks,
						Labels,
						Thumb
					}
				};
				return sliderRoot;
			}
		}
	}
}
