// Stands in for Xamarin.Forms' pages and navigation: Page, ContentPage, NavigationPage (a stack with
// Push/Pop/PopToRoot, Appearing/Disappearing, back button), the app-wide modal stack, ToolbarItem/MenuItem and
// DisplayAlert/DisplayActionSheet, which open a console dialog that waits for `answer`.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        void InsertPageBefore(Page page, Page before);
        void RemovePage(Page page);
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(FileImageSource), typeof(Page), null);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty BackgroundImageProperty = BindableProperty.Create(nameof(BackgroundImage), typeof(string), typeof(Page), null);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public FileImageSource Icon { get => (FileImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public string BackgroundImage { get => (string)GetValue(BackgroundImageProperty); set => SetValue(BackgroundImageProperty, value); }

        readonly ObservableCollection<ToolbarItem> toolbarItems = new ObservableCollection<ToolbarItem>();
        public IList<ToolbarItem> ToolbarItems => toolbarItems;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler LayoutChanged;

        internal bool HasAppeared { get; private set; }

        /// <summary>The navigation of the NavigationPage holding this page (set by it), else the app-level one.</summary>
        internal INavigation NavigationProxy { get; set; }

        public Page()
        {
            toolbarItems.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (ToolbarItem t in e.NewItems) OnChildAdded(t);
                if (e.OldItems != null) foreach (ToolbarItem t in e.OldItems) OnChildRemoved(t);
            };
        }

        internal override IEnumerable<Element> LogicalChildrenInternal => base.LogicalChildrenInternal.Concat(toolbarItems);

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;
        protected virtual void LayoutChildren(double x, double y, double width, double height) { }
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);
        protected override void OnParentSet() => base.OnParentSet();

        public void SendAppearing()
        {
            if (HasAppeared) return;
            HasAppeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
            (this as IPageContainer)?.CurrentChild?.SendAppearing();
        }

        public void SendDisappearing()
        {
            if (!HasAppeared) return;
            (this as IPageContainer)?.CurrentChild?.SendDisappearing();
            HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The back button: the page may handle it; otherwise the holder pops it.</summary>
        public bool SendBackButtonPressed()
        {
            var inner = (this as IPageContainer)?.CurrentChild;
            if (inner != null && inner.SendBackButtonPressed()) return true;
            return OnBackButtonPressed();
        }

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            var buttons = new List<string>();
            if (accept != null) buttons.Add(accept);
            if (cancel != null) buttons.Add(cancel);
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            ConsoleScreen.OpenDialog(new ConsoleDialog(title, message, buttons, answer =>
            {
                int i = ConsoleDialog.MatchButton(buttons, answer);
                if (i < 0 && accept != null) return false;     // an alert with one button closes on any answer
                tcs.TrySetResult(accept != null && i == 0);
                return true;
            }));
            return tcs.Task;
        }

        /// <summary>Answers with the chosen button's text (cancel or destruction included).</summary>
        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var all = new List<string>();
            if (destruction != null) all.Add(destruction);
            all.AddRange(buttons ?? new string[0]);
            if (cancel != null) all.Add(cancel);
            var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            ConsoleScreen.OpenDialog(new ConsoleDialog(title, null, all, answer =>
            {
                int i = ConsoleDialog.MatchButton(all, answer);
                if (i < 0) return false;
                tcs.TrySetResult(all[i]);
                return true;
            }));
            return tcs.Task;
        }
    }

    internal interface IPageContainer { Page CurrentChild { get; } }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => { var p = (ContentPage)b; p.OnChildRemoved((View)o); p.OnChildAdded((View)n); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        internal override IEnumerable<Element> LogicalChildrenInternal => base.LogicalChildrenInternal.Concat(Content == null ? new Element[0] : new Element[] { Content });
    }

    public class NavigationPage : Page, IPageContainer
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage), null);
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);

        readonly List<Page> stack = new List<Page>();
        readonly StackNavigation navigation;

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;

        public NavigationPage() { navigation = new StackNavigation(this); NavigationProxy = navigation; }
        public NavigationPage(Page root) : this() { Push(root); }

        public Page CurrentPage => stack.Count == 0 ? null : stack[stack.Count - 1];
        public Page RootPage => stack.Count == 0 ? null : stack[0];
        Page IPageContainer.CurrentChild => CurrentPage;
        internal IReadOnlyList<Page> Stack => stack;
        internal override IEnumerable<Element> LogicalChildrenInternal => base.LogicalChildrenInternal.Concat(stack);

        void Push(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (stack.Contains(page)) throw new InvalidOperationException("Page must not already be in the navigation stack.");
            stack.Add(page);
            page.NavigationProxy = navigation;
            OnChildAdded(page);
        }

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated)
        {
            var old = CurrentPage;
            bool visible = HasAppeared;
            if (visible) old?.SendDisappearing();
            Push(page);
            if (visible) page.SendAppearing();
            Pushed?.Invoke(this, new NavigationEventArgs(page));
            ConsoleScreen.Changed();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated)
        {
            if (stack.Count <= 1) return Task.FromResult<Page>(null);
            var page = CurrentPage;
            bool visible = HasAppeared;
            if (visible) page.SendDisappearing();
            stack.RemoveAt(stack.Count - 1);
            page.NavigationProxy = null;
            OnChildRemoved(page);
            if (visible) CurrentPage.SendAppearing();
            Popped?.Invoke(this, new NavigationEventArgs(page));
            ConsoleScreen.Changed();
            return Task.FromResult(page);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated)
        {
            if (stack.Count <= 1) return Task.CompletedTask;
            bool visible = HasAppeared;
            if (visible) CurrentPage.SendDisappearing();
            while (stack.Count > 1)
            {
                var page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                page.NavigationProxy = null;
                OnChildRemoved(page);
            }
            if (visible) CurrentPage.SendAppearing();
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(CurrentPage));
            ConsoleScreen.Changed();
            return Task.CompletedTask;
        }

        internal void Insert(Page page, Page before)
        {
            int i = stack.IndexOf(before);
            if (i < 0) throw new ArgumentException("before must be in the navigation stack");
            stack.Insert(i, page);
            page.NavigationProxy = navigation;
            OnChildAdded(page);
        }

        internal void Remove(Page page)
        {
            if (page == CurrentPage) { PopAsync(); return; }
            if (stack.Remove(page)) { page.NavigationProxy = null; OnChildRemoved(page); }
        }

        /// <summary>The back button on a NavigationPage pops its top page (after the page had its say).</summary>
        protected override bool OnBackButtonPressed()
        {
            if (stack.Count > 1) { PopAsync(); return true; }
            return base.OnBackButtonPressed();
        }

        sealed class StackNavigation : INavigation
        {
            readonly NavigationPage owner;
            public StackNavigation(NavigationPage owner) { this.owner = owner; }
            public IReadOnlyList<Page> NavigationStack => owner.stack.ToList();
            public IReadOnlyList<Page> ModalStack => Application.Current?.Navigation.ModalStack ?? new List<Page>();
            public Task PushAsync(Page page) => owner.PushAsync(page);
            public Task PushAsync(Page page, bool animated) => owner.PushAsync(page, animated);
            public Task<Page> PopAsync() => owner.PopAsync();
            public Task<Page> PopAsync(bool animated) => owner.PopAsync(animated);
            public Task PopToRootAsync() => owner.PopToRootAsync();
            public Task PopToRootAsync(bool animated) => owner.PopToRootAsync(animated);
            public Task PushModalAsync(Page page) => Application.Current.Navigation.PushModalAsync(page);
            public Task PushModalAsync(Page page, bool animated) => Application.Current.Navigation.PushModalAsync(page, animated);
            public Task<Page> PopModalAsync() => Application.Current.Navigation.PopModalAsync();
            public Task<Page> PopModalAsync(bool animated) => Application.Current.Navigation.PopModalAsync(animated);
            public void InsertPageBefore(Page page, Page before) => owner.Insert(page, before);
            public void RemovePage(Page page) => owner.Remove(page);
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page) { Page = page; }
        public Page Page { get; }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem), null);
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(FileImageSource), typeof(MenuItem), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem), null);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MenuItem), true);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public FileImageSource Icon { get => (FileImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public bool IsDestructive { get; set; }
        public event EventHandler Clicked;

        /// <summary>What a finger does: Clicked, then the command when it can run.</summary>
        public void Activate()
        {
            if (!IsEnabled) return;
            Clicked?.Invoke(this, EventArgs.Empty);
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItem() { }
        public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
        {
            Text = name; if (icon != null) Icon = icon; Order = order; Priority = priority;
            if (activated != null) Clicked += (s, e) => activated();
        }
        public string Name { get => Text; set => Text = value; }
        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }
    }

    public sealed class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;
        public Command(Action execute) : this(_ => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }
        public Command(Action<object> execute) { this.execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
        public Command(Action execute, Func<bool> canExecute) : this(_ => execute(), _ => canExecute()) { }
        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) { this.canExecute = canExecute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);
        public void Execute(object parameter) => execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Command<T> : ICommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;
        public Command(Action<T> execute, Func<T, bool> canExecute = null) { this.execute = execute; this.canExecute = canExecute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => canExecute == null || canExecute((T)parameter);
        public void Execute(object parameter) => execute((T)parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
