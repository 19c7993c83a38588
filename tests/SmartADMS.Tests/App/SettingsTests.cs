using System.Collections.Generic;
using Xunit;

namespace SmartADMS.Tests.App
{
    // Credentials and options entered on the Settings page are stored (Plugin.Settings: <data>/settings.json).
    [Collection(PortalServer.Collection)]
    public class SettingsTests
    {
        readonly PortalServer portal;

        public SettingsTests(PortalServer portal) { this.portal = portal; }

        [Fact]
        public void CredentialsAndOptions_AreStored()
        {
            using (var app = new AppSession(new Dictionary<string, object> { ["TenantID"] = "OLDTENANT", ["ProjectKey"] = 11 }))
            {
                app.Do("type entryTenantID gulfcoast");
                app.Do("type entryTenantPIN 4711");
                app.Do("type entryOperatorID loader01");
                app.Do("type entryOperatorPIN 2468");
                app.Do("toggle Real-time ticket upload");
                app.Do("toggle Print ticket");
                app.Do("type \"Number of copies\" 2");
                app.Do("pick \"App font size\" Large");
                string screen = app.Do("pick cbxPrinterType Rongta");
                Assert.Contains("[cbxPrinterType] ComboBox: Rongta", screen);

                var stored = SyncedStart.StoredSettings(app);
                Assert.Equal("GULFCOAST", (string)stored["TenantID"]);   // upper-cased
                Assert.Equal("4711", (string)stored["TenantPIN"]);
                Assert.Equal("LOADER01", (string)stored["OperatorID"]);
                Assert.Equal("2468", (string)stored["OperatorPIN"]);
                Assert.Equal(0, (int)stored["ProjectKey"]);              // other credentials: the project is chosen again
                Assert.True((bool)stored["RealTimeTicketUpload"]);
                Assert.True((bool)stored["PrintTickets"]);
                Assert.Equal(2, (int)stored["NumberOfCopies"]);
                Assert.Equal(3, (int)stored["AppFontSize"]);             // Large
                Assert.Equal(2, (int)stored["PrinterType"]);             // Rongta
            }
        }

        [Fact]
        public void SameTenantTypedAgain_KeepsTheProject()
        {
            using (var app = new AppSession(new Dictionary<string, object> { ["TenantID"] = "GULFCOAST", ["ProjectKey"] = 11 }))
            {
                app.Do("type entryTenantID gulfcoast");
                Assert.Equal(11, (int)SyncedStart.StoredSettings(app)["ProjectKey"]);
            }
        }

        [Fact]
        public void LockedSettings_AskTheOperatorPin()
        {
            using (var app = SyncedStart.Start(portal))
            {
                app.Do("tap Settings");
                app.Do("toggle Lock settings");
                Assert.True((bool)SyncedStart.StoredSettings(app)["LockSettings"]);
                app.Do("back");

                string screen = app.Do("tap Settings");
                Assert.Contains("Enter PIN", screen);
                screen = app.Do("answer 1234");
                Assert.Contains("PIN is invalid", screen);
                Assert.StartsWith("== Smart AMMS ==", app.Do("answer Close"));

                app.Do("tap Settings");
                Assert.StartsWith("== Settings ==", app.Do("answer " + SyncedStart.OperatorPIN));
            }
        }
    }
}
