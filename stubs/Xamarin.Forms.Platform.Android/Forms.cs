// Stands in for Xamarin.Forms.Forms (Init on Android) and Xamarin.FormsMaps (Init): Init registers the
// [assembly: Dependency] implementors of the app's assemblies with DependencyService, as Forms.Init does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle) => Init(activity, bundle, null);

        public static void Init(Context activity, Bundle bundle, Assembly resourceAssembly)
        {
            Context = activity;
            var assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            // the head's references (the app, the plugins) may not be loaded yet: load them so their attributes are seen
            foreach (var root in new[] { Assembly.GetEntryAssembly(), activity?.GetType().Assembly, resourceAssembly }.Where(a => a != null).Distinct())
            {
                if (!assemblies.Contains(root)) assemblies.Add(root);
                foreach (var name in root.GetReferencedAssemblies())
                {
                    try { var a = Assembly.Load(name); if (!assemblies.Contains(a)) assemblies.Add(a); }
                    catch (Exception) { }
                }
            }
            Internals.Registrar.RegisterAll(assemblies.ToArray());
            IsInitialized = true;
        }
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(Activity activity, Bundle bundle) { IsInitialized = true; }
    }
}
