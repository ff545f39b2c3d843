// Platform stand-in (stubs/MauiHost): the console driver. Prints the page that is shown and carries out
// the commands show, tap, type, check, select, go, back, wait, drop, filter, group, cell, menu, key, quit. Controls
// of other libraries (the Telerik stand-ins) are read by duck typing on common member names, so the host
// references none of them.
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace MauiHost;

public sealed partial class MauiHostPlatform
{
    static readonly string[] Commands = ["show", "tap", "type", "check", "select", "go", "back", "wait", "drop", "filter", "group", "cell", "menu", "key", "quit"];
    const int MaxItems = 30;
    object? _shown;

    static bool IsCommand(string line) => Commands.Contains(line.TrimStart().Split(' ', 2)[0].ToLowerInvariant());

    /// <summary>Carries out a command line; a name of several words is quoted, text after it is taken as typed ("\n" a new line).</summary>
    void Command(string line)
    {
        var parts = line.TrimStart().Split(' ', 2);
        string verb = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
        var (first, tail) = Split(parts.Length > 1 ? parts[1] : "");
        var (column, text) = Split(tail);
        switch (verb)
        {
            case "show": OnMain(() => Report(true)); break;
            case "quit": OnMain(() => { if (Application is Application app) app.Quit(); Quit(); }); break;
            case "back": OnMain(Back); break;
            case "go": Act(rest, () => Go(rest)); break;
            case "tap": Act(rest, () => Find(rest, e => Tappable(e) is not null) is { } e && Tap(Tappable(e)!) && Done($"tapped {rest}")); break;
            case "type":
                Act(rest, () => Find(first, e => IsEntry(e) || IsNumber(e), siblings: true) is { } entry
                    && (IsEntry(entry) ? Set(entry, "Text", tail.Replace("\\n", "\n")) : Set(entry, "Value", double.Parse(tail, CultureInfo.InvariantCulture)))
                    && Done($"typed into {first}"));
                break;
            case "check": Act(rest, () => Find(rest, IsCheckable, siblings: true) is { } box && Toggle(box) && Done($"{rest}: {(Checked(box) == true ? "checked" : "unchecked")}")); break;
            case "select": Act(rest, () => Find(first, e => Match(e, tail) is not null, siblings: true) is { } list && Select(list, tail)); break;
            case "wait": Wait(rest); break;
            case "drop": Act(rest, () => Drop(first, tail)); break;
            case "filter": Act(rest, () => Find(first, IsGrid) is { } grid && Filter(grid, column, text)); break;
            case "group": Act(rest, () => Find(first, IsGrid) is { } grid && Group(grid, tail.Trim())); break;
            case "cell": Act(rest, () => Find(first, IsGrid) is { } grid && TapCell(grid, column, text)); break;
            case "menu": Act(rest, () => Find(first, e => ContextMenu(e) is not null) is { } owner && Menu(ContextMenu(owner)!, tail.Trim())); break;
            case "key": Act(rest, () => Find(first, e => Accelerated(e, tail) is not null) is { } owner && Tap(Accelerated(owner, tail)!) && Done($"pressed {tail.Trim()}")); break;
        }
    }

    /// <summary>The first word (or "quoted words") and the text after the one space that follows it.</summary>
    static (string First, string Tail) Split(string text)
    {
        text = text.TrimStart();
        var quoted = text.StartsWith('"') && text.IndexOf('"', 1) > 0;
        var end = quoted ? text.IndexOf('"', 1) + 1 : text.IndexOf(' ') is var space and >= 0 ? space : text.Length;
        var tail = text[end..];
        return (text[..end].Trim('"'), tail.StartsWith(' ') ? tail[1..] : tail);
    }

    /// <summary>The words (or "quoted words") of a text.</summary>
    static IEnumerable<string> Words(string text)
    {
        for (var (word, rest) = Split(text); word.Length > 0; (word, rest) = Split(rest)) yield return word;
    }

