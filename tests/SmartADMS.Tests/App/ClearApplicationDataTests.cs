using System;
using com.alvitra.SmartADMS.Managers;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartADMS.Tests.App
{
    // "Clear application data" on the Settings page, confirmed, empties the synced tables and resets
    // the credentials and options; it is refused while a ticket is still unsent.
    [Collection(PortalServer.Collection)]
    public class ClearApplicationDataTests : IDisposable
    {
        readonly PortalServer portal;
        readonly string previousGps = Environment.GetEnvironmentVariable("SMARTADMS_GPS");

        public ClearApplicationDataTests(PortalServer portal)
        {
            this.portal = portal;
            Environment.SetEnvironmentVariable("SMARTADMS_GPS", "30.1766,-85.8055");
        }

        public void Dispose() => Environment.SetEnvironmentVariable("SMARTADMS_GPS", previousGps);

        AppSession StartSynced()
        {
            var app = new AppSession(SyncedStart.Credentials(portal));
            Assert.Contains("Project data synced successfully.", app.Do("tap Sync project data"));
            app.Do("answer OK");
            return app;
        }

        [Fact]
        public void ClearApplicationData_Confirmed_EmptiesTablesAndResetsSettings()
        {
            using (var app = StartSynced())
            {
                Assert.NotEmpty(TruckManager.GetTrucks());
                Assert.Contains("Are you sure you want to clear the configuration and application data?", app.Do("tap Clear application data"));
                string cleared = app.Do("answer Yes");
                Assert.Contains("[entryTenantID] Entry: (Tenant ID)", cleared);
                Assert.Contains("[entryOperatorPIN] Entry: (Operator PIN)", cleared);

                Assert.Empty(ProjectInfoManager.GetProjectInfos());
                Assert.Empty(MaterialInfoManager.GetMaterialInfos());
                Assert.Empty(DisposalInfoManager.GetDisposalInfos());
                Assert.Empty(TruckManager.GetTrucks());
                Assert.Empty(HaulerManager.GetHaulers());
                JObject settings = SyncedStart.StoredSettings(app);
                Assert.Equal("", (string)settings["TenantID"]);
                Assert.Equal("", (string)settings["OperatorPIN"]);
                Assert.Equal("L", (string)settings["DeviceType"]);
                Assert.False((bool)settings["TrackDevice"]);
            }
        }

        [Fact]
        public void ClearApplicationData_WithAnUnsentTicket_IsRefused()
        {
            using (var app = StartSynced())
            {
                app.Do("back");
                app.Do("tap AMMS Ticket");
                app.Do("type entryTruckNum 1207");
                app.Do("tap sloDebrisTypeInside");
                app.Do("tap Vegetative");
                app.Do("type entryQuantity 30");
                Assert.Contains("[lblSendTicketsNumber] Label: (1)", app.Do("tap Save"));

                app.Do("tap Settings");
                app.Do("tap Clear application data");
                string refused = app.Do("answer Yes");
                Assert.Contains("[lblMessage] Label: Cannot change until all tickets are synced.", refused);
                Assert.StartsWith("== Settings ==", app.Do("tap Close"));

                Assert.Equal("GULFCOAST", (string)SyncedStart.StoredSettings(app)["TenantID"]);
                Assert.Single(ADMSTicketManager.GetADMSTickets());
                Assert.NotEmpty(ProjectInfoManager.GetProjectInfos());
            }
        }
    }
}
