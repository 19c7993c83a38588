// Stands in for Xamarin.Forms.Platform.Android's activities (FormsAppCompatActivity, FormsApplicationActivity): the
// head's MainActivity derives from one and calls LoadApplication(new App()). Loading starts the app on the console
// (ConsoleScreen.Start) and, when the console is interactive, reads commands from stdin on a thread of its own
// until `quit`, which finishes the activity.
using System;
using System.Threading;
using Android.App;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application application;
        Thread console;

        /// <summary>True once finished (the user quit or went back from the first page).</summary>
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        /// <summary>What the launcher calls to start the activity, as Android does: OnCreate, OnStart, OnResume.</summary>
        public void Launch(Bundle savedInstanceState = null)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        /// <summary>Shows the app: its first page appears on the console.</summary>
        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            ConsoleScreen.Quit += OnQuit;
            string first = ConsoleScreen.Start(application);
            if (!ConsoleScreen.Interactive) return;
            // a foreground thread: the process lives until the user quits
            console = new Thread(() => ConsoleScreen.RunInteractive(Console.In, Console.Out)) { Name = "console", IsBackground = false };
            console.Start();
        }

        void OnQuit(object sender, EventArgs e)
        {
            ConsoleScreen.Quit -= OnQuit;
            Finish();
        }

        static void MainThread(Action action) => Device.InvokeOnMainThreadAsync(action).Wait();

        /// <summary>The back key: what `back` does on the console.</summary>
        public virtual void OnBackPressed() => ConsoleScreen.Execute("back");

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            if (application != null) MainThread(application.SendSleep);
            OnPause();
            OnStop();
            OnDestroy();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }

    public class FormsApplicationActivity : FormsAppCompatActivity { }
}