    /// <summary>Waits the given seconds, or until the app is idle: the dispatcher quiet and no timer (a delayed save, a delayed dispatch) pending.</summary>
    void Wait(string seconds)
    {
        var timed = double.TryParse(seconds, NumberStyles.Float, CultureInfo.InvariantCulture, out var s);
        var end = DateTime.UtcNow + (timed ? TimeSpan.FromSeconds(s) : WaitLimit);
        while (!Stopping && DateTime.UtcNow < end && (timed || _questions.IsEmpty && (!_dispatcher.IsIdle(TimeSpan.FromMilliseconds(300)) || Timer.ActiveCount > 0)))
            Thread.Sleep(50);
        if (!timed && DateTime.UtcNow >= end) _out.WriteLine("[host] still busy after the wait limit");
    }

    /// <summary>Retries a command until its target shows up (the page may still be loading) or the wait limit passes.</summary>
    void Act(string target, Func<bool> action)
    {
        if (!WaitFor(action)) _out.WriteLine($"[host] not found: {target}");
    }

    bool Done(string message) { _out.WriteLine($"[host] {message}"); return true; }

    // ---- what is shown ----

    Page? ShownPage()
    {
        if (Window is null) return null;
        var page = Window.Navigation.ModalStack.LastOrDefault() ?? Window.Page;
        while (true)
        {
            switch (page)
            {
                case Shell shell:
                    if (shell.Navigation.ModalStack.LastOrDefault() is { } modal) { page = modal; continue; }
                    return shell.CurrentPage ?? (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent();
                case NavigationPage nav: page = nav.CurrentPage; continue;
                case FlyoutPage flyout: page = flyout.Detail; continue;
                case TabbedPage tabs: page = tabs.CurrentPage; continue;
                default: return page;
            }
        }
    }

    /// <summary>The open popups of the Telerik stand-in (its static RadPopup.OpenPopups), found by name.</summary>
    static IEnumerable<Element> OpenPopups() =>
        AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("Telerik.Maui.Controls.RadPopup", false)).FirstOrDefault(t => t is not null)
            ?.GetProperty("OpenPopups", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) is IEnumerable open
            ? open.OfType<Element>().ToList() : [];

    void Report(bool force)
    {
        if (Window is null) return;
        AttachTree(Window);
        var page = ShownPage();
        var popups = OpenPopups().ToList();
        popups.ForEach(AttachTree);
        var key = (page, popups.Count, Window.Navigation.ModalStack.Count);
        if (!force && Equals(key, _shown)) return;
        _shown = key;
        _out.WriteLine($"== {page?.Title} ({page?.GetType().Name}) ==");
        if (Window.Page is Shell shell) _out.WriteLine("flyout: " + string.Join(" | ", FlyoutTitles(shell)));
        if (page is null) return;
        if (page.ToolbarItems.Count > 0) _out.WriteLine("toolbar: " + string.Join(" ", page.ToolbarItems.Select(t => $"[{t.Text}]")));
        var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
        foreach (var (e, depth) in Walk(page, 0, names)) if (Describe(e, names) is { } text) _out.WriteLine(new string(' ', 2 * depth) + text);
        foreach (var popup in popups)
        {
            _out.WriteLine("popup:");
            foreach (var (e, depth) in Walk(popup, 1, names)) if (Describe(e, names) is { } text) _out.WriteLine(new string(' ', 2 * depth) + text);
        }
    }

    static IEnumerable<string> FlyoutTitles(Shell shell) =>
        shell.Items.Where(i => i.FlyoutItemIsVisible).SelectMany(i => i.Items.Count > 1 || i is not FlyoutItem ? [i.Title] : i.Items.Select(s => s.Title ?? i.Title));

    /// <summary>
    /// The visible elements under a root, depth first. Controls that show items are entered only where the items are views
    /// (see <see cref="ItemViews"/>); each item's first control that can be checked or tapped is named "item &lt;n&gt;".
    /// </summary>
    static IEnumerable<(Element Element, int Depth)> Walk(Element root, int depth, Dictionary<object, string> names)
    {
        if (root is VisualElement { IsVisible: false }) yield break;
        if (!root.GetType().Assembly.GetName().Name!.StartsWith("Microsoft.Maui")) CollectNames(root, names);
        var shown = Describe(root, names) is not null;
        yield return (root, depth);
        var items = ItemViews(root)?.ToList();
        if (root is Button or Picker || IsEntry(root) || IsNumber(root) || Prop(root, "ItemsSource") is not null && items is null) yield break;
        for (int i = 0; i < items?.Count; i++) names[CellTarget(items[i])] = $"item {i + 1}";
        foreach (var child in items ?? (root is RadioButton ? [] : Children(root)))
            foreach (var item in Walk(child, shown ? depth + 1 : depth, names)) yield return item;
    }

