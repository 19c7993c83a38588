// Stands in for Xamarin.Forms' Android renderer: the text console. After each command it prints the top
// page (title, toolbar items, the visible elements in tree order, indented, `[x:Name] Kind: text`); the commands
// show/tap/type/toggle/pick/item/back/answer/scan/quit do what a finger does. The hooks for other stand-ins are
// described at the top of ConsoleHooks.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Xamarin.Forms
{
    public static partial class ConsoleScreen
    {
        static readonly object gate = new object();
        static readonly List<ConsoleDialog> dialogs = new List<ConsoleDialog>();
        static readonly List<string> notes = new List<string>();
        static Action<string> scanner;

        /// <summary>The callback `scan` feeds while a scanner is open (null when none).</summary>
        public static Action<string> Scanner { get => scanner; set => scanner = value; }

        /// <summary>Open dialogs, oldest first.</summary>
        public static IReadOnlyList<ConsoleDialog> Dialogs { get { lock (gate) return dialogs.ToList(); } }

        /// <summary>Shows a dialog; it stays open until its callback accepts an `answer` or CloseDialog is called.</summary>
        public static void OpenDialog(ConsoleDialog dialog)
        {
            lock (gate) { dialog.IsOpen = true; dialogs.Add(dialog); }
            Changed();
        }

        public static void CloseDialog(ConsoleDialog dialog)
        {
            lock (gate) { dialog.IsOpen = false; dialogs.Remove(dialog); }
            Changed();
        }

        /// <summary>A line printed above the next screen.</summary>
        public static void Notify(string text)
        {
            lock (gate) notes.Add(text);
        }

        /// <summary>Raised when the page stack or the dialogs change.</summary>
        public static event EventHandler ScreenChanged;
        internal static void Changed() => ScreenChanged?.Invoke(null, EventArgs.Empty);

        internal static bool WaitingForUser()
        {
            lock (gate) if (dialogs.Any(d => d.Blocking)) return true;
            return scanner != null || Application.Current?.TopPage is IConsoleScanner;
        }
    }
}
