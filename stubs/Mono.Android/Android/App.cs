// Stands in for Android.App (Application, Activity, ActivityAttribute) and for the part of the Android runtime that
// starts an app: ActivityThread finds the activity marked [Activity(MainLauncher = true)] in the app's assembly and
// takes it through OnCreate, OnStart and OnResume, as the launcher icon does on a phone. The process entry that calls
// it is Launcher/AndroidProcess.cs, compiled into the head.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public class Application : Context
    {
        static readonly Application current = new Application();

        /// <summary>The application's global context.</summary>
        public static Context Context => current;

        public override Context ApplicationContext => current;
    }

    public class Activity : Context
    {
        public override Context ApplicationContext => Application.Context;

        /// <summary>True once Finish has been called.</summary>
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        /// <summary>The back key; by default it finishes the activity.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>Closes the activity: OnPause, OnStop, OnDestroy (once).</summary>
        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            OnPause();
            OnStop();
            OnDestroy();
        }

        internal void PerformLaunch(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        /// <summary>The activity the launcher starts.</summary>
        public bool MainLauncher { get; set; }
    }

    public static class ActivityThread
    {
        /// <summary>The activity class marked MainLauncher in the assembly; throws unless there is exactly one.</summary>
        public static Type FindMainLauncher(Assembly assembly)
        {
            var launchers = assembly.GetTypes()
                .Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                .ToList();
            if (launchers.Count != 1)
                throw new InvalidOperationException(launchers.Count == 0
                    ? "No activity in " + assembly.GetName().Name + " is marked [Activity(MainLauncher = true)]"
                    : "More than one activity is marked MainLauncher: " + string.Join(", ", launchers.Select(t => t.FullName)));
            return launchers[0];
        }

        /// <summary>Creates the MainLauncher activity of the assembly and starts it (OnCreate, OnStart, OnResume).</summary>
        public static Activity Launch(Assembly assembly, Bundle savedInstanceState = null)
        {
            var activity = (Activity)Activator.CreateInstance(FindMainLauncher(assembly));
            activity.PerformLaunch(savedInstanceState);
            return activity;
        }

        /// <summary>The process entry: launches the app's MainLauncher activity. The process lives on while the app's
        /// foreground threads (the console) run.</summary>
        public static int Main(Assembly assembly, string[] args)
        {
            try
            {
                Launch(assembly);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The app stopped: " + (e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e));
                return 1;
            }
        }
    }
}