    static IEnumerable<Element> Children(Element e)
    {
        var children = ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>();
        return !children.Any() && Value(e, "Content") is Element content ? [content] : children;
    }

    /// <summary>Names of the controls a page or view keeps in fields (x:Name makes one).</summary>
    static void CollectNames(object owner, Dictionary<object, string> names)
    {
        for (var t = owner.GetType(); t is not null && !t.Assembly.GetName().Name!.StartsWith("Microsoft.Maui"); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.GetValue(owner) is Element e && !f.Name.Contains('<')) names.TryAdd(e, f.Name.TrimStart('_'));
    }

    static string? NameOf(Element e, Dictionary<object, string> names) =>
        names.TryGetValue(e, out var n) ? n : !string.IsNullOrEmpty(e.AutomationId) ? e.AutomationId : null;

    static string? Describe(Element e, Dictionary<object, string> names)
    {
        var name = NameOf(e, names);
        var tag = name is null ? "" : $" ({name})";
        switch (e)
        {
            case Label l: return $"\"{Clip(l.Text ?? l.FormattedText?.ToString())}\"{tag}";
            case Button b: return $"[{Text(b)}]{tag}{(b.IsEnabled ? "" : " (disabled)")}";
            case ImageButton: return $"[{Text(e) ?? "image button"}]{tag}";
            case CheckBox c: return $"[{(c.IsChecked ? "x" : " ")}] {name}";
            case Switch s: return $"<{(s.IsToggled ? "on" : "off")}> {name}";
            case RadioButton r: return $"({(r.IsChecked ? "*" : " ")}) {r.Content}{tag}";
            case Picker p: return $"picker {name ?? p.Title}: {p.SelectedItem ?? "-"} {{{string.Join(" | ", p.Items.Take(MaxItems))}}}";
        }
        if (IsEntry(e))
            return $"{e.GetType().Name} {name}: \"{Value(e, "Text")}\"{(Value(e, "Text") is null or "" ? $" ({Value(e, "Placeholder")})" : "")}";
        if (IsNumber(e)) return $"{e.GetType().Name} {name}: {Value(e, "Value")}";
        if (IsCheckable(e)) return $"[{(Checked(e) switch { true => "x", false => " ", null => "-" })}] {name ?? Text(e) ?? e.GetType().Name}";
        if (Value(e, "ItemsSource") is IEnumerable items) return ItemViews(e) is not null ? $"list {name ?? e.GetType().Name} ({items.Cast<object>().Count()} items)" : DescribeItems(e, name, items);
        if (Value(e, "Command") is ICommand || e.GetType().GetEvent("Clicked") is not null) return Text(e) is { } t ? $"[{t}]{tag}" : name is null ? null : $"[{name}]";
        return Value(e, "Text") is string text && text.Length > 0 ? $"\"{Clip(text)}\"{tag}" : null;
    }

    /// <summary>
    /// The views of a list's items, walked instead of its items being listed: those of an items control that draws its items
    /// itself (one view per item in its content layout), or an ItemsView's (CollectionView's) ItemTemplate made per item as the
    /// platform would, with the item as BindingContext (kept per item, at most <see cref="MaxItems"/>). Null for other lists.
    /// </summary>
    static IEnumerable<Element>? ItemViews(Element e)
    {
        if (Value(e, "Content") is Layout { Children.Count: > 0 } panel && Value(e, "ItemsSource") is IEnumerable items && panel.Children.Count == items.Cast<object>().Count())
            return panel.Children.OfType<Element>();
        if (e is not ItemsView { ItemTemplate: { } template, ItemsSource: { } source } list) return null;
        var views = CellViews.GetOrCreateValue(list);
        return source.OfType<object>().Take(MaxItems)
            .Select(i => views.GetValue(i, _ => Realize(template is DataTemplateSelector selector ? selector.SelectTemplate(i, list) : template, list, i)));
    }

