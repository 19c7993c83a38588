using System.IO;
using System.Linq;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartADMS.Tests.App
{
    // About (Settings toolbar) shows the device (devices.json beside the binaries); "Backup and
    // e-mail" mails the database and the settings to the outbox; a double tap on "Device type" with the PIN reads
    // them back; a double tap on "Device ID" with the PIN toggles debug mode. The PIN is the operator's.
    [Collection(PortalServer.Collection)]
    public class AboutTests
    {
        readonly PortalServer portal;

        public AboutTests(PortalServer portal) => this.portal = portal;

        [Fact]
        public void About_DeviceInfo_BackupMailed_Restored_DebugModeToggled()
        {
            using (var app = new AppSession(SyncedStart.Credentials(portal)))
            {
                try
                {
                    Assert.Contains("Project data synced successfully.", app.Do("tap Sync project data"));
                    app.Do("answer OK");

                    string about = app.Do("tap About");
                    Assert.StartsWith("== About ==", about);
                    Assert.Contains("[lblDeviceID] Label: 356938035643809", about);
                    Assert.Contains("[lblModel] Label: SM-G991U", about);
                    Assert.Contains("[lblManufacturer] Label: samsung", about);
                    Assert.Contains("[lblOperatingSystem] Label: 13", about);

                    Assert.Contains("e-mail to backup@mail.example: \"SmartAMMS Backup GULFCOAST-LOADER01\"", app.Do("tap Backup and e-mail"));
                    string mail = Directory.GetDirectories(Path.Combine(app.DataFolder, "outbox")).Single();
                    Assert.Contains("backup@mail.example", File.ReadAllText(Path.Combine(mail, "message.txt")));
                    string[] ini = File.ReadAllLines(Path.Combine(mail, "SmartADMS.ini"));
                    Assert.Contains("TenantID,GULFCOAST", ini);
                    Assert.Contains("OperatorPIN,2468", ini);
                    Assert.Contains("ProjectKey,11", ini);
                    using (var mailed = new SQLite.SQLiteConnection(Path.Combine(mail, "SmartADMS.db3"), SQLite.SQLiteOpenFlags.ReadOnly))
                        Assert.Equal(2, mailed.ExecuteScalar<int>("select count(*) from ProjectInfo"));

                    // the data cleared, then read back from the backup
                    app.Do("back");
                    app.Do("tap Clear application data");
                    app.Do("answer Yes");
                    Assert.Empty(ProjectInfoManager.GetProjectInfos());
                    Assert.Equal("", (string)SyncedStart.StoredSettings(app)["TenantID"]);

                    app.Do("tap About");
                    Assert.Contains("Enter PIN", app.Do("tap lblDeviceTypeLabel"));
                    // cleared, the operator PIN is blank
                    Assert.Contains("Are you sure you want to overwrite the application data?", app.Do("answer"));
                    app.Do("answer Yes");
                    Assert.Equal(2, ProjectInfoManager.GetProjectInfos().Count());
                    Assert.Equal(4, MaterialInfoManager.GetMaterialInfos().Count());
                    JObject settings = SyncedStart.StoredSettings(app);
                    Assert.Equal("GULFCOAST", (string)settings["TenantID"]);
                    Assert.Equal("2468", (string)settings["OperatorPIN"]);
                    Assert.Equal(11, (int)settings["ProjectKey"]);

                    // debug mode: on and off again with the operator PIN
                    app.Do("tap lblDeviceIDLabel");
                    Assert.Contains("Debug mode enabled", app.Do("answer 2468"));
                    app.Do("answer OK");
                    Assert.True(UnsavedSettings.DebugMode);
                    app.Do("tap lblDeviceIDLabel");
                    Assert.Contains("Debug mode not enabled", app.Do("answer 2468"));
                    app.Do("answer OK");
                    Assert.False(UnsavedSettings.DebugMode);
                }
                finally
                {
                    UnsavedSettings.DebugMode = false;
                }
            }
        }

        [Fact]
        public void DebugMode_WrongPin_IsRefused()
        {
            using (var app = new AppSession(SyncedStart.Credentials(portal)))
            {
                app.Do("tap About");
                app.Do("tap lblDeviceIDLabel");
                string refused = app.Do("answer 1234");
                Assert.Contains("-- dialog: Error --", refused);
                Assert.Contains("PIN is invalid.", refused);
                Assert.StartsWith("== About ==", app.Do("answer Close"));
                Assert.False(UnsavedSettings.DebugMode);
            }
        }
    }
}
