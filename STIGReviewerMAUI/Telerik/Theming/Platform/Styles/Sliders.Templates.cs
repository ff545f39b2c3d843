/*
 * Builds the visual trees for the range-slider, single-slider and tooltip control templates in
 * code, as part of a resource dictionary. Both slider builders start from the same five-row
 * transparent grid and fill it with back-track, ticks, labels and thumb presenters. The tracks and
 * thumbs get their styles by binding to properties of the control the template is applied to. The
 * ticks and labels styles and the tooltip shadow are read from this dictionary by key, so those
 * entries must be present before a builder runs.
 */
#pragma warning disable
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Telerik.Maui.Controls;
using Telerik.Maui.Controls.RangeSlider;

namespace Telerik.Theming.Platform.Styles;

public partial class Sliders : global::Microsoft.Maui.Controls.ResourceDictionary
{
    // The control templates the styles use; the Android variants share the same layout.
    private object LoadRadRangeSliderControlTemplate() => CreateRangeSliderTemplateContent();

    /// <summary>
    /// Each call builds a new tree, so the default and Android templates never share element
    /// instances.
    /// </summary>
    private object LoadRadRangeSliderAndroidControlTemplate() => CreateRangeSliderTemplateContent();

    private object LoadRadSliderControlTemplate() => CreateSliderTemplateContent();

    private object LoadRadSliderAndroidControlTemplate() => CreateSliderTemplateContent();

    /// <summary>
    /// The tooltip's frame: a rounded border with the tooltip shadow around the tooltip content.
    /// </summary>
    private object LoadSliderTooltipControlTemplate()
    {
        var border = new RadBorder
        {
            CornerRadius = new Thickness(4),
            Padding = new Thickness(6, 2),
            Shadow = (Shadow)this["SliderTooltipShadow"],
            Content = new ContentPresenter(),
        };
        // A dynamic resource keeps the background in step with later theme changes, whereas the
        // shadow is read once when the tooltip is built.
        border.SetDynamicResource(VisualElement.BackgroundColorProperty, "RadOnAppSurfaceColor");
        return border;
    }

    private Grid CreateRangeSliderTemplateContent()
    {
        var root = CreateTemplateGrid();

        // Children added later draw on top. The order here puts the back track lowest, the range
        // track under the ticks and labels, and the thumbs above everything.
        root.Children.Add(CreateBackTrackPresenter());

        var rangeTrack = new SliderRangeTrack();
        rangeTrack.SetBinding(VisualElement.StyleProperty, CreateTemplatedParentBinding("ActualRangeTrackStyle"));
        // This presenter has only its range track set, which lets the track sit below the ticks
        // and labels while the thumbs go in a second presenter added last.
        var rangeTrackPresenter = new SliderRangeThumbPresenter();
        // Row 2 is shared with the back track and thumbs so they overlap; the ticks and labels
        // presenters get no row here.
        Grid.SetRow(rangeTrackPresenter, 2);
        rangeTrackPresenter.SetValue(SliderRangeThumbPresenter.RangeTrackProperty, rangeTrack);
        root.Children.Add(rangeTrackPresenter);

        root.Children.Add(new SliderTicksPresenter { Style = (Style)this["SliderTicksPresenterStyle"] });
        root.Children.Add(new SliderLabelsPresenter { Style = (Style)this["SliderLabelsPresenterStyle"] });

        var startThumb = new SliderThumb();
        startThumb.SetBinding(VisualElement.StyleProperty, CreateTemplatedParentBinding("ActualStartThumbStyle"));
        var endThumb = new SliderThumb();
        endThumb.SetBinding(VisualElement.StyleProperty, CreateTemplatedParentBinding("ActualEndThumbStyle"));
        var thumbsPresenter = new SliderRangeThumbPresenter();
        Grid.SetRow(thumbsPresenter, 2);
        thumbsPresenter.SetValue(SliderRangeThumbPresenter.StartThumbProperty, startThumb);
        thumbsPresenter.SetValue(SliderRangeThumbPresenter.EndThumbProperty, endThumb);
        root.Children.Add(thumbsPresenter);

        return root;
    }

    private Grid CreateSliderTemplateContent()
    {
        var root = CreateTemplateGrid();

        root.Children.Add(CreateBackTrackPresenter());
        // Unlike the range slider, the range track shares the thumb's presenter, added after the
        // ticks and labels, so it draws over them.
        root.Children.Add(new SliderTicksPresenter { Style = (Style)this["SliderTicksPresenterStyle"] });
        root.Children.Add(new SliderLabelsPresenter { Style = (Style)this["SliderLabelsPresenterStyle"] });

        var rangeTrack = new SliderRangeTrack();
        rangeTrack.SetBinding(VisualElement.StyleProperty, CreateTemplatedParentBinding("ActualRangeTrackStyle"));
        var thumb = new SliderThumb();
        thumb.SetBinding(VisualElement.StyleProperty, CreateTemplatedParentBinding("ActualThumbStyle"));
        var thumbPresenter = new global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter();
        Grid.SetRow(thumbPresenter, 2);
        thumbPresenter.SetValue(global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter.RangeTrackProperty, rangeTrack);
        thumbPresenter.SetValue(global::Telerik.Maui.Controls.Sliders.SliderSingleThumbPresenter.ThumbProperty, thumb);
        root.Children.Add(thumbPresenter);

        return root;
    }

    /// <summary>
    /// All five rows are Auto, so each takes its content's height and an empty row collapses to
    /// zero.
    /// </summary>
    private static Grid CreateTemplateGrid()
    {
        return new Grid
        {
            BackgroundColor = Colors.Transparent,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
        };
    }

    private static SliderBackTrackPresenter CreateBackTrackPresenter()
    {
        var backTrack = new RadBorder();
        backTrack.SetBinding(VisualElement.StyleProperty, CreateTemplatedParentBinding("ActualBackTrackStyle"));
        var backTrackPresenter = new SliderBackTrackPresenter();
        Grid.SetRow(backTrackPresenter, 2);
        backTrackPresenter.Children.Add(backTrack);
        return backTrackPresenter;
    }

    /// <summary>
    /// A TemplatedParent source resolves the path on the slider using this template, so later
    /// changes to its Actual…Style properties flow into the parts.
    /// </summary>
    private static Binding CreateTemplatedParentBinding(string path)
    {
        return new Binding(path, source: RelativeBindingSource.TemplatedParent);
    }
}