    /// <summary>Long texts on one line, cut short.</summary>
    static string? Clip(string? text) =>
        text is null ? null : (text = text.ReplaceLineEndings(" / ")).Length > 300 ? text[..300] + "..." : text;

    /// <summary>Lists, combo boxes and grids: their items (grid rows by the columns' PropertyName, template columns by their realized cells), the selected ones marked with *.</summary>
    static string DescribeItems(Element e, string? name, IEnumerable items)
    {
        var columns = (Value(e, "Columns") as IEnumerable)?.Cast<object>()
            .Where(c => Value(c, "IsVisible") is not false && (Value(c, "PropertyName") is string || Value(c, "CellContentTemplate") is DataTemplate)).ToList();
        var selected = (Value(e, "SelectedItems") as IEnumerable)?.Cast<object>().ToList() ?? [];
        if (Value(e, "SelectedItem") is { } one) selected.Add(one);
        var rows = Rows(e, items);
        var cells = Cells(e, rows).ToDictionary(c => (c.Column, c.Row), c => CellText(c.View, c.Name));
        var first = columns?.Select(c => Value(c, "PropertyName")).OfType<string>().FirstOrDefault();
        var lines = rows.Take(MaxItems).Select((r, i) => $"\n    {(selected.Contains(r!) ? "*" : " ")} " + (first is not null
            && (Prop(r!, first) is not null || r is DataRowView)
            ? "| " + string.Join(" | ", columns!.Select(c => Value(c, "PropertyName") is string p ? Value(r!, p) : cells.GetValueOrDefault((c, i + 1)))) + " |"
            : ItemText(e, r)));
        var header = columns is { Count: > 0 } ? "\n      | " + string.Join(" | ", columns.Select(c => cells.GetValueOrDefault((c, 0)) ?? Value(c, "HeaderText") ?? Value(c, "PropertyName"))) + " |" : "";
        return $"{(columns is { Count: > 0 } ? "grid" : "list")} {name ?? e.GetType().Name} ({rows.Count} items){header}{string.Concat(lines)}{(rows.Count > MaxItems ? "\n      ..." : "")}";
    }

    static readonly ConditionalWeakTable<object, ConditionalWeakTable<object, View>> CellViews = new();

    /// <summary>
    /// A grid's template cells as the grid would draw them: each visible column's HeaderContentTemplate once (row 0, named
    /// "&lt;header&gt; header") and its CellContentTemplate per listed row with the row as BindingContext (row n, named
    /// "&lt;header&gt; n", "row n" where the header is empty). Kept per column and row, so check and tap reach them.
    /// </summary>
    static IEnumerable<(object Column, int Row, string Name, View View)> Cells(Element grid, List<object?> rows)
    {
        foreach (var column in (Value(grid, "Columns") as IEnumerable)?.Cast<object>().Where(c => Value(c, "IsVisible") is not false) ?? [])
        {
            var header = (Value(column, "HeaderText") as string)?.Trim() ?? "";
            var views = CellViews.GetOrCreateValue(column);
            if (Value(column, "HeaderContentTemplate") is DataTemplate headerTemplate)
                yield return (column, 0, (header + " header").Trim(), views.GetValue(column, _ => Realize(headerTemplate, grid, null)));
            if (Value(column, "CellContentTemplate") is not DataTemplate template) continue;
            for (int i = 0; i < rows.Count && i < MaxItems; i++)
                if (rows[i] is { } row) yield return (column, i + 1, $"{(header.Length > 0 ? header : "row")} {i + 1}", views.GetValue(row, r => Realize(template, grid, r)));
        }
    }

    static View Realize(DataTemplate template, Element grid, object? row)
    {
        var view = (View)template.CreateContent();
        view.Parent = grid;
        if (row is not null) view.BindingContext = row;
        return view;
    }

