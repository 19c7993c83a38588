using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartADMS.Tests.App
{
    // Steps several app tests share: the portal's seed credentials (stubs/Portal/portal-data.json), a start that has
    // synced the project data through the Settings page and is back on the main page, the settings as stored, and
    // waiting for a line of the portal's log (it logs a request once it has answered it).
    static class SyncedStart
    {
        public const string TenantID = "GULFCOAST", TenantPIN = "4711", OperatorID = "LOADER01", OperatorPIN = "2468";

        public static Dictionary<string, object> Credentials(PortalServer portal) => new Dictionary<string, object>
        {
            ["RestURL"] = portal.BaseUrl,
            ["TenantID"] = TenantID,
            ["TenantPIN"] = TenantPIN,
            ["OperatorID"] = OperatorID,
            ["OperatorPIN"] = OperatorPIN,
        };

        /// <summary>Starts with the credentials set (first screen: Settings), syncs, and goes back to the main page.</summary>
        public static AppSession Start(PortalServer portal)
        {
            var app = new AppSession(Credentials(portal));
            try
            {
                Assert.StartsWith("== Settings ==", app.Screen);
                Assert.Contains("Project data synced successfully.", app.Do("tap Sync project data"));
                app.Do("answer OK");
                Assert.StartsWith("== Smart AMMS ==", app.Do("back"));
                return app;
            }
            catch
            {
                app.Dispose();
                throw;
            }
        }

        /// <summary>The portal's seed data (portal-data.json beside it).</summary>
        public static JObject PortalData() => JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "portal-data.json")));

        public static JObject StoredSettings(AppSession app) => JObject.Parse(File.ReadAllText(Path.Combine(app.DataFolder, "settings.json")));

        /// <summary>Waits for a line the portal logs after <paramref name="since"/> (a length of its Output).</summary>
        public static void WaitForLog(PortalServer portal, int since, string text)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (portal.Output.IndexOf(text, since, StringComparison.Ordinal) < 0)
            {
                if (DateTime.UtcNow > deadline)
                    Assert.Fail($"The portal did not log \"{text}\":\n{portal.Output.Substring(since)}");
                Thread.Sleep(50);
            }
        }
    }
}
