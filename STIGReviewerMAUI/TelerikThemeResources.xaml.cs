/*
 * Builds the app-wide theme for the Telerik controls out of separate resource dictionaries: one
 * colour swatch, one variables dictionary and one style dictionary per control family, chosen by
 * the Theme value. The constructor and the Theme setter both go through MergeThemeResources, which
 * fills this dictionary's MergedDictionaries. The setter clears that list first so that only one
 * theme is present at a time. Every dictionary comes from a static Lazy field, so all instances
 * and PrefetchAsync share the same created objects, and a style's constructor arguments pull in
 * the styles it depends on. PrefetchAsync forces each Lazy on the application's dispatcher, one
 * per queued callback, and reports progress after each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Platform;

using Telerik.Maui.Controls.Compatibility;
using Telerik.Theming.Telerik;

using Swatch = Telerik.Theming.Telerik.Swatches;
using Style = Telerik.Theming.Telerik.Styles;
using TelerikVariables = Telerik.Theming.Telerik.Variables;
using PlatformSwatch = Telerik.Theming.Platform.Swatches;
using PlatformStyle = Telerik.Theming.Platform.Styles;
using PlatformVariables = Telerik.Theming.Platform.Variables;

namespace STIGreviewerMAUI
{
    public partial class TelerikThemeResources : ResourceDictionary
    {
        /// <summary>
        /// The merge runs after InitializeComponent, so it uses whatever Theme holds once the XAML
        /// part has loaded; if nothing assigned it, theme still holds the enum's zero value.
        /// </summary>
        public TelerikThemeResources()
        {
            this.InitializeComponent();
            this.MergeThemeResources();
        }

        /// <summary>
        /// Looks only at the application's top-level merged dictionaries and returns the first
        /// TelerikThemeResources found there; an instance nested deeper is not found. It returns
        /// null when there is no Application.Current or no such dictionary is merged.
        /// </summary>
        public static TelerikThemeResources Current
        {
            get
            {
                var application = Application.Current;
                if (application == null)
                {
                    return null;
                }

                return application.Resources.MergedDictionaries.OfType<TelerikThemeResources>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Precondition: an instance must already be merged into Application.Current.Resources,
        /// because Current is dereferenced without a null check; otherwise reading or writing this
        /// throws NullReferenceException.
        /// </summary>
        public static TelerikTheme AppTheme
        {
            get => Current.Theme;
            set => Current.Theme = value;
        }

        /// <summary>
        /// Backing value for Theme. It starts at default(TelerikTheme), the enum's zero value, and
        /// only the setter below changes it.
        /// </summary>
        private TelerikTheme theme;
        public TelerikTheme Theme
        {
            get => this.theme;
            set
            {
                // Assigning the same value does nothing, so the existing merged dictionaries are
                // kept instead of being cleared and rebuilt.
                if (this.theme != value)
                {
                    this.theme = value;
                    // Removes every merged dictionary, including any the XAML part added, so the
                    // old swatch and styles don't stay next to the new ones. The field is assigned
                    // before this, so if MergeThemeResources throws for an unsupported value,
                    // Theme keeps the new value and the list stays empty.
                    this.MergedDictionaries.Clear();
                    this.MergeThemeResources();
                }
            }
        }

        /// <summary>
        /// Forces creation of every theme dictionary ahead of use and reports progress as
        /// (completed, total). With the 82 entries below a caller sees (0, 82), then (1, 82) after
        /// the first, up to (82, 82). Entries that were already created as another style's
        /// dependency only read the cached Lazy value, so those steps finish without building
        /// anything.
        /// </summary>
        public static async Task PrefetchAsync(Action<int, int> progress)
        {
            var tasks = new List<Lazy<ResourceDictionary>>
            {
                Platform_Swatch_Light,
                Platform_Swatch_Dark,
                Telerik_Swatch_Main,
                Telerik_Swatch_MainDark,
                Telerik_Swatch_OceanBlue,
                Telerik_Swatch_OceanBlueDark,
                Telerik_Swatch_Purple,
                Telerik_Swatch_PurpleDark,
                Telerik_Swatch_Turquoise,
                Telerik_Swatch_TurquoiseDark,
                Platform_Variables,
                Telerik_Variables,
                Platform_AIPrompt_Styles,
                Platform_Accordion_Styles,
                Platform_AutoComplete_Styles,
                Platform_BadgeView_Styles,
                Platform_BusyIndicator_Styles,
                Platform_Buttons_Styles,
                Platform_Calendar_Styles,
                Platform_Chat_Styles,
                Platform_CheckBox_Styles,
                Platform_CollectionView_Styles,
                Platform_ComboBox_Styles,
                Platform_DataGrid_Styles,
                Platform_DataForm_Styles,
                Platform_DataPager_Styles,
                Platform_Entry_Styles,
                Platform_Expander_Styles,
                Platform_GridSplitter_Styles,
                Platform_ImageEditor_Styles,
                Platform_LinearProgressBar_Styles,
                Platform_MaskedEntry_Styles,
                Platform_NavigationView_Styles,
                Platform_NumericInput_Styles,
                Platform_PdfViewer_Styles,
                Platform_Pickers_Styles,
                Platform_Rating_Styles,
                Platform_RichTextEditor_Styles,
                Platform_Scheduler_Styles,
                Platform_SegmentedControl_Styles,
                Platform_SignaturePad_Styles,
                Platform_Sliders_Styles,
                Platform_SlideView_Styles,
                Platform_TabView_Styles,
                Platform_Toolbar_Styles,
                Platform_TreeDataGrid_Styles,
                Platform_TreeView_Styles,
                Telerik_AIPrompt_Styles,
                Telerik_Accordion_Styles,
                Telerik_AutoComplete_Styles,
                Telerik_BadgeView_Styles,
                Telerik_BusyIndicator_Styles,
                Telerik_Buttons_Styles,
                Telerik_Calendar_Styles,
                Telerik_Chat_Styles,
                Telerik_Chart_Styles,
                Telerik_CheckBox_Styles,
                Telerik_CollectionView_Styles,
                Telerik_ComboBox_Styles,
                Telerik_DataGrid_Styles,
                Telerik_DataForm_Styles,
                Telerik_DataPager_Styles,
                Telerik_Entry_Styles,
                Telerik_Expander_Styles,
                Telerik_GridSplitter_Styles,
                Telerik_ImageEditor_Styles,
                Telerik_LinearProgressBar_Styles,
                Telerik_NavigationView_Styles,
                Telerik_NumericInput_Styles,
                Telerik_PdfViewer_Styles,
                Telerik_Pickers_Styles,
                Telerik_Rating_Styles,
                Telerik_RichTextEditor_Styles,
                Telerik_Scheduler_Styles,
                Telerik_SegmentedControl_Styles,
                Telerik_SignaturePad_Styles,
                Telerik_Sliders_Styles,
                Telerik_SlideView_Styles,
                Telerik_TabView_Styles,
                Telerik_Toolbar_Styles,
                Telerik_TreeDataGrid_Styles,
                Telerik_TreeView_Styles,
            };

            // An empty list would report (1, 1) rather than (0, 0), so a caller computing
            // completed / total gets 1 instead of dividing by zero.
            if (tasks.Count == 0)
            {
                progress?.Invoke(1, 1);
            }
            else
            {
                // The initial (0, total) call lets a caller size its progress display before the
                // first dictionary is built.
                progress?.Invoke(0, tasks.Count);

                // Each item is awaited before the next one is queued, so dictionaries are built
                // one per dispatcher callback in list order, and other dispatcher work can run
                // between them. For example, the first Telerik style entry,
                // Telerik_AIPrompt_Styles, also creates Buttons, InputView and Editor. When the
                // loop later reaches Telerik_Buttons_Styles, its Value is already cached.
                for (int i = 0; i < tasks.Count; i++)
                {
                    await PrefetchResourceDictionaryAsync(tasks[i]);
                    progress?.Invoke(i + 1, tasks.Count);
                }
            }
        }

        /// <summary>
        /// Turns one dispatcher callback into an awaitable task. It needs Application.Current and
        /// its Dispatcher to exist.
        /// </summary>
        private static async Task PrefetchResourceDictionaryAsync(Lazy<ResourceDictionary> lazyResoruceDictionary)
        {
            // The callback completes this source after its work, which is what lets the caller's
            // await continue once the dictionary has been built on the dispatcher.
            var tcs = new TaskCompletionSource();
            // A zero delay still posts the work to the dispatcher queue instead of running it on
            // the caller's stack, so the Lazy factory and its dependencies run inside the
            // callback.
            Application.Current.Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(0), () =>
            {
                // Reading Value here runs the Lazy factory the first time. The dictionary is then
                // briefly merged into the application's resources. Both calls read the same cached
                // instance, so the Remove targets exactly what was added and the application's
                // merged list ends up as it was.
                Application.Current.Resources.MergedDictionaries.Add(lazyResoruceDictionary.Value);
                Application.Current.Resources.MergedDictionaries.Remove(lazyResoruceDictionary.Value);

                // If the Add or Remove above throws, this line is never reached and the awaited
                // task does not complete.
                tcs.SetResult();
            });

            await tcs.Task;
        }

        /// <summary>
        /// Adds the swatch and the variables dictionary for the selected theme, then falls through
        /// with goto case to the shared Default branch, which adds the control styles. The order is
        /// always swatch, variables, then styles. For TelerikOceanBlue the list becomes
        /// Telerik_Swatch_OceanBlue, Telerik_Variables and then the Telerik style set.
        /// </summary>
        private void MergeThemeResources()
        {
            switch (this.Theme)
            {
                case TelerikTheme.PlatformLight:
                    // The two Platform themes share Platform_Variables and differ only in the
                    // swatch; the same static instance is added whichever of them is chosen.
                    this.MergedDictionaries.Add(Platform_Swatch_Light.Value);
                    this.MergedDictionaries.Add(Platform_Variables.Value);
                    goto case TelerikTheme.Default;

                case TelerikTheme.PlatformDark:
                    this.MergedDictionaries.Add(Platform_Swatch_Dark.Value);
                    this.MergedDictionaries.Add(Platform_Variables.Value);
                    goto case TelerikTheme.Default;

                // The eight Telerik themes below differ only in their swatch; all of them add the
                // single shared Telerik_Variables instance.
                case TelerikTheme.TelerikMain:
                    this.MergedDictionaries.Add(Telerik_Swatch_Main.Value);
                    this.MergedDictionaries.Add(Telerik_Variables.Value);
                    goto case TelerikTheme.Default;

                case TelerikTheme.TelerikMainDark:
                    this.MergedDictionaries.Add(Telerik_Swatch_MainDark.Value);
                    this.MergedDictionaries.Add(Telerik_Variables.Value);
                    goto case TelerikTheme.Default;

                case TelerikTheme.TelerikOceanBlue:
                    this.MergedDictionaries.Add(Telerik_Swatch_OceanBlue.Value);
                    this.MergedDictionaries.Add(Telerik_Variables.Value);
                    goto case TelerikTheme.Default;

                case TelerikTheme.TelerikOceanBlueDark:
                    this.MergedDictionaries.Add(Telerik_Swatch_OceanBlueDark.Value);
                    this.MergedDictionaries.Add(Telerik_Variables.Value);
                    goto case TelerikTheme.Default;

                case TelerikTheme.TelerikPurple:
                    this.MergedDictionaries.Add(Telerik_Swatch_Purple.Value);
                    this.MergedDictionaries.Add(Telerik_Variables.Value);
                    goto case TelerikTheme.Default;

                case TelerikTheme.TelerikPurpleDark:
                    this.MergedDictionaries.Add(Telerik_Swatch_PurpleDark.Value);
                    this.MergedDictionaries.Add(Telerik_Variables.Value);
                    goto case TelerikTheme.Default;

                case TelerikTheme.TelerikTurquoise:
                    this.MergedDictionaries.Add(Telerik_Swatch_Turquoise.Value);
                    this.MergedDictionaries.Add(Telerik_Variables.Value);
                    goto case TelerikTheme.Default;

                case TelerikTheme.TelerikTurquoiseDark:
                    this.MergedDictionaries.Add(Telerik_Swatch_TurquoiseDark.Value);
                    this.MergedDictionaries.Add(Telerik_Variables.Value);
                    goto case TelerikTheme.Default;

                // This branch is reached directly when Theme is Default, or by goto from the
                // themes above. For Default itself, the name "Default" matches neither prefix
                // below, so nothing at all is merged and the dictionary stays empty.
                case TelerikTheme.Default:
                    // The style family is chosen from the enum member's name. PlatformDark gives
                    // "PlatformDark", which starts with "Platform" and selects the Platform
                    // styles. TelerikPurpleDark gives "TelerikPurpleDark", which selects the
                    // Telerik styles.
                    if (this.Theme.ToString().StartsWith("Platform"))
                    {
                        // Reading each Value creates the dictionary on first use, along with the
                        // dictionaries it is constructed from, so the first theme switch can build
                        // many objects at once unless PrefetchAsync ran earlier.
                        this.MergedDictionaries.Add(Platform_AIPrompt_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Accordion_Styles.Value);
                        this.MergedDictionaries.Add(Platform_AutoComplete_Styles.Value);
                        this.MergedDictionaries.Add(Platform_BadgeView_Styles.Value);
                        this.MergedDictionaries.Add(Platform_BusyIndicator_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Buttons_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Calendar_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Chat_Styles.Value);
                        this.MergedDictionaries.Add(Platform_CheckBox_Styles.Value);
                        this.MergedDictionaries.Add(Platform_CollectionView_Styles.Value);
                        this.MergedDictionaries.Add(Platform_ComboBox_Styles.Value);
                        this.MergedDictionaries.Add(Platform_DataGrid_Styles.Value);
                        this.MergedDictionaries.Add(Platform_DataForm_Styles.Value);
                        this.MergedDictionaries.Add(Platform_DataPager_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Entry_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Expander_Styles.Value);
                        this.MergedDictionaries.Add(Platform_GridSplitter_Styles.Value);
                        this.MergedDictionaries.Add(Platform_ImageEditor_Styles.Value);
                        this.MergedDictionaries.Add(Platform_LinearProgressBar_Styles.Value);
                        this.MergedDictionaries.Add(Platform_MaskedEntry_Styles.Value);
                        this.MergedDictionaries.Add(Platform_NavigationView_Styles.Value);
                        this.MergedDictionaries.Add(Platform_NumericInput_Styles.Value);
                        this.MergedDictionaries.Add(Platform_PdfViewer_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Pickers_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Rating_Styles.Value);
                        this.MergedDictionaries.Add(Platform_RichTextEditor_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Scheduler_Styles.Value);
                        this.MergedDictionaries.Add(Platform_SegmentedControl_Styles.Value);
                        this.MergedDictionaries.Add(Platform_SignaturePad_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Sliders_Styles.Value);
                        this.MergedDictionaries.Add(Platform_SlideView_Styles.Value);
                        this.MergedDictionaries.Add(Platform_TabView_Styles.Value);
                        this.MergedDictionaries.Add(Platform_Toolbar_Styles.Value);
                        this.MergedDictionaries.Add(Platform_TreeDataGrid_Styles.Value);
                        this.MergedDictionaries.Add(Platform_TreeView_Styles.Value);
                    }
                    else if (this.Theme.ToString().StartsWith("Telerik"))
                    {
                        this.MergedDictionaries.Add(Telerik_AIPrompt_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Accordion_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_AutoComplete_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_BadgeView_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_BusyIndicator_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Buttons_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Calendar_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Chat_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Chart_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_CheckBox_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_CollectionView_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_ComboBox_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_DataGrid_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_DataForm_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_DataPager_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Entry_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Expander_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_GridSplitter_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_ImageEditor_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_LinearProgressBar_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_NavigationView_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_NumericInput_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_PdfViewer_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Pickers_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Rating_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_RichTextEditor_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Scheduler_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_SegmentedControl_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_SignaturePad_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Sliders_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_SlideView_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_TabView_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_Toolbar_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_TreeDataGrid_Styles.Value);
                        this.MergedDictionaries.Add(Telerik_TreeView_Styles.Value);
                    }
                    break;

                // Any value without a case above, including an integer cast to TelerikTheme that
                // matches no member, throws here with the value in the message. Thrown from the
                // constructor, it fails construction. Thrown from the Theme setter, it leaves
                // MergedDictionaries cleared.
                default:
                    throw new Exception($"Theme not available, key: {this.Theme}");
            }
        }

        #region Prefetch Task

        /// <summary>
        /// The fields are static, so every TelerikThemeResources instance and PrefetchAsync share
        /// one instance of each dictionary, created at most once by the default thread-safe Lazy. A
        /// factory that reads another field's Value makes the first dictionary depend on the
        /// second, and these dependencies must not form a cycle. With this Lazy mode, a factory
        /// that reaches its own Value recursively throws InvalidOperationException.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_Swatch_Light = new Lazy<ResourceDictionary>(() => new PlatformSwatch.Light());
        private static readonly Lazy<ResourceDictionary> Platform_Swatch_Dark = new Lazy<ResourceDictionary>(() => new PlatformSwatch.Dark());

        private static readonly Lazy<ResourceDictionary> Platform_Variables = new Lazy<ResourceDictionary>(() => new PlatformVariables());

        /// <summary>
        /// InputView is in neither the prefetch list nor the merge lists; it is only created as a
        /// constructor argument of Editor and Entry, and both receive this same instance.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_InputView_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.InputView());

        /// <summary>
        /// Reading Platform_InputView_Styles.Value inside the factory means the input-view styles
        /// are built before the editor styles that take them.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_Editor_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Editor(
            Platform_InputView_Styles.Value));

        /// <summary>
        /// Chain example: the first read of this Value builds InputView, then Editor, then
        /// AIPrompt, in that order.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_AIPrompt_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.AIPrompt(
            Platform_Editor_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Platform_Accordion_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Accordion());

        private static readonly Lazy<ResourceDictionary> Platform_AutoComplete_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.AutoComplete());

        private static readonly Lazy<ResourceDictionary> Platform_BadgeView_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.BadgeView());

        private static readonly Lazy<ResourceDictionary> Platform_BusyIndicator_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.BusyIndicator());

        private static readonly Lazy<ResourceDictionary> Platform_Buttons_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Buttons());

        private static readonly Lazy<ResourceDictionary> Platform_Calendar_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Calendar());

        /// <summary>
        /// Entry shares the InputView instance with Editor. Entry in turn feeds PromptInput,
        /// MaskedEntry, PdfViewer and Toolbar, so any of those builds Entry first.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_Entry_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Entry(
            Platform_InputView_Styles.Value));

        /// <summary>
        /// PromptInput is only reached through Chat; it is created when Chat is first read and is
        /// not merged on its own.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_PromptInput_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.PromptInput(
            Platform_Entry_Styles.Value));

        /// <summary>
        /// Platform_CollectionView_Styles is declared further down, which is fine because the field
        /// is only read when this lambda runs, after all static initializers have finished. Reading
        /// it directly in an initializer, outside a lambda, would see null.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_Chat_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Chat(
            Platform_CollectionView_Styles.Value,
            Platform_PromptInput_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Platform_CheckBox_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.CheckBox());

        private static readonly Lazy<ResourceDictionary> Platform_CollectionView_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.CollectionView());

        private static readonly Lazy<ResourceDictionary> Platform_ComboBox_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.ComboBox());

        /// <summary>
        /// The first read builds Buttons, CollectionView and SegmentedControl if they don't exist
        /// yet; TreeDataGrid reaches all of them through this dictionary.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_DataGrid_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.DataGrid(
            Platform_Buttons_Styles.Value,
            Platform_CollectionView_Styles.Value,
            Platform_SegmentedControl_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Platform_DataForm_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.DataForm());

        private static readonly Lazy<ResourceDictionary> Platform_DataPager_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.DataPager());

        private static readonly Lazy<ResourceDictionary> Platform_Expander_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Expander());

        private static readonly Lazy<ResourceDictionary> Platform_GridSplitter_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.GridSplitter());

        /// <summary>
        /// Toolbar is built before ImageEditor, and since the Platform Toolbar takes Entry, this
        /// also builds Entry and InputView.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_ImageEditor_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.ImageEditor(
            Platform_Buttons_Styles.Value,
            Platform_Toolbar_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Platform_LinearProgressBar_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.LinearProgressBar());

        private static readonly Lazy<ResourceDictionary> Platform_MaskedEntry_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.MaskedEntry(
            Platform_Entry_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Platform_NavigationView_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.NavigationView());

        private static readonly Lazy<ResourceDictionary> Platform_NumericInput_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.NumericInput());

        /// <summary>
        /// PdfViewer gets Entry both directly and through Toolbar; both are the same cached Entry
        /// instance.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_PdfViewer_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.PdfViewer(
            Platform_Entry_Styles.Value,
            Platform_Toolbar_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Platform_Pickers_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Pickers());

        private static readonly Lazy<ResourceDictionary> Platform_Rating_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Rating());

        private static readonly Lazy<ResourceDictionary> Platform_RichTextEditor_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.RichTextEditor(
            Platform_Buttons_Styles.Value,
            Platform_Toolbar_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Platform_Scheduler_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Scheduler());

        private static readonly Lazy<ResourceDictionary> Platform_SegmentedControl_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.SegmentedControl());

        private static readonly Lazy<ResourceDictionary> Platform_SignaturePad_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.SignaturePad());

        private static readonly Lazy<ResourceDictionary> Platform_Sliders_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Sliders());

        private static readonly Lazy<ResourceDictionary> Platform_SlideView_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.SlideView());

        private static readonly Lazy<ResourceDictionary> Platform_TabView_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.TabView());

        /// <summary>
        /// Unlike the Telerik Toolbar, the Platform Toolbar is constructed from the Entry styles,
        /// so ImageEditor, PdfViewer and RichTextEditor all depend on Entry indirectly through it.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_Toolbar_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.Toolbar(
            Platform_Entry_Styles.Value));

        /// <summary>
        /// Building TreeDataGrid first builds DataGrid and, through it, Buttons, CollectionView and
        /// SegmentedControl.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Platform_TreeDataGrid_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.TreeDataGrid(
            Platform_DataGrid_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Platform_TreeView_Styles = new Lazy<ResourceDictionary>(() => new PlatformStyle.TreeView());

        /// <summary>
        /// There is one swatch per Telerik theme member, and each is merged only for its own theme
        /// value.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_Swatch_Main = new Lazy<ResourceDictionary>(() => new Swatch.Main());
        private static readonly Lazy<ResourceDictionary> Telerik_Swatch_MainDark = new Lazy<ResourceDictionary>(() => new Swatch.MainDark());
        private static readonly Lazy<ResourceDictionary> Telerik_Swatch_OceanBlue = new Lazy<ResourceDictionary>(() => new Swatch.OceanBlue());
        private static readonly Lazy<ResourceDictionary> Telerik_Swatch_OceanBlueDark = new Lazy<ResourceDictionary>(() => new Swatch.OceanBlueDark());
        private static readonly Lazy<ResourceDictionary> Telerik_Swatch_Purple = new Lazy<ResourceDictionary>(() => new Swatch.Purple());
        private static readonly Lazy<ResourceDictionary> Telerik_Swatch_PurpleDark = new Lazy<ResourceDictionary>(() => new Swatch.PurpleDark());
        private static readonly Lazy<ResourceDictionary> Telerik_Swatch_Turquoise = new Lazy<ResourceDictionary>(() => new Swatch.Turquoise());
        private static readonly Lazy<ResourceDictionary> Telerik_Swatch_TurquoiseDark = new Lazy<ResourceDictionary>(() => new Swatch.TurquoiseDark());

        /// <summary>
        /// A single variables instance is shared by all eight Telerik themes.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_Variables = new Lazy<ResourceDictionary>(() => new TelerikVariables());

        /// <summary>
        /// As on the Platform side, InputView is created only as a dependency and is shared by
        /// Editor and Entry.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_InputView_Styles = new Lazy<ResourceDictionary>(() => new Style.InputView());

        private static readonly Lazy<ResourceDictionary> Telerik_Editor_Styles = new Lazy<ResourceDictionary>(() => new Style.Editor(
            Telerik_InputView_Styles.Value));

        /// <summary>
        /// The first read builds Buttons, InputView and Editor before AIPrompt. Because of this,
        /// the first Telerik style entry in the prefetch list does most of the shared setup.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_AIPrompt_Styles = new Lazy<ResourceDictionary>(() => new Style.AIPrompt(
            Telerik_Buttons_Styles.Value,
            Telerik_Editor_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Telerik_Accordion_Styles = new Lazy<ResourceDictionary>(() => new Style.Accordion());

        private static readonly Lazy<ResourceDictionary> Telerik_AutoComplete_Styles = new Lazy<ResourceDictionary>(() => new Style.AutoComplete());

        private static readonly Lazy<ResourceDictionary> Telerik_BadgeView_Styles = new Lazy<ResourceDictionary>(() => new Style.BadgeView());

        private static readonly Lazy<ResourceDictionary> Telerik_BusyIndicator_Styles = new Lazy<ResourceDictionary>(() => new Style.BusyIndicator());

        private static readonly Lazy<ResourceDictionary> Telerik_Buttons_Styles = new Lazy<ResourceDictionary>(() => new Style.Buttons());

        private static readonly Lazy<ResourceDictionary> Telerik_Calendar_Styles = new Lazy<ResourceDictionary>(() => new Style.Calendar());

        /// <summary>
        /// This is the same InputView instance that Editor receives.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_Entry_Styles = new Lazy<ResourceDictionary>(() => new Style.Entry(
            Telerik_InputView_Styles.Value));

        /// <summary>
        /// The Telerik PromptInput takes Buttons as well as Entry, whereas the Platform version
        /// takes only Entry.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_PromptInput_Styles = new Lazy<ResourceDictionary>(() => new Style.PromptInput(
            Telerik_Buttons_Styles.Value,
            Telerik_Entry_Styles.Value));

        /// <summary>
        /// Chat is built last, after Buttons, PromptInput (with Entry and InputView) and
        /// CollectionView, in that order of arguments.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_Chat_Styles = new Lazy<ResourceDictionary>(() => new Style.Chat(
            Telerik_Buttons_Styles.Value,
            Telerik_PromptInput_Styles.Value,
            Telerik_CollectionView_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Telerik_Chart_Styles = new Lazy<ResourceDictionary>(() => new Style.Chart());

        private static readonly Lazy<ResourceDictionary> Telerik_CheckBox_Styles = new Lazy<ResourceDictionary>(() => new Style.CheckBox());

        private static readonly Lazy<ResourceDictionary> Telerik_CollectionView_Styles = new Lazy<ResourceDictionary>(() => new Style.CollectionView());

        /// <summary>
        /// The Telerik ComboBox is constructed from the Buttons styles, unlike the Platform
        /// ComboBox, which takes none.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_ComboBox_Styles = new Lazy<ResourceDictionary>(() => new Style.ComboBox(
            Telerik_Buttons_Styles.Value));

        /// <summary>
        /// Same dependency set as the Platform DataGrid: Buttons, CollectionView and
        /// SegmentedControl, all created before the DataGrid dictionary.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_DataGrid_Styles = new Lazy<ResourceDictionary>(() => new Style.DataGrid(
            Telerik_Buttons_Styles.Value,
            Telerik_CollectionView_Styles.Value,
            Telerik_SegmentedControl_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Telerik_DataForm_Styles = new Lazy<ResourceDictionary>(() => new Style.DataForm());

        private static readonly Lazy<ResourceDictionary> Telerik_DataPager_Styles = new Lazy<ResourceDictionary>(() => new Style.DataPager());

        private static readonly Lazy<ResourceDictionary> Telerik_Expander_Styles = new Lazy<ResourceDictionary>(() => new Style.Expander());

        private static readonly Lazy<ResourceDictionary> Telerik_GridSplitter_Styles = new Lazy<ResourceDictionary>(() => new Style.GridSplitter());

        /// <summary>
        /// Toolbar here takes no arguments, so ImageEditor depends only on Buttons and Toolbar.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_ImageEditor_Styles = new Lazy<ResourceDictionary>(() => new Style.ImageEditor(
            Telerik_Buttons_Styles.Value,
            Telerik_Toolbar_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Telerik_LinearProgressBar_Styles = new Lazy<ResourceDictionary>(() => new Style.LinearProgressBar());

        private static readonly Lazy<ResourceDictionary> Telerik_NavigationView_Styles = new Lazy<ResourceDictionary>(() => new Style.NavigationView());

        /// <summary>
        /// NumericInput, Pickers and Scheduler on the Telerik side each take the shared Buttons
        /// dictionary.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_NumericInput_Styles = new Lazy<ResourceDictionary>(() => new Style.NumericInput(
            Telerik_Buttons_Styles.Value));

        /// <summary>
        /// BusyIndicator, Entry (with InputView) and Toolbar are created before PdfViewer when it
        /// is first read.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_PdfViewer_Styles = new Lazy<ResourceDictionary>(() => new Style.PdfViewer(
            Telerik_BusyIndicator_Styles.Value,
            Telerik_Entry_Styles.Value,
            Telerik_Toolbar_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Telerik_Pickers_Styles = new Lazy<ResourceDictionary>(() => new Style.Pickers(
            Telerik_Buttons_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Telerik_Rating_Styles = new Lazy<ResourceDictionary>(() => new Style.Rating());

        /// <summary>
        /// RichTextEditor reuses the same Buttons and Toolbar instances as ImageEditor.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_RichTextEditor_Styles = new Lazy<ResourceDictionary>(() => new Style.RichTextEditor(
            Telerik_Buttons_Styles.Value,
            Telerik_Toolbar_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Telerik_Scheduler_Styles = new Lazy<ResourceDictionary>(() => new Style.Scheduler(
            Telerik_Buttons_Styles.Value));

        private static readonly Lazy<ResourceDictionary> Telerik_SegmentedControl_Styles = new Lazy<ResourceDictionary>(() => new Style.SegmentedControl());

        private static readonly Lazy<ResourceDictionary> Telerik_SignaturePad_Styles = new Lazy<ResourceDictionary>(() => new Style.SignaturePad());

        private static readonly Lazy<ResourceDictionary> Telerik_Sliders_Styles = new Lazy<ResourceDictionary>(() => new Style.Sliders());

        private static readonly Lazy<ResourceDictionary> Telerik_SlideView_Styles = new Lazy<ResourceDictionary>(() => new Style.SlideView());

        private static readonly Lazy<ResourceDictionary> Telerik_TabView_Styles = new Lazy<ResourceDictionary>(() => new Style.TabView());

        /// <summary>
        /// The Telerik Toolbar has no dependencies, unlike the Platform Toolbar, which takes Entry.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_Toolbar_Styles = new Lazy<ResourceDictionary>(() => new Style.Toolbar());

        /// <summary>
        /// The first read builds DataGrid and its three dependencies before TreeDataGrid.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_TreeDataGrid_Styles = new Lazy<ResourceDictionary>(() => new Style.TreeDataGrid(
            Telerik_DataGrid_Styles.Value));

        /// <summary>
        /// The Telerik TreeView takes the CheckBox styles, so reading it first builds CheckBox; the
        /// Platform TreeView takes no arguments.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> Telerik_TreeView_Styles = new Lazy<ResourceDictionary>(() => new Style.TreeView(
            Telerik_CheckBox_Styles.Value));

        #endregion Prefetch Task
    }
}
