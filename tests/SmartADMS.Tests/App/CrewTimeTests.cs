using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Droid;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Xunit;
using SmartApp = com.alvitra.SmartADMS.App;

namespace SmartADMS.Tests.App
{
    // The whole crew clocked in and out from the main page (GPS fix, tracking rows,
    // background points while clocked in), and individual crew time for personnel and equipment on ClockInOutView.
    public class CrewTimeTests : IClassFixture<PortalServer>, IDisposable
    {
        const string Fix = "30.2431,-85.6512";

        readonly PortalServer portal;
        readonly string previousGps = Environment.GetEnvironmentVariable("SMARTADMS_GPS");

        public CrewTimeTests(PortalServer portal)
        {
            this.portal = portal;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SMARTADMS_GPS", previousGps);
            SmartApp.backgroundlocation?.StopLogging();
        }

        // First start, credentials given (and options switched on the Settings page), project data synced: the main page.
        AppSession StartSynced(params string[] switches)
        {
            var app = new AppSession(SyncedStart.Credentials(portal));
            foreach (string name in switches)
                app.Do("toggle " + name);
            Assert.Contains("Project data synced successfully.", app.Do("tap Sync project data"));
            app.Do("answer OK");
            Assert.Contains("[lblTrackCrewTimeStatus] Label: Clocked out", app.Do("back"));
            return app;
        }

        static void WaitFor(Func<bool> condition, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void CrewClockInOut_TracksWithGpsAndInBackground()
        {
            using (var app = StartSynced())
            {
                Environment.SetEnvironmentVariable("SMARTADMS_GPS", Fix);
                Assert.Contains("Are you sure you want to clock in?", app.Do("tap Crew status"));
                Assert.Contains("[lblTrackCrewTimeStatus] Label: Clocked in", app.Do("answer Yes"));
                Assert.True(Settings.CrewClockedIn);
                Assert.True(BackgroundLocation.IsLogging);
                DeviceTracking clockin = Assert.Single(DeviceTrackingManager.GetDeviceTrackings());
                Assert.Equal("C", clockin.TrackingType);
                Assert.Equal(30.2431m, clockin.Latitude);
                Assert.True(clockin.Synced);
                Assert.Contains("POST /v1/devices/adms/tracking -> 200 [GULFCOAST@LOADER01] 0 Tracking C at 30.2431,-85.6512", portal.Output);

                // The background service logs a point every 15 minutes and none in the first minute after clocking in:
                // a clock-in two minutes back and a half-second interval stand in for the wait.
                Settings.CrewStatusDateTime = DateTime.Now.AddMinutes(-2);
                SmartApp.backgroundlocation.StartLogging(500, 0).Wait();
                WaitFor(() => DeviceTrackingManager.GetDeviceTrackings().Any(t => t.TrackingType == "T" && t.Synced), "a background point");
                WaitFor(() => portal.Output.Contains("Tracking T at 30.2431,-85.6512"), "the portal to receive it");

                Assert.Contains("Are you sure you want to clock out?", app.Do("tap Crew status"));
                Assert.Contains("[lblTrackCrewTimeStatus] Label: Clocked out", app.Do("answer Yes"));
                Assert.False(BackgroundLocation.IsLogging);
                Assert.Equal("O", DeviceTrackingManager.GetLastDeviceTrackingByTrackingType("O").TrackingType);
                Assert.Contains("Tracking O at 30.2431,-85.6512", portal.Output);
            }
        }

        [Fact]
        public void CrewClockIn_WithoutGpsFix_IsRefused()
        {
            using (var app = StartSynced())
            {
                Environment.SetEnvironmentVariable("SMARTADMS_GPS", null);
                app.Do("tap Crew status");
                string screen = app.Do("answer Yes");
                Assert.Contains("-- dialog: Error --", screen);
                Assert.Contains("GPS is not available or is disabled.", screen);
                Assert.Contains("[lblTrackCrewTimeStatus] Label: Clocked out", app.Do("answer OK"));
                Assert.False(Settings.CrewClockedIn);
                Assert.Empty(DeviceTrackingManager.GetDeviceTrackings());
            }
        }

        [Fact]
        public void IndividualCrewTime_PersonnelAndEquipment_ClockedInAndOut()
        {
            using (var app = StartSynced("Individual crew time"))
            {
                Environment.SetEnvironmentVariable("SMARTADMS_GPS", Fix);
                Assert.StartsWith("== Crew status ==", app.Do("tap Crew status"));

                // personnel by scanned badge, equipment by typed ID and from the pick list
                app.Do("tap Scan");
                Assert.Contains("1051 | Maria Alvarez", app.Do("scan 1051"));
                app.Do("tap Equipment");
                app.Do("type entryIDNum KB-320");
                Assert.Contains("[0] Image: ic_launcher_trucklist.png | KB-320", app.Do("tap butAdd"));
                Assert.StartsWith("== Equipment ==", app.Do("tap butAdd"));
                Assert.Contains("[1] Image: ic_launcher_trucklist.png | SKID-14", app.Do("item listMain 1"));

                // details: the portrait is downloaded and kept with the person
                app.Do("tap Personnel");
                app.Do("item listMain 0");
                string details = app.Do("answer Details");
                Assert.Contains("[lblName] Label: Maria Alvarez", details);
                Assert.Contains("[imageMain] Image: stream", details);
                Assert.Contains("GET /v1/fieldtime/personnel/51/image -> 200", portal.Output);
                Assert.NotEmpty(PersonnelManager.GetPersonnelByPersonnelID(1051).ImageData);
                app.Do("back");

                app.Do("tap Clock in");
                Assert.Contains("[butClockInOut] Button: Clock out", app.Do("answer Yes"));
                var clockedin = FieldTimeManager.GetFieldTimes().ToList();
                Assert.Equal(new[] { "P 1051", "E KB-320", "E SKID-14" }, clockedin.Select(f => f.TimeType + " " + (f.PersonnelID?.ToString() ?? f.EquipmentID)));
                Assert.All(clockedin, f => { Assert.True(f.Synced); Assert.Null(f.Hours); Assert.Equal(11, f.ProjectKey); Assert.Equal(30.2431m, f.Latitude); });

                app.Do("tap Clock out");
                Assert.Contains("[listMain] ListView: 0 row(s)", app.Do("answer Yes"));
                var clockedout = FieldTimeManager.GetFieldTimes().Skip(3).ToList();
                Assert.Equal(3, clockedout.Count);
                Assert.All(clockedout, f => { Assert.True(f.Synced); Assert.True(f.Hours >= 0); });
                Assert.Equal(6, portal.Output.Split('\n').Count(l => l.Contains("POST /v1/fieldtime -> 200 [GULFCOAST@LOADER01] 0 Field time")));
                Assert.Empty(SmartApp.GetCheckedInPersonnnel());
            }
        }

        [Fact]
        public void ClockOut_WithTheEquipmentTabOpen_KeepsShowingEquipment()
        {
            using (var app = StartSynced("Individual crew time"))
            {
                Environment.SetEnvironmentVariable("SMARTADMS_GPS", Fix);
                Settings.PreservePersonnelOnClockOut = true;
                app.Do("tap Crew status");
                app.Do("tap Scan");
                app.Do("scan 1051");
                app.Do("tap Clock in");
                app.Do("answer Yes");

                app.Do("tap Equipment");
                app.Do("tap Clock out");
                Assert.Contains("[listMain] ListView: 0 row(s)", app.Do("answer Yes"));
                Assert.Contains("1051 | Maria Alvarez", app.Do("tap Personnel"));
            }
        }
    }
}
