using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Xamarin.Forms;

namespace SmartADMS.Tests
{
    // Starts the app as Android does (the launcher starts the head's MainLauncher activity) on a fresh data folder,
    // and drives it with the console commands. One session at a time: the test assembly runs its tests
    // one after another (TestDataFolder.cs).
    public sealed class AppSession : IDisposable
    {
        readonly string previousData;

        public AppSession(IDictionary<string, object> settings = null)
        {
            previousData = Environment.GetEnvironmentVariable("SMARTADMS_DATA");
            DataFolder = Path.Combine(Path.GetTempPath(), "SmartADMS.App." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("SMARTADMS_DATA", DataFolder);
            if (settings != null)
                File.WriteAllText(Path.Combine(DataFolder, "settings.json"), Newtonsoft.Json.JsonConvert.SerializeObject(settings));
            Activity = ActivityThread.Launch(typeof(com.alvitra.SmartADMS.Droid.MainActivity).Assembly);
            Screen = ConsoleScreen.Render();
        }

        public string DataFolder { get; }
        public Activity Activity { get; }
        /// <summary>The screen as last printed.</summary>
        public string Screen { get; private set; }

        public string Do(string command) => Screen = ConsoleScreen.Execute(command);

        public void Dispose()
        {
            try { Activity.Finish(); }
            finally { Environment.SetEnvironmentVariable("SMARTADMS_DATA", previousData); }
        }
    }
}