    /// <summary>The control in a realized cell that check or tap acts on: the first that can be checked or tapped.</summary>
    static Element CellTarget(Element view) => Descendants(view).FirstOrDefault(x => IsCheckable(x) || Tappable(x) == x) ?? view;

    static IEnumerable<Element> Descendants(Element e) => Children(e).SelectMany(Descendants).Prepend(e);

    static string CellText(View view, string name)
    {
        var target = CellTarget(view);
        return IsCheckable(target) ? $"[{(Checked(target) switch { true => "x", false => " ", null => "-" })}] {name}"
            : $"[{Descendants(view).Select(Text).FirstOrDefault(t => t is not null) ?? ""}] ({name})";
    }

    /// <summary>The rows as the control shows them: a grid's GetDataView() (filtered, sorted, grouped) where it has one.</summary>
    static List<object?> Rows(Element e, IEnumerable items) =>
        (Value(e.GetType().GetMethod("GetDataView", Type.EmptyTypes)?.Invoke(e, null) ?? items, "Items") as IEnumerable ?? items).Cast<object?>().ToList();

    static string? ItemText(Element list, object? item) =>
        item is null ? null : Value(list, "DisplayMemberPath") is string path && path.Length > 0 && path != "." ? Value(item, path)?.ToString() : item.ToString();

    // ---- finding and acting ----

    /// <summary>
    /// The first visible element of the shown page (or an open popup) that fits and is named so, or whose text, placeholder
    /// or type name is so; with <paramref name="siblings"/> also the first under a label's parent so named (the control next
    /// to its label); then one whose text holds the target. "&lt;target&gt;#&lt;n&gt;" takes the n-th of these.
    /// </summary>
    Element? Find(string target, Func<Element, bool> fits, bool siblings = false)
    {
        AttachTree(Window!);
        var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
        var all = new List<Element>();
        var popups = OpenPopups().Reverse().ToList();
        // A modal popup keeps the user from what lies under it.
        var modal = popups.Count > 0 && Value(popups[0], "IsModal") is true;
        foreach (var root in modal ? popups.Take(1) : popups.Append<Element>(ShownPage()!).Where(r => r is not null))
            all.AddRange(Walk(root, 0, names).Select(w => w.Element));
        if (!modal && ShownPage() is { } page) all.AddRange(page.ToolbarItems);
        foreach (var grid in all.Where(e => Value(e, "Columns") is IEnumerable && Value(e, "ItemsSource") is IEnumerable).ToList())
            foreach (var cell in Cells(grid, Rows(grid, (IEnumerable)Value(grid, "ItemsSource")!)))
            {
                names[CellTarget(cell.View)] = cell.Name;
                all.Add(CellTarget(cell.View));
            }
        var ordinal = Regex.Match(target, @"^(.*\S)#(\d+)$");
        if (ordinal.Success) target = ordinal.Groups[1].Value;
        var shown = all.ToHashSet();
        bool Named(Element e) => Same(NameOf(e, names), target) || Same(Text(e)?.TrimEnd(':'), target.TrimEnd(':')) || Same(Value(e, "Placeholder") as string, target)
            || (e is Picker p && Same(p.Title, target)) || Same(ToolTipProperties.GetText(e)?.ToString(), target) || Same(e.GetType().Name, target);
        return all.Where(e => Named(e) && fits(e))
            .Concat(siblings ? all.Where(Named).SelectMany(e => e.Parent is { } p ? Descendants(p).Where(x => shown.Contains(x) && fits(x)).Take(1) : []) : [])
            .Concat(all.Where(e => Text(e) is { } t && t.Contains(target, StringComparison.OrdinalIgnoreCase) && fits(e)))
            .Distinct().ElementAtOrDefault(ordinal.Success ? int.Parse(ordinal.Groups[2].Value) - 1 : 0);
    }

    /// <summary>Text entries: InputView, and other controls with a settable Text and a Placeholder.</summary>
    static bool IsEntry(Element e) => e is InputView || Prop(e, "Placeholder") is not null && Prop(e, "Text") is { CanWrite: true };

