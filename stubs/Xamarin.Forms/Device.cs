// Stands in for Xamarin.Forms' Device (on Android), DependencyService (with [assembly: Dependency] discovery) and
// MessagingCenter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        public const string macOS = "macOS";
        public const string GTK = "GTK";
        public const string Tizen = "Tizen";
        public const string WPF = "WPF";

        public static string RuntimePlatform => Android;

        /// <summary>Phone, unless SMARTADMS_IDIOM says Tablet.</summary>
        public static TargetIdiom Idiom { get; set; } =
            string.Equals(Environment.GetEnvironmentVariable("SMARTADMS_IDIOM"), "Tablet", StringComparison.OrdinalIgnoreCase) ? TargetIdiom.Tablet : TargetIdiom.Phone;

        public static void BeginInvokeOnMainThread(Action action) => MainThread.Enqueue(action);

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            if (MainThread.IsMainThread) { action(); return Task.CompletedTask; }
            var tcs = new TaskCompletionSource<bool>();
            MainThread.Enqueue(() => { try { action(); tcs.SetResult(true); } catch (Exception e) { tcs.SetException(e); } });
            return tcs.Task;
        }

        public static bool IsInvokeRequired => !MainThread.IsMainThread;

        /// <summary>Calls back on the main thread every interval for as long as the callback returns true.</summary>
        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainThread.Enqueue(() =>
            {
                bool again;
                try { again = callback(); }
                catch { timer.Dispose(); throw; }
                if (again) timer.Change(interval, Timeout.InfiniteTimeSpan); else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>Android's sizes for the named font sizes (sp).</summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public static double GetNamedSize(NamedSize size, Type targetElementType) => GetNamedSize(size, targetElementType, false);
        public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType(), false);

        /// <summary>Android would hand the URI to another app; here the console says what was opened.</summary>
        public static void OpenUri(Uri uri) => ConsoleScreen.Notify("open " + uri);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        internal Type Implementor { get; }
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    public static class DependencyService
    {
        static readonly object gate = new object();
        static readonly List<Type> implementors = new List<Type>();
        static readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public static void Register<T>() where T : class => Register(typeof(T));
        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (gate) { implementors.Add(typeof(TImpl)); aliases[typeof(T)] = typeof(TImpl); }
        }
        static readonly Dictionary<Type, Type> aliases = new Dictionary<Type, Type>();

        static void Register(Type t) { lock (gate) if (!implementors.Contains(t)) implementors.Add(t); }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (gate) { singletons[typeof(T)] = instance; }
        }

        /// <summary>Reads [assembly: Dependency(typeof(T))] from the given assemblies (Forms.Init passes the loaded ones).</summary>
        internal static void Scan(IEnumerable<Assembly> assemblies)
        {
            lock (gate)
            {
                foreach (var a in assemblies)
                {
                    if (!scanned.Add(a) || a.IsDynamic) continue;
                    IEnumerable<DependencyAttribute> attrs;
                    try { attrs = a.GetCustomAttributes<DependencyAttribute>().ToList(); }
                    catch (Exception) { continue; }
                    foreach (var d in attrs) Register(d.Implementor);
                }
            }
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (gate)
            {
                if (!Internals.Registrar.IsInitialized) Scan(AppDomain.CurrentDomain.GetAssemblies());
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && singletons.TryGetValue(typeof(T), out var existing)) return (T)existing;
                Type impl = aliases.TryGetValue(typeof(T), out var a) ? a : implementors.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (impl == null) return null;
                var instance = (T)Activator.CreateInstance(impl, nonPublic: true);
                if (fetchTarget == DependencyFetchTarget.GlobalInstance) singletons[typeof(T)] = instance;
                return instance;
            }
        }

        public static T Resolve<T>(DependencyFetchTarget fallbackFetchTarget = DependencyFetchTarget.GlobalInstance) where T : class => Get<T>(fallbackFetchTarget);
    }

    public static class MessagingCenter
    {
        sealed class Sub { public WeakReference Subscriber; public string Message; public Type SenderType; public Type ArgsType; public Action<object, object> Callback; public object Source; }
        static readonly List<Sub> subs = new List<Sub>();

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
        { lock (subs) subs.Add(new Sub { Subscriber = new WeakReference(subscriber), Message = message, SenderType = typeof(TSender), ArgsType = typeof(TArgs), Callback = (s, a) => callback((TSender)s, (TArgs)a), Source = source }); }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
        { lock (subs) subs.Add(new Sub { Subscriber = new WeakReference(subscriber), Message = message, SenderType = typeof(TSender), Callback = (s, a) => callback((TSender)s), Source = source }); }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class => Deliver(sender, message, typeof(TArgs), args);
        public static void Send<TSender>(TSender sender, string message) where TSender : class => Deliver(sender, message, null, null);

        static void Deliver(object sender, string message, Type argsType, object args)
        {
            List<Sub> targets;
            lock (subs)
            {
                subs.RemoveAll(s => !s.Subscriber.IsAlive);
                targets = subs.Where(s => s.Message == message && s.ArgsType == argsType && s.SenderType.IsInstanceOfType(sender) && (s.Source == null || s.Source == sender)).ToList();
            }
            foreach (var t in targets) t.Callback(sender, args);
        }

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
        { lock (subs) subs.RemoveAll(s => s.Subscriber.Target == subscriber && s.Message == message && s.SenderType == typeof(TSender) && s.ArgsType == typeof(TArgs)); }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        { lock (subs) subs.RemoveAll(s => s.Subscriber.Target == subscriber && s.Message == message && s.SenderType == typeof(TSender) && s.ArgsType == null); }
    }
}
