// Stands in for Xamarin.Forms' Android renderer: draws the top page as text — title, toolbar items, then
// each visible element in tree order, indented, one line each: `[x:Name] Kind: text`. Anonymous layouts and
// separators (BoxView) are not printed; their children are. ListView rows are printed under the list as their cells
// show them ("[i] text | text"), with the index `item` takes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace Xamarin.Forms
{
    public static partial class ConsoleScreen
    {
        static readonly Dictionary<Type, Func<View, string>> renderers = new Dictionary<Type, Func<View, string>>();

        /// <summary>
        /// How the screen shows views of a type the app defines (like an Android custom renderer): the function returns
        /// "Kind: text". The most derived registered type wins.
        /// </summary>
        public static void RegisterRenderer(Type viewType, Func<View, string> describe)
        {
            lock (renderers) renderers[viewType] = describe;
        }

        static Func<View, string> RendererFor(Type t)
        {
            lock (renderers)
                for (; t != null; t = t.BaseType)
                    if (renderers.TryGetValue(t, out var f)) return f;
            return null;
        }

        /// <summary>One element on the screen, as the commands find it.</summary>
        internal sealed class Item
        {
            public object Target;          // Element, ToolbarItem, or a list row
            public string Name;
            public string Kind;
            public string Text;
            public int Depth;
            public ListView List;          // for rows
            public IConsoleListable Listable;
            public int Row = -1;
            public Element Element => Target as Element;
        }

        /// <summary>The page the user sees: the top modal page, else the main page, through NavigationPages.</summary>
        public static Page CurrentPage
        {
            get
            {
                var p = Application.Current?.TopPage;
                while (p is IPageContainer c && c.CurrentChild != null) p = c.CurrentChild;
                return p;
            }
        }

        internal static List<Item> Collect(Page page)
        {
            var items = new List<Item>();
            if (page == null) return items;
            var names = FieldNames(page);
            foreach (var t in ToolbarItemsOf(page))
                items.Add(new Item { Target = t, Name = NameOf(t, names), Kind = "ToolbarItem", Text = t.Text ?? (t.Icon?.File), Depth = -1 });
            if (page is ContentPage cp && cp.Content != null) Walk(cp.Content, 0, items, names);
            return items;
        }

        static IEnumerable<ToolbarItem> ToolbarItemsOf(Page page)
        {
            // the bar shows the current page's items (and those of the NavigationPages holding it)
            var list = new List<ToolbarItem>(page.ToolbarItems);
            for (Element e = page.Parent; e != null; e = e.Parent)
                if (e is NavigationPage np) list.AddRange(np.ToolbarItems);
            return list;
        }

        static Dictionary<object, string> FieldNames(Page page)
        {
            var map = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            for (var t = page.GetType(); t != null && t != typeof(Page) && t.Assembly != typeof(Page).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name.Contains("<") || !(typeof(Element).IsAssignableFrom(f.FieldType))) continue;
                    var v = f.GetValue(page);
                    if (v != null && !map.ContainsKey(v)) map[v] = f.Name;
                }
            return map;
        }

        static string NameOf(Element e, Dictionary<object, string> fields)
            => e.StyleId ?? (fields.TryGetValue(e, out var n) ? n : null);

        static bool IsTappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static void Walk(View v, int depth, List<Item> items, Dictionary<object, string> names)
        {
            if (v == null || !v.IsVisible) return;
            string name = NameOf(v, names);
            string kind, text;
            bool printed = Describe(v, out kind, out text);
            var children = Children(v);
            if (!printed && (name != null || IsTappable(v))) { printed = true; kind = KindName(v); text = null; }
            if (printed)
            {
                if (IsTappable(v)) text = (text == null ? "" : text + " ") + "(tap)";
                if (!v.IsEnabled) text = (text == null ? "" : text + " ") + "(disabled)";
                items.Add(new Item { Target = v, Name = name, Kind = kind, Text = text, Depth = depth });
            }
            int childDepth = printed ? depth + 1 : depth;
            if (v is ListView lv)
            {
                for (int i = 0; i < lv.Cells.Count; i++)
                    items.Add(new Item { Target = lv.Cells[i], Kind = "row", Text = CellText(lv.Cells[i], names), Depth = childDepth, List = lv, Row = i });
                return;
            }
            if (v is IConsoleListable listable)
            {
                var rows = listable.ConsoleRows;
                for (int i = 0; i < rows.Count; i++)
                    items.Add(new Item { Target = v, Kind = "row", Text = rows[i], Depth = childDepth, Listable = listable, Row = i });
            }
            foreach (var c in children) Walk(c, childDepth, items, names);
        }

        static IEnumerable<View> Children(View v)
        {
            switch (v)
            {
                case Layout l: return l.VisualChildren;
                default: return v.LogicalChildrenInternal.OfType<View>();
            }
        }

        static string KindName(object o) => o.GetType().Name;

        /// <summary>An empty field shows its placeholder in parentheses.</summary>
        static string Empty(string placeholder) => string.IsNullOrEmpty(placeholder) ? "(empty)" : "(" + placeholder + ")";

        static string Number(double d) => d.ToString("0.##", CultureInfo.InvariantCulture);

        /// <summary>Kind and text of an element; false for what the screen doesn't print (anonymous layouts, separators).</summary>
        static bool Describe(View v, out string kind, out string text)
        {
            kind = KindName(v); text = null;
            var custom = RendererFor(v.GetType());
            if (custom != null)
            {
                string s = custom(v) ?? "";
                int colon = s.IndexOf(": ", StringComparison.Ordinal);
                if (colon >= 0) { kind = s.Substring(0, colon); text = s.Substring(colon + 2); } else kind = s;
                return true;
            }
            switch (v)
            {
                case IConsoleElement ce: kind = ce.ConsoleKind; text = ce.ConsoleText; return true;
                case Label l: text = l.Text ?? l.FormattedText?.ToString(); return true;
                case Button b: text = !string.IsNullOrEmpty(b.Text) ? b.Text : b.Image != null ? "(image " + b.Image.File + ")" : ""; return true;
                case Entry e:
                    text = string.IsNullOrEmpty(e.Text) ? Empty(e.Placeholder) : e.IsPassword ? new string('*', e.Text.Length) : e.Text;
                    if (e.IsReadOnly) text += " (read-only)";
                    return true;
                case Editor ed: text = string.IsNullOrEmpty(ed.Text) ? Empty(ed.Placeholder) : ed.Text.Replace("\r", "").Replace("\n", " / "); return true;
                case SearchBar sb: text = string.IsNullOrEmpty(sb.Text) ? Empty(sb.Placeholder) : sb.Text; return true;
                case Switch sw: text = sw.IsToggled ? "on" : "off"; return true;
                case Picker p:
                    text = p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "(" + (p.Title ?? "none") + ")";
                    text += " [" + string.Join(", ", p.Items.Select((s, i) => i + ":" + s)) + "]";
                    return true;
                case DatePicker dp: text = dp.Date.ToString(dp.Format, CultureInfo.CurrentCulture); return true;
                case TimePicker tp: text = DateTime.Today.Add(tp.Time).ToString(tp.Format, CultureInfo.CurrentCulture); return true;
                case Image img: text = img.Source == null ? "(none)" : img.Source.Describe(); return true;
                case ActivityIndicator ai: text = ai.IsRunning ? "running" : "stopped"; return ai.IsRunning;
                case ListView lv: text = lv.Cells.Count + " row(s)"; return true;
                case BoxView _: return false;
                case Layout _: return false;
                default: return true;   // a view of the app's own: its kind
            }
        }

        /// <summary>A row as its cell shows it: the texts of its visible elements, joined.</summary>
        static string CellText(Cell cell, Dictionary<object, string> names)
        {
            switch (cell)
            {
                case TextCell tc: return string.Join(" | ", new[] { tc.Text, tc.Detail }.Where(s => !string.IsNullOrEmpty(s)));
                case SwitchCell sc: return sc.Text + ": " + (sc.On ? "on" : "off");
                case EntryCell ec: return ec.Label + ": " + (string.IsNullOrEmpty(ec.Text) ? "(" + ec.Placeholder + ")" : ec.Text);
                case ViewCell vc:
                    var inner = new List<Item>();
                    if (vc.View != null) Walk(vc.View, 0, inner, names);
                    var parts = inner.Where(i => i.Row < 0 && !(i.Target is Layout && string.IsNullOrEmpty(i.Text)))
                        .Select(i => i.Kind == "Label" ? i.Text : i.Kind + (string.IsNullOrEmpty(i.Text) ? "" : ": " + i.Text))
                        .Where(s => !string.IsNullOrWhiteSpace(s));
                    return string.Join(" | ", parts);
                default: return cell.GetType().Name;
            }
        }

        /// <summary>The screen as text: notes, the page, and the open dialogs.</summary>
        public static string Render()
        {
            var sb = new StringBuilder();
            var page = CurrentPage;
            if (page == null) return "(no page)" + Environment.NewLine;
            var items = Collect(page);
            bool modal = Application.Current.ModalStack.Count > 0;
            sb.Append("== ").Append(page.Title ?? KindName(page)).Append(" ==");
            if (modal) sb.Append(" (modal)");
            if (page.IsBusy) sb.Append(" (busy)");
            sb.AppendLine();
            var tools = items.Where(i => i.Depth < 0).ToList();
            if (tools.Count > 0) sb.AppendLine("toolbar: " + string.Join(" | ", tools.Select(t => (t.Name != null ? "[" + t.Name + "] " : "") + t.Text)));
            foreach (var i in items.Where(i => i.Depth >= 0))
            {
                sb.Append(new string(' ', 2 * i.Depth));
                if (i.Row >= 0) { sb.Append('[').Append(i.Row).Append("] ").AppendLine(i.Text); continue; }
                if (i.Name != null) sb.Append('[').Append(i.Name).Append("] ");
                sb.Append(i.Kind);
                if (!string.IsNullOrEmpty(i.Text)) sb.Append(": ").Append(i.Text);
                sb.AppendLine();
            }
            foreach (var d in Dialogs)
            {
                sb.AppendLine("-- " + (d.Blocking ? "dialog" : "shown") + (string.IsNullOrEmpty(d.Title) ? "" : ": " + d.Title) + " --");
                if (!string.IsNullOrEmpty(d.Message)) sb.AppendLine(d.Message);
                if (d.AcceptsText) sb.AppendLine("(answer with text" + (string.IsNullOrEmpty(d.Placeholder) ? "" : ", " + d.Placeholder) + ")");
                if (d.Buttons.Count > 0) sb.AppendLine("buttons: " + string.Join("  ", d.Buttons.Select((b, n) => "[" + (n + 1) + "] " + b)));
            }
            if (Scanner != null || page is IConsoleScanner) sb.AppendLine("-- scanner open: scan <text> --");
            return sb.ToString();
        }
    }
}