    /// <summary>Number inputs: a settable double Value (RadNumericInput).</summary>
    static bool IsNumber(Element e) => Prop(e, "Value") is { CanWrite: true } p && (p.PropertyType == typeof(double) || p.PropertyType == typeof(double?));

    /// <summary>The text a control shows; for an icon button its tooltip or semantic description.</summary>
    static string? Text(Element e)
    {
        var text = e switch
        {
            Label l => l.Text ?? l.FormattedText?.ToString(),
            Button b => b.Text,
            MenuItem m => m.Text,
            RadioButton r => r.Content?.ToString(),
            _ => Value(e, "Text") as string ?? Value(e, "HeaderText") as string ?? (Value(e, "Content") is string s ? s : null),
        };
        return string.IsNullOrEmpty(text) ? ToolTipProperties.GetText(e)?.ToString() ?? SemanticProperties.GetDescription(e) : text;
    }

    /// <summary>The element itself or the nearest parent that reacts to a tap.</summary>
    static Element? Tappable(Element e)
    {
        for (Element? x = e; x is not null and not Page and not VisualElement { IsEnabled: false }; x = x.Parent)
            if (x is Button or ImageButton or MenuItem or RadioButton or CheckBox || Value(x, "Command") is ICommand || HasTap(x) || SendClicked(x) is not null) return x;
        return null;
    }

    /// <summary>A toolbar item's own click (its SendClicked), for items that are models, not views.</summary>
    static MethodInfo? SendClicked(Element e) => e.GetType().GetMethod("SendClicked", Type.EmptyTypes);

