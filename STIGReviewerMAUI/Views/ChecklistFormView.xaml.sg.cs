/*
 * Builds strongly typed bindings for the checklist form view. Each static factory returns a new
 * TypedBinding whose source is an EditChecklistViewModel and whose value is a string, a bool or an
 * int. Every factory pairs a getter lambda that reads a property path with an optional setter
 * lambda that writes it back, plus a handler list naming each object and property to watch for
 * change notifications along that path. The string properties and the FormSections Show flags can
 * be read and written, while the SelectedNotes and SelectedAnswers counts are read-only. Three
 * factories also copy the Converter supplied by the markup extension onto the binding, and five
 * paths each have two factories, giving two separate binding instances per path.
 */
namespace STIGreviewerMAUI.Views
{
    public partial class ChecklistFormView : global::Microsoft.Maui.Controls.ContentView
    {
        /// <summary>
        /// fjw binds SelectedTitle directly on the view model. The path has one step, so the
        /// handler list holds a single entry that watches the view model for a PropertyChanged
        /// naming SelectedTitle. The extension argument is not read, so no converter from the
        /// markup reaches this binding.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fjw(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // The setter lets the binding push edits from the target back into SelectedTitle when
            // the resolved mode allows writing. No mode is set here, so the target property's
            // default mode decides.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string> set = static (source, value) => source.SelectedTitle = (string)value;
            // The second tuple item is the flag for a resolved value. It is always true, because
            // the getter has no branch in which the path fails to resolve.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (string, bool)> get = static source => (source.SelectedTitle, true);
            // Each call builds and returns a fresh binding, so two markup uses of this factory
            // never share one instance.
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedTitle"), 
                });
        }

        /// <summary>
        /// fjx binds the two-step path FormSections.ShowNotes, so its handler list has two entries:
        /// the view model watched for FormSections and the FormSections object watched for
        /// ShowNotes. The binding reads the value again both when the FormSections object is
        /// replaced and when its flag changes.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fjx(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // Writes land on whatever FormSections object the view model holds at the moment of
            // the write.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool> set = static (source, value) => source.FormSections.ShowNotes = (bool)value;
            // FormSections is dereferenced with no null branch, so this getter depends on it being
            // set whenever the binding evaluates, and it reports true in every case.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (bool, bool)> get = static source => (source.FormSections.ShowNotes, true);
            // The handler entries run from the root of the path to its leaf, in the same order as
            // the member accesses in the getter.
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "FormSections"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.FormSections; }), "ShowNotes"), 
                });
        }

        /// <summary>
        /// fjy exposes SelectedNotes.Count as an int for display. Its handlers watch the view model
        /// for SelectedNotes and the collection object for a change named Count. The value
        /// refreshes when the collection is swapped, or when the collection raises a notification
        /// for Count.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fjy(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // A null setter makes the binding read-only. Changes on the target cannot flow back,
            // which fits a count derived from the collection's contents.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, int>? set = null;
            // With three notes in SelectedNotes the getter yields (3, true), and 3 passes through
            // the converter before the target sees it.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (int, bool)> get = static source => (source.SelectedNotes.Count, true);
            var binding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, int>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedNotes"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.SelectedNotes; }), "Count"), 
                });
            // Copying the markup's converter lets the int count be turned into whatever the target
            // property needs. Without this line the raw int would be applied directly.
            binding.Converter =  @extension.Converter;
            // The cast only widens the return to the declared BindingBase type; the object is
            // still the TypedBinding built above.
            return (global::Microsoft.Maui.Controls.BindingBase)binding;
        }

        /// <summary>
        /// fjz reads the same SelectedNotes.Count path as fjy with the same two handlers. It takes
        /// no converter from the extension, so the target receives the plain int.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fjz(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // There is no setter here, as in fjy, so the count flows only from the view model to
            // the view.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, int>? set = null;
            // An empty SelectedNotes gives (0, true), so zero counts as a resolved value rather
            // than a missing one.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (int, bool)> get = static source => (source.SelectedNotes.Count, true);
            // This binding has the same path and handlers as fjy but is a separate instance, with
            // no converter attached.
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, int>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedNotes"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.SelectedNotes; }), "Count"), 
                });
        }

        /// <summary>
        /// fka binds FormSections.ShowAnswerFile in the same two-step shape as fjx. The view model
        /// is watched for FormSections, and FormSections is watched for ShowAnswerFile.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fka(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // The setter writes the flag on the current FormSections object, so a toggle on the
            // target changes the shared form state that other bindings on FormSections also
            // observe.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool> set = static (source, value) => source.FormSections.ShowAnswerFile = (bool)value;
            // This getter also reads through FormSections without a null check and reports true in
            // every case.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (bool, bool)> get = static source => (source.FormSections.ShowAnswerFile, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "FormSections"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.FormSections; }), "ShowAnswerFile"), 
                });
        }

        /// <summary>
        /// fkb is the SelectedAnswers counterpart of fjy. It reads SelectedAnswers.Count as a
        /// read-only int and watches the view model for SelectedAnswers and the collection for
        /// Count.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkb(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // With a null setter nothing written on the target can reach the answer collection.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, int>? set = null;
            // Two selected answers give (2, true), and 2 goes through the converter copied below.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (int, bool)> get = static source => (source.SelectedAnswers.Count, true);
            var binding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, int>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedAnswers"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.SelectedAnswers; }), "Count"), 
                });
            // As in fjy, the markup's converter is attached so the count can be reshaped before it
            // reaches the target.
            binding.Converter =  @extension.Converter;
            return (global::Microsoft.Maui.Controls.BindingBase)binding;
        }

        /// <summary>
        /// fkc reads the same SelectedAnswers.Count path as fkb, but no converter is attached, so
        /// the target receives the int unchanged.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkc(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, int>? set = null;
            // An empty SelectedAnswers yields (0, true), which the target sees as the number zero.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (int, bool)> get = static source => (source.SelectedAnswers.Count, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, int>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedAnswers"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.SelectedAnswers; }), "Count"), 
                });
        }

        /// <summary>
        /// fkd binds FormSections.ShowDiscussion with a getter and a setter. Its handlers watch the
        /// view model for FormSections and that object for ShowDiscussion.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkd(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // The setter writes the flag onto the FormSections object held at that moment.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool> set = static (source, value) => source.FormSections.ShowDiscussion = (bool)value;
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (bool, bool)> get = static source => (source.FormSections.ShowDiscussion, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "FormSections"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.FormSections; }), "ShowDiscussion"), 
                });
        }

        /// <summary>
        /// fke binds SelectedDiscussion on the view model as a one-step, writable string path with
        /// a single handler.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fke(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // The setter stores whatever string the target supplies, and that includes null.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string> set = static (source, value) => source.SelectedDiscussion = (string)value;
            // The getter returns the current SelectedDiscussion with the resolved flag set to
            // true.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (string, bool)> get = static source => (source.SelectedDiscussion, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedDiscussion"), 
                });
        }

        /// <summary>
        /// fkf binds FormSections.ShowCheck two ways in the same shape as the other Show flags. The
        /// view model is watched for FormSections, and FormSections is watched for ShowCheck.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkf(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // A write from the target changes ShowCheck on the current FormSections instance.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool> set = static (source, value) => source.FormSections.ShowCheck = (bool)value;
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (bool, bool)> get = static source => (source.FormSections.ShowCheck, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "FormSections"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.FormSections; }), "ShowCheck"), 
                });
        }

        /// <summary>
        /// fkg binds SelectedCheck as a writable string with one handler on the view model. fkh
        /// below builds an identical binding for a second target.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkg(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // The setter stores the target's string into SelectedCheck, so the second binding from
            // fkh also sees the new value once SelectedCheck raises its notification.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string> set = static (source, value) => source.SelectedCheck = (string)value;
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (string, bool)> get = static source => (source.SelectedCheck, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedCheck"), 
                });
        }

        /// <summary>
        /// fkh repeats fkg's path, setter and handler exactly, so two targets can each hold their
        /// own binding to SelectedCheck.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkh(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string> set = static (source, value) => source.SelectedCheck = (string)value;
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (string, bool)> get = static source => (source.SelectedCheck, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedCheck"), 
                });
        }

        /// <summary>
        /// fki binds FormSections.ShowFix with getter and setter. Its handlers watch the view model
        /// for FormSections and that object for ShowFix.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fki(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // The setter writes the flag on the FormSections object current at the time of the
            // write.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool> set = static (source, value) => source.FormSections.ShowFix = (bool)value;
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (bool, bool)> get = static source => (source.FormSections.ShowFix, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, bool>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "FormSections"), 
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)source.FormSections; }), "ShowFix"), 
                });
        }

        /// <summary>
        /// fkj binds SelectedFix as a one-step, writable string. fkk below builds the same binding
        /// again for another target.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkj(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // The setter writes into SelectedFix, which the binding from fkk also reads.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string> set = static (source, value) => source.SelectedFix = (string)value;
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (string, bool)> get = static source => (source.SelectedFix, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedFix"), 
                });
        }

        /// <summary>
        /// fkk repeats fkj's SelectedFix binding as a separate instance, with no converter taken
        /// from the extension.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkk(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string> set = static (source, value) => source.SelectedFix = (string)value;
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (string, bool)> get = static source => (source.SelectedFix, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedFix"), 
                });
        }

        /// <summary>
        /// fkl binds SelectedRevisionText as a writable string and also copies the markup's
        /// converter onto the binding.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkl(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // When a converter is attached, the value reaching this setter is the converter's
            // ConvertBack result for the target's value.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string> set = static (source, value) => source.SelectedRevisionText = (string)value;
            // The getter's string is passed to the converter's Convert before the target receives
            // it.
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (string, bool)> get = static source => (source.SelectedRevisionText, true);
            var binding = new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedRevisionText"), 
                });
            // The copied converter applies in both directions, so edits on the target must convert
            // back to a string for SelectedRevisionText.
            binding.Converter =  @extension.Converter;
            // The cast only widens the return to BindingBase; the converter set just above stays
            // on the returned object.
            return (global::Microsoft.Maui.Controls.BindingBase)binding;
        }

        /// <summary>
        /// fkm binds the same SelectedRevisionText path as fkl but attaches no converter, so the
        /// target reads and writes the raw string.
        /// </summary>
        internal static global::Microsoft.Maui.Controls.BindingBase  fkm(global::Microsoft.Maui.Controls.Xaml.BindingExtension @extension) {
            // Writes from the target go straight into SelectedRevisionText, with no conversion
            // step.
            global::System.Action<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string> set = static (source, value) => source.SelectedRevisionText = (string)value;
            global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, (string, bool)> get = static source => (source.SelectedRevisionText, true);
            return new global::Microsoft.Maui.Controls.Internals.TypedBinding<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, string>(
                getter: get,
                setter: set,
                handlers: new global::System.Tuple<global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>, string>[]
                {
                    global::System.Tuple.Create((global::System.Func<global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel, object>)((global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel source) => { return (object)(global::STIGreviewerMAUI.ViewModels.EditChecklistViewModel)source; }), "SelectedRevisionText"), 
                });
        }
    }
}
