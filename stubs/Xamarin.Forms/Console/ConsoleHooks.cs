// Stands in for the Android renderer's interactive parts: the hooks through which controls and dialogs
// of other stand-ins (Acr.UserDialogs, ZXing.Net.Mobile, C1) take part in the text console.
//
// How to hook in:
//  * A dialog: create `new ConsoleDialog(title, message, buttons, answer => { ...; return accepted; })` and call
//    `ConsoleScreen.OpenDialog(dialog)`. The console shows open dialogs above the page (the newest is answered first)
//    and passes the text of `answer <text>` to the callback on the main thread; return false to reject the answer
//    (the dialog stays open, the console says so). `ConsoleDialog.MatchButton(buttons, answer)` matches a button by
//    its text (case-insensitive) or 1-based number. Set `dialog.AcceptsText = true` for prompts. Complete your Task in
//    the callback. `ConsoleScreen.CloseDialog(dialog)` closes one without an answer (e.g. a Loading indicator: open
//    it with no buttons and `Blocking = false`, so commands go on while it shows).
//  * A barcode scanner: while a scanner is open, set `ConsoleScreen.Scanner = text => ...` (and back to null when it
//    closes). `scan <text>` calls it on the main thread. If a page implements IConsoleScanner, it is used while it is
//    the top page, without setting the property.
//  * A control: a View may implement IConsoleElement to say how the screen shows it (Kind and Text), and
//    IConsoleTappable (tap), IConsoleTypeable (type), IConsoleToggleable (toggle), IConsolePickable (pick) or
//    IConsoleListable (list rows for `item` and for `tap <row text>`). The console calls these on the main thread.
//    A view type the app defines can instead be given a line by `ConsoleScreen.RegisterRenderer(typeof(T), v => "Kind: text")`
//    (what an Android custom renderer is for; e.g. the head for CustomMap's pins).
//  * A message: `ConsoleScreen.Notify(text)` prints a line above the next screen (e.g. "e-mail written to ...").
//  * Driving it: `ConsoleScreen.Start(app)` (LoadApplication calls it) shows the first page; `ConsoleScreen.Execute(cmd)`
//    runs one command on the main thread, waits until the app settles (no queued work, no running async handler, or
//    only ones waiting for a dialog/scanner) and returns the printed screen. `ConsoleScreen.Dialogs`, `CurrentPage` and
//    `Render()` let tests look without acting. `ConsoleScreen.Interactive` (SMARTADMS_CONSOLE=0/1; off in a test host)
//    decides whether LoadApplication reads stdin.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public interface IConsoleElement
    {
        /// <summary>The kind the screen prints, e.g. "ComboBox".</summary>
        string ConsoleKind { get; }
        /// <summary>The text after the kind, e.g. the selection.</summary>
        string ConsoleText { get; }
    }

    public interface IConsoleTappable { void ConsoleTap(); }
    public interface IConsoleTypeable { void ConsoleType(string text); }
    public interface IConsoleToggleable { void ConsoleToggle(); }

    public interface IConsolePickable
    {
        /// <summary>The choices, as the screen shows them.</summary>
        IList<string> ConsoleItems { get; }
        void ConsolePick(int index);
    }

    public interface IConsoleListable
    {
        /// <summary>The rows as the screen shows them.</summary>
        IList<string> ConsoleRows { get; }
        void ConsoleTapRow(int index);
    }

    public interface IConsoleScanner { void ConsoleScan(string text); }

    public sealed class ConsoleDialog
    {
        readonly Func<string, bool> onAnswer;

        public ConsoleDialog(string title, string message, IList<string> buttons, Func<string, bool> onAnswer)
        {
            Title = title; Message = message; Buttons = buttons ?? new List<string>(); this.onAnswer = onAnswer;
        }

        public string Title { get; }
        public string Message { get; set; }
        public IList<string> Buttons { get; }
        /// <summary>A prompt: the answer is free text.</summary>
        public bool AcceptsText { get; set; }
        /// <summary>Placeholder or hint shown for a prompt.</summary>
        public string Placeholder { get; set; }
        /// <summary>True (default): the user must answer before anything else; false: shown only (e.g. Loading).</summary>
        public bool Blocking { get; set; } = true;
        public bool IsOpen { get; internal set; }

        internal bool Answer(string text) => onAnswer == null || onAnswer(text);

        /// <summary>Index of the button named by the answer: its text (case-insensitive) or its 1-based number; -1 if none.</summary>
        public static int MatchButton(IList<string> buttons, string answer)
        {
            string a = (answer ?? "").Trim();
            for (int i = 0; i < buttons.Count; i++)
                if (string.Equals(buttons[i]?.Trim(), a, StringComparison.OrdinalIgnoreCase)) return i;
            if (int.TryParse(a, out int n) && n >= 1 && n <= buttons.Count) return n - 1;
            if (buttons.Count == 1 && a.Length == 0) return 0;
            return -1;
        }
    }
}