    static bool HasTap(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    static bool Tap(Element e)
    {
        switch (e)
        {
            case IButton b: b.Pressed(); b.Released(); b.Clicked(); return true;
            case MenuItem m: ((IMenuItemController)m).Activate(); return true;
            case RadioButton r: r.IsChecked = true; return true;
            case CheckBox c: c.IsChecked = !c.IsChecked; return true;
            case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap:
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(tap, [v, null]);
                return true;
        }
        if (SendClicked(e) is { } send) { send.Invoke(e, null); return true; }
        var command = (ICommand)Value(e, "Command")!;
        var parameter = Value(e, "CommandParameter");
        if (command.CanExecute(parameter)) command.Execute(parameter);
        return true;
    }

    static bool IsCheckable(Element e) => e is CheckBox or Switch or RadioButton || Prop(e, "IsChecked")?.PropertyType is { } t && (t == typeof(bool) || t == typeof(bool?));

    static bool? Checked(Element e) => e switch { Switch s => s.IsToggled, _ => (bool?)Value(e, "IsChecked") };

    static bool Toggle(Element e) => e is Switch s ? (s.IsToggled = !s.IsToggled) || true : Set(e, "IsChecked", e is RadioButton || Checked(e) != true);

    /// <summary>The item of a list (a picker's index) that <paramref name="item"/> names; null when the control is no list or lacks it.</summary>
    static object? Match(Element list, string item)
    {
        if (list is Picker picker) return picker.Items.ToList().FindIndex(i => Same(i, item)) is var index and >= 0 ? index : null;
        if (Value(list, "ItemsSource") is not IEnumerable source) return null;
        var items = Rows(list, source);
        var columns = (Value(list, "Columns") as IEnumerable)?.Cast<object>().Select(c => Value(c, "PropertyName") as string).OfType<string>().ToList() ?? [];
        bool Fits(object? row, bool exact) => row is not null && (columns.Select(c => Value(row, c)?.ToString()).Append(ItemText(list, row)).Append(row.ToString())
            .Any(t => exact ? Same(t, item) : t?.Contains(item, StringComparison.OrdinalIgnoreCase) == true));
        return items.FirstOrDefault(r => Fits(r, true)) ?? items.FirstOrDefault(r => Fits(r, false));
    }

    bool Select(Element list, string item)
    {
        var match = Match(list, item);
        if (list is Picker picker) picker.SelectedIndex = (int)match!;
        else if (list.GetType().GetMethod("SelectItem", [typeof(object)]) is { } selectItem) selectItem.Invoke(list, [match]);
        else Set(list, "SelectedItem", match);
        return Done($"selected {item}");
    }

    /// <summary>
    /// A file drop as the platform delivers it: DragOver, then Drop, on the drop target of the control (or its nearest parent
    /// with one) or of the page so titled, with the paths in the DataPackage's "FilePaths" property.
    /// </summary>
    bool Drop(string target, string paths)
    {
        var root = ShownPage() is { } page && Same(page.Title, target) ? page : Find(target, _ => true);
        if (root is null || Up(root).Concat(Descendants(root)).OfType<View>().SelectMany(v => v.GestureRecognizers.OfType<DropGestureRecognizer>())
            .FirstOrDefault(d => d.AllowDrop) is not { } drop) return false;
        var data = new DataPackage();
        data.Properties["FilePaths"] = Words(paths).Select(Path.GetFullPath).ToList();
        drop.SendDragOver(new DragEventArgs(data));
        typeof(DropGestureRecognizer).GetMethod("SendDrop", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(drop, [new DropEventArgs(data.View)]);
        return Done($"dropped on {target}");
    }

    static bool IsGrid(Element e) => Value(e, "FilterDescriptors") is IList && Value(e, "GroupDescriptors") is IList;

    /// <summary>A grid's bound column by header or property name.</summary>
    static object? Column(Element grid, string header) => (Value(grid, "Columns") as IEnumerable)?.Cast<object>()
        .FirstOrDefault(c => Value(c, "PropertyName") is string p && (Same(p, header) || Same(Value(c, "HeaderText") as string, header)));

    /// <summary>A grid descriptor of the grid's own library (Telerik.Maui.Controls.Data) for a column's property.</summary>
    static object Descriptor(Element grid, string type, object column)
    {
        var descriptor = Activator.CreateInstance(grid.GetType().Assembly.GetType("Telerik.Maui.Controls.Data." + type, true)!)!;
        Set(descriptor, "PropertyName", Value(column, "PropertyName"));
        return descriptor;
    }

    /// <summary>
    /// What a column's filter UI does: resets the column's filter (the grid's ResetColumnFilterState command), then, with
    /// text, adds a TextFilterDescriptor (Contains) for it.
    /// </summary>
    bool Filter(Element grid, string header, string text)
    {
        if (Column(grid, header) is not { } column) return false;
        GridCommand(grid, "ResetColumnFilterState", grid.GetType().GetMethod("CreateFilterTapContext")!.Invoke(grid, [column]));
        if (text.Length == 0) return Done($"filter on {header} reset");
        var descriptor = Descriptor(grid, "TextFilterDescriptor", column);
        Set(descriptor, "Value", text);
        ((IList)Value(grid, "FilterDescriptors")!).Add(descriptor);
        return Done($"filtered {header}: {text}");
    }

    /// <summary>Runs one of the grid's commands (its CommandService), as the platform does on a user's action.</summary>
    static void GridCommand(Element grid, string id, object? parameter)
    {
        var service = Value(grid, "CommandService")!;
        var execute = service.GetType().GetMethod("ExecuteCommand")!;
        execute.Invoke(service, [Enum.Parse(execute.GetParameters()[0].ParameterType, id), parameter]);
    }

    /// <summary>A click on a grid's cell (listed row n, column by header): its CellTap command, which makes the cell current.</summary>
    bool TapCell(Element grid, string row, string header)
    {
        var rows = Rows(grid, (IEnumerable)Value(grid, "ItemsSource")!);
        if (!int.TryParse(row, out var n) || n < 1 || n > rows.Count || Column(grid, header) is not { } column) return false;
        GridCommand(grid, "CellTap", Activator.CreateInstance(grid.GetType().Assembly.GetType("Telerik.Maui.Controls.DataGrid.DataGridCellInfo", true)!, rows[n - 1], column));
        return Done($"tapped cell {header} {n}");
    }

    /// <summary>What the grid's grouping panel does: a column dropped on it adds a PropertyGroupDescriptor; with no column each group is closed.</summary>
    bool Group(Element grid, string header)
    {
        var groups = (IList)Value(grid, "GroupDescriptors")!;
        if (header.Length == 0)
        {
            while (groups.Count > 0) groups.RemoveAt(groups.Count - 1);
            return Done("groups closed");
        }
        if (Column(grid, header) is not { } column) return false;
        groups.Add(Descriptor(grid, "PropertyGroupDescriptor", column));
        return Done($"grouped by {header}");
    }

    /// <summary>The context menu a right click on the control opens: its own or its nearest parent's.</summary>
    static MenuFlyout? ContextMenu(Element e) => Up(e).Select(FlyoutBase.GetContextFlyout).OfType<MenuFlyout>().FirstOrDefault();

    static IEnumerable<MenuItem> MenuItems(IEnumerable<IMenuElement> items) =>
        items.OfType<MenuItem>().SelectMany(i => i is MenuFlyoutSubItem sub ? MenuItems(sub).Prepend(i) : [i]);

    /// <summary>Activates the menu's item so named; with no item, prints the items.</summary>
    bool Menu(MenuFlyout menu, string item) => item.Length == 0 ? Done("menu: " + string.Join(" | ", MenuItems(menu).Select(m => m.Text)))
        : MenuItems(menu).FirstOrDefault(m => Same(m.Text, item)) is { } found && Tap(found) && Done($"menu {item}");

    /// <summary>The context menu item whose keyboard accelerator the keys ("Ctrl+Shift+C") press.</summary>
    static MenuItem? Accelerated(Element e, string keys)
    {
        var parts = keys.Trim().Split('+', StringSplitOptions.TrimEntries);
        var modifiers = parts[..^1].Aggregate(KeyboardAcceleratorModifiers.None, (m, p) => m | Enum.Parse<KeyboardAcceleratorModifiers>(p, true));
        return ContextMenu(e) is { } menu
            ? MenuItems(menu).OfType<MenuFlyoutItem>().FirstOrDefault(i => i.KeyboardAccelerators.Any(a => a.Modifiers == modifiers && Same(a.Key, parts[^1])))
            : null;
    }

    static IEnumerable<Element> Up(Element e)
    {
        for (Element? x = e; x is not null; x = x.Parent) yield return x;
    }

    bool Go(string title)
    {
        if (Window?.Page is not Shell shell) return false;
        var target = shell.Items.SelectMany(i => i.Items.SelectMany(s => s.Items.Select(c => (Item: i, Section: s, Content: c))))
            .FirstOrDefault(x => Same(x.Content.Title, title) || Same(x.Section.Title, title) || Same(x.Item.Title, title));
        if (target.Content is null) return false;
        target.Section.CurrentItem = target.Content;
        target.Item.CurrentItem = target.Section;
        shell.CurrentItem = target.Item;
        shell.FlyoutIsPresented = false;
        return Done($"went to {title}");
    }

    void Back()
    {
        if (OpenPopups().LastOrDefault() is { } popup) Set(popup, "IsOpen", false);
        else if (Window!.Navigation.ModalStack.Count > 0) _ = Window.Navigation.PopModalAsync();
        else if (Window.Page is Shell shell && shell.Navigation.ModalStack.Count > 0) _ = shell.Navigation.PopModalAsync();
        else if (Window.Page is Shell s && s.Navigation.NavigationStack.Count > 1) _ = s.GoToAsync("..");
        else if (ShownPage() is { Navigation.NavigationStack.Count: > 1 } page) _ = page.Navigation.PopAsync();
        else { _out.WriteLine("[host] nothing to go back from"); return; }
        _out.WriteLine("[host] back");
    }

    // ---- reflection helpers for controls the host does not reference ----

    static PropertyInfo? Prop(object o, string name) =>
        o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);

    /// <summary>A property's value; for a DataTable's row (DataRowView) its column's value.</summary>
    static object? Value(object o, string name)
    {
        if (o is DataRowView row && row.Row.Table.Columns.Contains(name)) return row[name];
        try { return Prop(o, name)?.GetValue(o); } catch (Exception) { return null; }
    }

    static bool Set(object o, string name, object? value) { Prop(o, name)!.SetValue(o, value); return true; }
}
