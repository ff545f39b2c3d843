// Platform stand-in (stubs/MauiHost): the console driver. Prints the page that is shown and carries out
// the commands show, tap, type, check, select, go, back, quit. Controls of other libraries (the Telerik
// stand-ins) are read by duck typing on common member names, so the host references none of them.
using System.Collections;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace MauiHost;

public sealed partial class MauiHostPlatform
{
    static readonly string[] Commands = ["show", "tap", "type", "check", "select", "go", "back", "quit"];
    const int MaxItems = 30;
    object? _shown;

    static bool IsCommand(string line) => Commands.Contains(line.Split(' ', 2)[0].ToLowerInvariant());

    void Command(string line)
    {
        var parts = line.Split(' ', 2, StringSplitOptions.TrimEntries);
        string verb = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1] : "";
        string first = rest.Split(' ', 2)[0], tail = rest.Length > first.Length ? rest[first.Length..].Trim() : "";
        switch (verb)
        {
            case "show": OnMain(() => Report(true)); break;
            case "quit": OnMain(() => { if (Application is Application app) app.Quit(); Quit(); }); break;
            case "back": OnMain(Back); break;
            case "go": Act(rest, () => Go(rest)); break;
            case "tap": Act(rest, () => Find(rest, e => Tappable(e) is not null) is { } e && Tap(Tappable(e)!) && Done($"tapped {rest}")); break;
            case "type":
                Act(rest, () => Find(first, IsEntry) is { } entry
                    && Set(entry, "Text", tail) && Done($"typed into {first}"));
                break;
            case "check": Act(rest, () => Find(rest, IsCheckable, siblings: true) is { } box && Toggle(box) && Done($"{rest}: {(Checked(box) == true ? "checked" : "unchecked")}")); break;
            case "select": Act(rest, () => Find(first, e => (e is Picker || Prop(e, "ItemsSource") is not null) && Select(e, tail)) is not null); break;
        }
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

    /// <summary>The visible elements under a root, depth first; controls that show items are not entered.</summary>
    static IEnumerable<(Element Element, int Depth)> Walk(Element root, int depth, Dictionary<object, string> names)
    {
        if (root is VisualElement { IsVisible: false }) yield break;
        if (!root.GetType().Assembly.GetName().Name!.StartsWith("Microsoft.Maui")) CollectNames(root, names);
        var shown = Describe(root, names) is not null;
        yield return (root, depth);
        if (root is Button or Picker or ItemsView || IsEntry(root) || Prop(root, "ItemsSource") is not null && !DrawsItems(root)) yield break;
        var children = root is RadioButton ? [] : ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>();
        if (!children.Any() && Prop(root, "Content") is PropertyInfo c && c.GetValue(root) is Element content) children = [content];
        foreach (var child in children)
            foreach (var item in Walk(child, shown ? depth + 1 : depth, names)) yield return item;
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
        if (IsCheckable(e)) return $"[{(Checked(e) switch { true => "x", false => " ", null => "-" })}] {name ?? Text(e) ?? e.GetType().Name}";
        if (Value(e, "ItemsSource") is IEnumerable items) return DrawsItems(e) ? $"list {name ?? e.GetType().Name} ({items.Cast<object>().Count()} items)" : DescribeItems(e, name, items);
        if (Value(e, "Command") is ICommand || e.GetType().GetEvent("Clicked") is not null) return Text(e) is { } t ? $"[{t}]{tag}" : name is null ? null : $"[{name}]";
        return Value(e, "Text") is string text && text.Length > 0 ? $"\"{Clip(text)}\"{tag}" : null;
    }

    /// <summary>An items control that draws its items itself (one view per item in its content layout): its views are walked, not its items listed.</summary>
    static bool DrawsItems(Element e) =>
        Value(e, "Content") is Layout { Children.Count: > 0 } panel && Value(e, "ItemsSource") is IEnumerable items && panel.Children.Count == items.Cast<object>().Count();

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
    static Element CellTarget(View view) => Descendants(view).FirstOrDefault(x => IsCheckable(x) || Tappable(x) == x) ?? view;

    static IEnumerable<Element> Descendants(Element e) =>
        ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().SelectMany(Descendants).Prepend(e);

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

    /// <summary>The first visible element of the shown page (or an open popup) named so, or whose text is so, that fits.</summary>
    Element? Find(string target, Func<Element, bool> fits, bool siblings = false)
    {
        AttachTree(Window!);
        var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
        var all = new List<Element>();
        foreach (var root in OpenPopups().Reverse().Append<Element>(ShownPage()!).Where(r => r is not null))
            all.AddRange(Walk(root, 0, names).Select(w => w.Element));
        if (ShownPage() is { } page) all.AddRange(page.ToolbarItems);
        foreach (var grid in all.Where(e => Value(e, "Columns") is IEnumerable && Value(e, "ItemsSource") is IEnumerable).ToList())
            foreach (var cell in Cells(grid, Rows(grid, (IEnumerable)Value(grid, "ItemsSource")!)))
                if (names.TryAdd(CellTarget(cell.View), cell.Name)) all.Add(CellTarget(cell.View));
        bool Named(Element e) => Same(NameOf(e, names), target) || Same(Text(e), target) || (e is Picker p && Same(p.Title, target)) || Same(ToolTipProperties.GetText(e)?.ToString(), target) || Same(e.GetType().Name, target);
        return all.FirstOrDefault(e => Named(e) && fits(e))
            ?? (siblings ? all.Where(Named).Select(e => e.Parent is IVisualTreeElement p ? p.GetVisualChildren().OfType<Element>().FirstOrDefault(fits) : null).FirstOrDefault(e => e is not null) : null)
            ?? all.FirstOrDefault(e => Text(e) is { } t && t.Contains(target, StringComparison.OrdinalIgnoreCase) && fits(e));
    }

    /// <summary>Text entries: InputView, and other controls with a settable Text and a Placeholder.</summary>
    static bool IsEntry(Element e) => e is InputView || Prop(e, "Placeholder") is not null && Prop(e, "Text") is { CanWrite: true };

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

    bool Select(Element list, string item)
    {
        if (list is Picker picker)
        {
            var index = picker.Items.ToList().FindIndex(i => Same(i, item));
            if (index < 0) return false;
            picker.SelectedIndex = index;
            return Done($"selected {item}");
        }
        var items = Rows(list, (IEnumerable)Value(list, "ItemsSource")!);
        var columns = (Value(list, "Columns") as IEnumerable)?.Cast<object>().Select(c => Value(c, "PropertyName") as string).OfType<string>().ToList() ?? [];
        bool Fits(object? row, bool exact) => row is not null && (columns.Select(c => Value(row, c)?.ToString()).Append(ItemText(list, row)).Append(row.ToString())
            .Any(t => exact ? Same(t, item) : t?.Contains(item, StringComparison.OrdinalIgnoreCase) == true));
        var match = items.FirstOrDefault(r => Fits(r, true)) ?? items.FirstOrDefault(r => Fits(r, false));
        if (match is null) return false;
        if (list.GetType().GetMethod("SelectItem", [typeof(object)]) is { } selectItem) selectItem.Invoke(list, [match]);
        else Set(list, "SelectedItem", match);
        return Done($"selected {item}");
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
