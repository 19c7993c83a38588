// Stands in for the finger on an Android screen: the console's commands show, tap, type, toggle, pick,
// item, back, answer, scan and quit, run on the Xamarin.Forms main thread. Execute(command) runs one command, waits
// until the app has settled (or a dialog/scanner waits for the user) and returns what the console prints; tests
// drive the app in-process through it. RunInteractive reads commands from a reader (stdin) until quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Xamarin.Forms
{
    public static partial class ConsoleScreen
    {
        /// <summary>How long a command may take before the screen is printed anyway (ms); SMARTADMS_CONSOLE_TIMEOUT (s) sets it.</summary>
        public static int SettleTimeoutMs { get; set; } =
            int.TryParse(Environment.GetEnvironmentVariable("SMARTADMS_CONSOLE_TIMEOUT"), out var s) && s > 0 ? s * 1000 : 30000;

        /// <summary>Calm needed after the last main-thread work before the screen counts as settled (ms).</summary>
        public static int QuietMs { get; set; } = 40;

        /// <summary>
        /// Whether loading the app starts reading commands from stdin. SMARTADMS_CONSOLE=0/1 decides; otherwise on,
        /// except inside a test host (tests drive the app through Execute).
        /// </summary>
        public static bool Interactive { get; set; } = DefaultInteractive();

        static bool DefaultInteractive()
        {
            var env = Environment.GetEnvironmentVariable("SMARTADMS_CONSOLE");
            if (env == "0") return false;
            if (env == "1") return true;
            string entry = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "";
            return !entry.StartsWith("testhost", StringComparison.OrdinalIgnoreCase) && !entry.Contains("TestRunner") && !entry.StartsWith("xunit", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Set by `quit` (or back on the first page): the app has been left.</summary>
        public static bool Finished { get; private set; }

        /// <summary>Raised once when the user leaves the app (quit, or back on the first page).</summary>
        public static event EventHandler Quit;

        static bool hooked;

        static void HookErrors()
        {
            if (hooked) return;
            hooked = true;
            MainThread.UnhandledException += e => Notify("!! unhandled exception: " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message);
        }

        /// <summary>Starts the app as the Android activity does: OnStart, then the first page appears; returns the first screen.</summary>
        public static string Start(Application app)
        {
            if (app == null) throw new ArgumentNullException(nameof(app));
            HookErrors();
            Finished = false;
            lock (gate) { dialogs.Clear(); notes.Clear(); }
            MainThread.ForgetRunningHandlers();
            scanner = null;
            Application.Current = app;
            MainThread.Invoke(app.SendStart);
            return Settle();
        }

        /// <summary>Runs one command and returns what the console prints after it.</summary>
        public static string Execute(string command)
        {
            HookErrors();
            string message = null;
            try { message = MainThread.Invoke(() => Run((command ?? "").Trim())); }
            catch (Exception e) { message = "!! " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message; }
            if (message != null) Notify(message);
            return Settle();
        }

        static string Settle()
        {
            // on the main thread itself (a platform call) there is nothing to wait for: the caller is the work
            bool settled = MainThread.IsMainThread || MainThread.WaitIdle(WaitingForUser, QuietMs, SettleTimeoutMs);
            if (!settled) Notify("(still working...)");
            var sb = new StringBuilder();
            lock (gate) { foreach (var n in notes) sb.AppendLine(n); notes.Clear(); }
            if (Finished) { sb.AppendLine("(the app has closed)"); return sb.ToString(); }
            sb.Append(MainThread.Invoke(Render));
            return sb.ToString();
        }

        /// <summary>Reads commands until `quit` or the end of input, printing the screen after each.</summary>
        public static void RunInteractive(TextReader input, TextWriter output)
        {
            // commands piped in are echoed, so the transcript reads like a session at the keyboard
            bool echo = input != Console.In || Console.IsInputRedirected;
            output.Write(Settle());
            while (!Finished)
            {
                output.Write("> ");
                output.Flush();
                string line = input.ReadLine();
                if (line == null) { output.WriteLine(); MainThread.Invoke(Leave); break; }
                if (echo) output.WriteLine(line);
                if (line.Trim().Length == 0) continue;
                output.Write(Execute(line));
                output.Flush();
            }
        }

        // ---------------- commands (on the main thread) ----------------

        static string Run(string command)
        {
            if (command.Length == 0) return null;
            var (verb, rest) = Split(command);
            switch (verb.ToLowerInvariant())
            {
                case "show": return null;
                case "quit": case "exit": Leave(); return null;
                case "answer": return Answer(rest);
            }
            var blocking = Dialogs.LastOrDefault(d => d.Blocking);
            if (blocking != null) return "a dialog is open: answer it first (answer <text>)";
            switch (verb.ToLowerInvariant())
            {
                case "tap": return Tap(rest);
                case "type": return TypeText(rest);
                case "toggle": return Toggle(rest);
                case "pick": return Pick(rest);
                case "item": return ItemCommand(rest);
                case "back": return Back();
                case "scan": return Scan(rest);
                case "help": return "commands: show | tap <name or text> | type <name> <text> | toggle <name> | pick <name> <index or text> | item <list name> <index> [text] | back | answer <text> | scan <text> | quit";
                default: return "unknown command: " + verb + " (help lists them)";
            }
        }

        static (string first, string rest) Split(string s)
        {
            s = s.Trim();
            if (s.StartsWith("\""))
            {
                int end = s.IndexOf('"', 1);
                if (end > 0) return (s.Substring(1, end - 1), s.Substring(end + 1).Trim());
            }
            int sp = s.IndexOf(' ');
            return sp < 0 ? (s, "") : (s.Substring(0, sp), s.Substring(sp + 1).Trim());
        }

        static void Leave()
        {
            if (Finished) return;
            Finished = true;
            Quit?.Invoke(null, EventArgs.Empty);
        }

        static List<Item> Screen() => Collect(CurrentPage);

        static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        static Item FindByName(List<Item> items, string name, Func<Item, bool> accept)
            => items.FirstOrDefault(i => i.Row < 0 && Same(i.Name, name) && accept(i));

        /// <summary>By name, then by exact text, then by a unique text containing it.</summary>
        static Item Find(List<Item> items, string key, Func<Item, bool> accept, out string error)
        {
            error = null;
            var byName = FindByName(items, key, accept);
            if (byName != null) return byName;
            var exact = items.Where(i => accept(i) && (Same(TextOf(i), key) || i.Row >= 0 && (i.Text ?? "").Split(new[] { " | " }, StringSplitOptions.None).Any(p => Same(p, key)))).ToList();
            if (exact.Count >= 1) return exact[0];
            var partial = items.Where(i => accept(i) && TextOf(i) != null && TextOf(i).IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            if (partial.Count == 1) return partial[0];
            error = partial.Count > 1 ? $"\"{key}\" matches {partial.Count} elements: use a name or the whole text" : $"nothing named or showing \"{key}\"";
            return null;
        }

        static string TextOf(Item i)
        {
            switch (i.Target)
            {
                case Label l: return l.Text ?? l.FormattedText?.ToString();
                case Button b: return b.Text;
                case ToolbarItem t: return t.Text ?? t.Icon?.File;
                default: return i.Row >= 0 ? i.Text : (i.Target is IConsoleElement ce ? ce.ConsoleText : null);
            }
        }

        static string Tap(string key)
        {
            if (key.Length == 0) return "tap what? (tap <name or text>)";
            var items = Screen();
            var item = Find(items, key, i => true, out var error);
            if (item == null) return error;
            if (item.Row >= 0) return TapInRow(item.Target, key) ? null : TapRow(item);
            switch (item.Target)
            {
                case ToolbarItem t:
                    if (!t.IsEnabled) return t.Text + " is disabled";
                    t.Activate(); return null;
                case Button b:
                    if (!b.IsEnabled) return (b.Text ?? "the button") + " is disabled";
                    b.SendClicked(); return null;
                case IConsoleTappable ct: ct.ConsoleTap(); return null;
            }
            // a finger on a label or image hits the nearest element that takes taps: a tap gesture, or a list row
            for (Element e = item.Element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement ve && !ve.IsEnabled) return "disabled";
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    return null;
                }
                if (e is Cell cell && cell.Parent is ListView lv)
                {
                    lv.SendItemTapped(lv.Cells.ToList().IndexOf(cell));
                    return null;
                }
                if (e is IConsoleTappable t2) { t2.ConsoleTap(); return null; }
                if (e is Button b2) { b2.SendClicked(); return null; }
            }
            return $"{item.Kind} \"{key}\" does not take taps";
        }

        /// <summary>A finger on a row's own tappable element (e.g. a "PDF" label) hits its tap gesture, not the row;
        /// false when the row shows no such element with this text (as printed, " (tap)" and all, or without it).</summary>
        static bool TapInRow(object cell, string text)
        {
            var inner = new List<Item>();
            if (cell is ViewCell vc && vc.View != null) Walk(vc.View, 0, inner, FieldNames(CurrentPage));
            var hit = inner.FirstOrDefault(i => i.Target is View v && IsTappable(v) && (Same(TextOf(i), text) || Same(i.Text, text)))?.Target as View;
            if (hit == null) return false;
            foreach (var g in hit.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(hit);
            return true;
        }

        static string TapRow(Item row)
        {
            if (row.List != null) { row.List.SendItemTapped(row.Row); return null; }
            row.Listable.ConsoleTapRow(row.Row);
            return null;
        }

        static string TypeText(string rest)
        {
            var (name, text) = Split(rest);
            if (name.Length == 0) return "type where? (type <name> <text>)";
            var items = Screen();
            var item = FindByName(items, name, i => i.Target is Entry || i.Target is Editor || i.Target is SearchBar || i.Target is IConsoleTypeable)
                ?? Find(items, name, i => i.Target is Entry || i.Target is Editor || i.Target is SearchBar || i.Target is IConsoleTypeable, out _)
                ?? items.FirstOrDefault(i => i.Target is Entry en && Same(en.Placeholder, name) || i.Target is Editor ed && Same(ed.Placeholder, name) || i.Target is SearchBar sb && Same(sb.Placeholder, name));
            if (item == null) return $"no text field named \"{name}\"";
            var ve = item.Target as VisualElement;
            if (ve != null && !ve.IsEnabled) return name + " is disabled";
            ve?.Focus();
            switch (item.Target)
            {
                case Entry e:
                    if (e.IsReadOnly) return name + " is read-only";
                    e.Text = e.MaxLength < text.Length ? text.Substring(0, e.MaxLength) : text; break;
                case Editor ed: ed.Text = text.Replace("\\n", "\n"); break;
                case SearchBar sb: sb.Text = text; sb.OnSearchButtonPressed(); break;
                case IConsoleTypeable t: t.ConsoleType(text); break;
            }
            ve?.Unfocus();
            return null;
        }

        static string Toggle(string name)
        {
            var items = Screen();
            var item = Find(items, name, i => i.Target is Switch || i.Target is IConsoleToggleable || i.Target is SwitchCell, out var error)
                ?? FindLabelled(items, name, i => i.Target is Switch);
            if (item == null) return error ?? $"no switch named \"{name}\"";
            if (item.Target is VisualElement ve && !ve.IsEnabled) return name + " is disabled";
            switch (item.Target)
            {
                case Switch s: s.IsToggled = !s.IsToggled; break;
                case SwitchCell sc: sc.On = !sc.On; break;
                case IConsoleToggleable t: t.ConsoleToggle(); break;
            }
            return null;
        }

        /// <summary>A control next to a label with the given text (same row of a layout), for code-built forms.</summary>
        static Item FindLabelled(List<Item> items, string text, Func<Item, bool> accept)
        {
            var label = items.FirstOrDefault(i => i.Target is Label l && Same(l.Text, text));
            if (label == null) return null;
            var parent = label.Element.Parent;
            return items.FirstOrDefault(i => accept(i) && i.Element?.Parent == parent && (!(parent is Grid) || Grid.GetRow(i.Element) == Grid.GetRow(label.Element)));
        }

        static string Pick(string rest)
        {
            var (name, choice) = Split(rest);
            var items = Screen();
            var item = Find(items, name, i => i.Target is Picker || i.Target is IConsolePickable, out var error)
                ?? FindLabelled(items, name, i => i.Target is Picker || i.Target is IConsolePickable);
            if (item == null) return error ?? $"no picker named \"{name}\"";
            if (item.Target is VisualElement ve && !ve.IsEnabled) return name + " is disabled";
            IList<string> choices = item.Target is Picker p ? p.Items : ((IConsolePickable)item.Target).ConsoleItems;
            int index = choices.ToList().FindIndex(c => Same(c, choice));
            if (index < 0 && int.TryParse(choice, out int n)) index = n;
            if (index < 0 || index >= choices.Count) return $"no choice \"{choice}\" in {name}: " + string.Join(", ", choices.Select((c, i) => i + ":" + c));
            if (item.Target is Picker picker) picker.SelectedIndex = index; else ((IConsolePickable)item.Target).ConsolePick(index);
            return null;
        }

        static string ItemCommand(string rest)
        {
            var (name, indexText) = Split(rest);
            var items = Screen();
            if (indexText.Length == 0 && int.TryParse(name, out _))
            {
                // one list on the screen: `item <index>` is enough
                var lists = items.Where(i => i.Target is ListView || i.Target is IConsoleListable && i.Row < 0).ToList();
                if (lists.Count == 1) { indexText = name; name = lists[0].Name ?? ""; }
            }
            var list = items.FirstOrDefault(i => i.Row < 0 && (i.Target is ListView || i.Target is IConsoleListable) && (Same(i.Name, name) || name.Length == 0));
            if (list == null) return $"no list named \"{name}\"";
            var (rowText, text) = Split(indexText);   // `item <list> <index> <text>`: that row's element showing the text
            if (!int.TryParse(rowText, out int index)) return "item <list name> <index> [text]";
            if (list.Target is ListView lv)
            {
                if (index < 0 || index >= lv.Cells.Count) return $"{name} has {lv.Cells.Count} row(s)";
                if (text.Length == 0) lv.SendItemTapped(index);
                else if (!TapInRow(lv.Cells[index], text)) return $"row {index} of {name} shows nothing tappable named \"{text}\"";
            }
            else
            {
                var l = (IConsoleListable)list.Target;
                if (index < 0 || index >= l.ConsoleRows.Count) return $"{name} has {l.ConsoleRows.Count} row(s)";
                l.ConsoleTapRow(index);
            }
            return null;
        }

        static string Back()
        {
            var app = Application.Current;
            var top = app?.TopPage;
            if (top == null) return "no page";
            if (top.SendBackButtonPressed()) return null;
            if (app.ModalStack.Count > 0) { app.Navigation.PopModalAsync(); return null; }
            Notify("back on the first page: the app closes");
            Leave();
            return null;
        }

        static string Answer(string text)
        {
            var d = Dialogs.LastOrDefault(x => x.Blocking);
            if (d == null) return "no dialog is open";
            if (!d.Answer(text))
                return $"\"{text}\" does not answer the dialog" + (d.Buttons.Count > 0 ? ": choose " + string.Join(", ", d.Buttons.Select((b, i) => (i + 1) + " " + b)) : "");
            CloseDialog(d);
            return null;
        }

        static string Scan(string text)
        {
            var callback = Scanner;
            if (callback != null) { callback(text); return null; }
            if (CurrentPage is IConsoleScanner sc) { sc.ConsoleScan(text); return null; }
            return "no scanner is open";
        }
    }
}
