// Stands in for Xamarin.Forms' Application: Current, MainPage, Resources, Properties, the app-wide modal stack and
// the start/sleep/resume life cycle the Android activity drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        static Application current;
        Page mainPage;
        ResourceDictionary resources;
        readonly List<Page> modalStack = new List<Page>();

        public Application()
        {
            current = this;
            Navigation = new AppNavigation(this);
        }

        public static Application Current { get => current; set => current = value; }

        /// <summary>True once the platform has loaded the app (LoadApplication): from then on page changes raise Appearing.</summary>
        internal bool IsRunning { get; private set; }

        public INavigation Navigation { get; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (mainPage == value) return;
                var old = mainPage;
                if (IsRunning && modalStack.Count == 0) old?.SendDisappearing();
                if (old != null) OnChildRemoved(old);
                mainPage = value;
                OnChildAdded(value);
                if (IsRunning && modalStack.Count == 0) value.SendAppearing();
                OnPropertyChanged(nameof(MainPage));
                ConsoleScreen.Changed();
            }
        }

        public ResourceDictionary Resources
        {
            get => resources ?? (resources = new ResourceDictionary());
            set { resources = value; ApplyImplicitStyleAndResources(); }
        }
        internal override ResourceDictionary OwnResources => null;   // found through Application.Current by every element

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        public Task SavePropertiesAsync() => Task.CompletedTask;

        internal IReadOnlyList<Page> ModalStack => modalStack;

        internal override IEnumerable<Element> LogicalChildrenInternal
            => (mainPage == null ? Enumerable.Empty<Element>() : new Element[] { mainPage }).Concat(modalStack);

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        /// <summary>The platform starts the app: OnStart, then the top page appears.</summary>
        public void SendStart()
        {
            IsRunning = true;
            OnStart();
            if (modalStack.Count > 0) modalStack[modalStack.Count - 1].SendAppearing(); else mainPage?.SendAppearing();
        }
        /// <summary>The platform sends the app to the background (the activity pauses).</summary>
        public void SendSleep() => OnSleep();
        /// <summary>The platform brings the app back.</summary>
        public void SendResume() => OnResume();

        /// <summary>The page on top: the last modal page, else the main page.</summary>
        internal Page TopPage => modalStack.Count > 0 ? modalStack[modalStack.Count - 1] : mainPage;

        sealed class AppNavigation : INavigation
        {
            readonly Application app;
            public AppNavigation(Application app) { this.app = app; }

            public IReadOnlyList<Page> NavigationStack => app.mainPage is NavigationPage np ? np.Stack.ToList() : new List<Page> { app.mainPage };
            public IReadOnlyList<Page> ModalStack => app.modalStack.ToList();

            static Exception NotGlobal() => new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            public Task PushAsync(Page page) => throw NotGlobal();
            public Task PushAsync(Page page, bool animated) => throw NotGlobal();
            public Task<Page> PopAsync() => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
            public Task<Page> PopAsync(bool animated) => PopAsync();
            public Task PopToRootAsync() => throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
            public Task PopToRootAsync(bool animated) => PopToRootAsync();

            public Task PushModalAsync(Page page) => PushModalAsync(page, true);
            public Task PushModalAsync(Page page, bool animated)
            {
                if (page == null) throw new ArgumentNullException(nameof(page));
                var below = app.TopPage;
                if (app.IsRunning) below?.SendDisappearing();
                app.modalStack.Add(page);
                app.OnChildAdded(page);
                if (app.IsRunning) page.SendAppearing();
                ConsoleScreen.Changed();
                return Task.CompletedTask;
            }

            public Task<Page> PopModalAsync() => PopModalAsync(true);
            public Task<Page> PopModalAsync(bool animated)
            {
                if (app.modalStack.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
                var page = app.modalStack[app.modalStack.Count - 1];
                if (app.IsRunning) page.SendDisappearing();
                app.modalStack.RemoveAt(app.modalStack.Count - 1);
                app.OnChildRemoved(page);
                if (app.IsRunning) app.TopPage?.SendAppearing();
                ConsoleScreen.Changed();
                return Task.FromResult(page);
            }

            public void InsertPageBefore(Page page, Page before) => throw NotGlobal();
            public void RemovePage(Page page) => throw NotGlobal();
        }
    }
}
