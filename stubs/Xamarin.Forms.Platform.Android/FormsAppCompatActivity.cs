// Stands in for Xamarin.Forms.Platform.Android's activities (FormsAppCompatActivity, FormsApplicationActivity): the
// head's MainActivity derives from one and calls LoadApplication(new App()). Loading starts the app on the console
// (ConsoleScreen.Start) and, when the console is interactive, reads commands from stdin on a thread of its own
// until `quit`, which finishes the activity. The life-cycle (OnCreate ... OnDestroy) is Android.App.Activity's; the
// launcher (Android.App.ActivityThread) starts the head's MainLauncher activity.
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
        public override void OnBackPressed() => ConsoleScreen.Execute("back");

        /// <summary>Leaving: the page shown disappears (on pause, as Android's SendDisappearingEventOnPause does by
        /// default), the app goes to sleep, then the activity closes (OnPause, OnStop, OnDestroy).</summary>
        public override void Finish()
        {
            if (IsFinishing) return;
            if (application != null) MainThread(() => { application.MainPage?.SendDisappearing(); application.SendSleep(); });
            base.Finish();
        }
    }

    public class FormsApplicationActivity : FormsAppCompatActivity { }
}
