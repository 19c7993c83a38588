using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The app and the stand-ins keep process-wide state (the data folder, the app, the console): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartADMS.Tests
{
    // Every test run writes (database, settings, printers, outbox) into a fresh data folder of its own.
    static class TestDataFolder
    {
        [ModuleInitializer]
        internal static void Init()
        {
            string folder = Path.Combine(Path.GetTempPath(), "SmartADMS.Tests." + Environment.ProcessId);
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("SMARTADMS_DATA", folder);
        }
    }
}
