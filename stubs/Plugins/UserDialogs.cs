// Stand-in for Acr.UserDialogs: Loading shows its title on the console while it is open; alerts, confirmations,
// prompts and action sheets are console dialogs answered with `answer <text>` (a button's text or number; a prompt
// takes free text, or its cancel text to cancel).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum InputType
    {
        Default,
        Password,
    }

    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None,
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
        public string Value => Text;
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null, string itemIcon = null)
        {
            Text = text;
            Action = action;
            ItemIcon = itemIcon;
        }

        public string Text { get; }
        public Action Action { get; }
        public string ItemIcon { get; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public string ItemIcon { get; set; }
        public ActionSheetOption Cancel { get; set; }
        public IList<ActionSheetOption> Options { get; } = new List<ActionSheetOption>();

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig Add(string text, Action action = null, string icon = null)
        {
            Options.Add(new ActionSheetOption(text, action, icon ?? ItemIcon));
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null, string icon = null)
        {
            Cancel = new ActionSheetOption(text ?? "Cancel", action, icon);
            return this;
        }
    }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        void Show();
        void Hide();
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        Task AlertAsync(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default);
        IDisposable ActionSheet(ActionSheetConfig config);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();
    }

    internal sealed class ConsoleUserDialogs : IUserDialogs
    {
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog(title);
            if (show)
                dialog.Show();
            return dialog;
        }

        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var buttons = new List<string> { okText ?? "Ok" };
            ConsoleScreen.OpenDialog(new ConsoleDialog(title, message, buttons, answer =>
            {
                if (ConsoleDialog.MatchButton(buttons, answer) < 0)
                    return false;
                done.TrySetResult(true);
                return true;
            }));
            return done.Task;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var buttons = new List<string> { okText ?? "Ok", cancelText ?? "Cancel" };
            ConsoleScreen.OpenDialog(new ConsoleDialog(title, message, buttons, answer =>
            {
                int chosen = ConsoleDialog.MatchButton(buttons, answer);
                if (chosen < 0)
                    return false;
                done.TrySetResult(chosen == 0);
                return true;
            }));
            return done.Task;
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default)
        {
            var done = new TaskCompletionSource<PromptResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            string cancel = cancelText ?? "Cancel";
            var dialog = new ConsoleDialog(title, message, null, answer =>
            {
                string text = answer ?? "";
                bool cancelled = string.Equals(text.Trim(), cancel.Trim(), StringComparison.OrdinalIgnoreCase);
                done.TrySetResult(new PromptResult(!cancelled, cancelled ? "" : text));
                return true;
            })
            {
                AcceptsText = true,
                Placeholder = (string.IsNullOrEmpty(placeholder) ? "" : placeholder + "; ") +
                              (inputType == InputType.Password ? "hidden; " : "") +
                              (okText ?? "Ok") + " with any text, \"" + cancel + "\" cancels",
            };
            ConsoleScreen.OpenDialog(dialog);
            return done.Task;
        }

        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            var options = config.Options.ToList();
            if (config.Cancel != null)
                options.Add(config.Cancel);
            var buttons = options.Select(o => o.Text).ToList();
            var dialog = new ConsoleDialog(config.Title, null, buttons, answer =>
            {
                int chosen = ConsoleDialog.MatchButton(buttons, answer);
                if (chosen < 0)
                    return false;
                options[chosen].Action?.Invoke();
                return true;
            });
            ConsoleScreen.OpenDialog(dialog);
            return new Closer(dialog);
        }

        private sealed class Closer : IDisposable
        {
            private readonly ConsoleDialog dialog;

            public Closer(ConsoleDialog dialog)
            {
                this.dialog = dialog;
            }

            public void Dispose()
            {
                if (dialog.IsOpen)
                    ConsoleScreen.CloseDialog(dialog);
            }
        }

        /// <summary>The spinner: shown (not blocking) with its title while open.</summary>
        private sealed class ProgressDialog : IProgressDialog
        {
            private readonly object gate = new object();
            private ConsoleDialog dialog;
            private string title;

            public ProgressDialog(string title)
            {
                this.title = title ?? "";
            }

            public string Title
            {
                get { lock (gate) return title; }
                set
                {
                    lock (gate)
                    {
                        title = value ?? "";
                        if (dialog != null)
                            dialog.Message = title;
                    }
                }
            }

            public void Show()
            {
                lock (gate)
                {
                    if (dialog != null)
                        return;
                    dialog = new ConsoleDialog("Loading", title, null, null) { Blocking = false };
                }
                ConsoleScreen.OpenDialog(dialog);
            }

            public void Hide()
            {
                ConsoleDialog open;
                lock (gate)
                {
                    open = dialog;
                    dialog = null;
                }
                if (open != null)
                    ConsoleScreen.CloseDialog(open);
            }

            public void Dispose() => Hide();
        }
    }
}
