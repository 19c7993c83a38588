// Stand-in for ComponentOne Xamarin.Forms (C1.Xamarin.Forms.Core, .Input): LicenseManager keeps the key but accepts
// none, so the first control says once on the console that it is unlicensed, and works; C1ComboBox is a selection
// control the console can `pick` in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;

namespace C1.Xamarin.Forms.Core
{
    public static class LicenseManager
    {
        private static int warned;

        public static string Key { get; set; }

        /// <summary>No key is valid here: the first control to check says so once on the console.</summary>
        internal static void Check(string control)
        {
            if (System.Threading.Interlocked.Exchange(ref warned, 1) == 0)
                ConsoleScreen.Notify("ComponentOne: " + (string.IsNullOrEmpty(Key) ? "no licence key" : "the licence key is not valid") +
                                     "; " + control + " runs unlicensed");
        }
    }
}

namespace C1.Xamarin.Forms.Input
{
    public class C1ComboBox : View, IConsoleElement, IConsolePickable
    {
        private IEnumerable itemsSource;
        private readonly List<object> items = new List<object>();
        private int selectedIndex = -1;

        public C1ComboBox()
        {
            C1.Xamarin.Forms.Core.LicenseManager.Check(nameof(C1ComboBox));
        }

        public event EventHandler SelectedIndexChanged;

        public bool IsEditable { get; set; } = true;
        public string DisplayMemberPath { get; set; }
        public string SelectedValuePath { get; set; }
        public Color DropDownBackgroundColor { get; set; } = Color.Default;
        public Color TextColor { get; set; } = Color.Default;
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Start;

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                items.Clear();
                if (value != null)
                    foreach (object item in value)
                        items.Add(item);
                if (selectedIndex >= items.Count)
                    SelectedIndex = -1;
            }
        }

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                int index = value < -1 || value >= items.Count ? -1 : value;
                if (index == selectedIndex)
                    return;
                selectedIndex = index;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object SelectedItem
        {
            get => selectedIndex >= 0 ? items[selectedIndex] : null;
            set => SelectedIndex = items.IndexOf(value);
        }

        private string Display(object item)
        {
            if (item == null)
                return "";
            if (!string.IsNullOrEmpty(DisplayMemberPath))
            {
                PropertyInfo property = item.GetType().GetProperty(DisplayMemberPath);
                if (property != null)
                    return property.GetValue(item)?.ToString() ?? "";
            }
            return item.ToString();
        }

        string IConsoleElement.ConsoleKind => "ComboBox";

        string IConsoleElement.ConsoleText
        {
            get
            {
                var choices = new List<string>();
                for (int i = 0; i < items.Count; i++)
                    choices.Add(i + ":" + Display(items[i]));
                return (selectedIndex >= 0 ? Display(items[selectedIndex]) : "(none)") + " [" + string.Join(", ", choices) + "]";
            }
        }

        IList<string> IConsolePickable.ConsoleItems => items.ConvertAll(Display);

        void IConsolePickable.ConsolePick(int index) => SelectedIndex = index;
    }
}
