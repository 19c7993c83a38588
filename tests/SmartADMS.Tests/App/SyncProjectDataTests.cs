using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using com.alvitra.SmartADMS.Managers;
using Xunit;

namespace SmartADMS.Tests.App
{
    // "Sync project data" on the Settings page activates the device (GET /v1/devices/adms) and downloads the
    // projects, materials, disposal sites, trucks, haulers, personnel and equipment into the database.
    [Collection(PortalServer.Collection)]
    public class SyncProjectDataTests
    {
        readonly PortalServer portal;

        public SyncProjectDataTests(PortalServer portal) { this.portal = portal; }

        [Fact]
        public void Sync_ActivatesDeviceAndFillsDatabase()
        {
            using (var app = SyncedStart.Start(portal))
            {
                var stored = SyncedStart.StoredSettings(app);
                Assert.Equal("L", (string)stored["DeviceType"]);
                Assert.Equal(11, (int)stored["ProjectKey"]);             // the first project when none was chosen
                Assert.Equal("ROE #", (string)stored["ID1Label"]);
                Assert.True((bool)stored["TrackDevice"]);

                var seed = SyncedStart.PortalData();
                Assert.Equal(Keys(seed, "Projects", "ProjectKey"), ProjectInfoManager.GetProjectInfos().Select(p => p.ProjectKey).OrderBy(k => k));
                Assert.Equal("Receipt", ProjectInfoManager.GetProjectInfos().Single(p => p.ProjectKey == 12).LoadTicketType);
                Assert.Equal(Keys(seed, "Materials", "MaterialKey"), MaterialInfoManager.GetMaterialInfos().Select(m => m.MaterialKey).OrderBy(k => k));
                Assert.Equal(Keys(seed, "Disposals", "LocationKey"), DisposalInfoManager.GetDisposalInfos().Select(d => d.DisposalKey).OrderBy(k => k));
                Assert.Contains(DisposalInfoManager.GetDisposalInfos(), d => d.DisposalKey == 21 && d.DisposalName == "Steelfield Landfill");
                Assert.Equal(Keys(seed, "Trucks", "TruckKey"), TruckManager.GetTrucks().Select(t => t.TruckKey).OrderBy(k => k));
                Assert.Contains(TruckManager.GetTrucks(), t => t.TruckID == "PH-101" && t.ContractorKey == 31);
                Assert.Equal(Keys(seed, "Contractors", "ContractorKey"), HaulerManager.GetHaulers().Select(h => h.ContractorKey).OrderBy(k => k));
                Assert.Equal(Keys(seed, "Personnel", "PersonnelKey"), PersonnelManager.GetPersonnels().Select(p => p.PersonnelKey).OrderBy(k => k));
                Assert.Contains(PersonnelManager.GetPersonnels(), p => p.PersonnelID == 1051 && p.Name == "Maria Alvarez");
                Assert.Equal(Keys(seed, "Equipment", "EquipmentKey"), EquipmentManager.GetEquipments().Select(e => e.EquipmentKey).OrderBy(k => k));

                // the main page shows the tenant/operator and the project
                Assert.Contains("GULFCOAST/LOADER01", app.Screen);
                Assert.Contains("[lblProjectName] Label: Hurricane Delia Debris Removal", app.Screen);
            }
        }

        static IEnumerable<int> Keys(JObject seed, string list, string key) => seed[list].Select(item => (int)item[key]).OrderBy(k => k);

        [Fact]
        public void WithTruckImages_TheImagesAreDownloaded()
        {
            var settings = SyncedStart.Credentials(portal);
            settings["DownloadTruckImages"] = true;
            using (var app = new AppSession(settings))
            {
                Assert.Contains("Project data synced successfully.", app.Do("tap Sync project data"));
                var trucks = TruckManager.GetTrucks();
                var withImage = trucks.Single(t => t.TruckID == "PH-101");
                Assert.True(withImage.ImageFound);
                Assert.Equal(8, withImage.ImageWidth);                  // the portal's 8x8 picture
                Assert.NotEmpty(withImage.ImageThumbnailData);
                var without = trucks.Single(t => t.TruckID == "PH-102");   // none at the portal: the app's placeholder
                Assert.False(without.ImageFound);
                Assert.NotEmpty(without.ImageData);
            }
        }

        [Fact]
        public void EmptyOperatorPin_IsRefusedBeforeAnyRequest()
        {
            var settings = SyncedStart.Credentials(portal);
            settings.Remove("OperatorPIN");
            using (var app = new AppSession(settings))
            {
                int before = portal.Output.Length;
                string screen = app.Do("tap Sync project data");
                Assert.Contains("[lblTitle] Label: Error", screen);
                Assert.Contains("[lblMessage] Label: Operator PIN cannot be empty.", screen);
                Assert.DoesNotContain("/v1/", portal.Output.Substring(before));
                Assert.Empty(ProjectInfoManager.GetProjectInfos());
                Assert.StartsWith("== Settings ==", app.Do("tap Close"));
            }
        }

        [Fact]
        public void Offline_SaysSoAndAsksNothing()
        {
            using (var app = new AppSession(SyncedStart.Credentials(portal)))
            {
                int before = portal.Output.Length;
                string screen;
                Environment.SetEnvironmentVariable("SMARTADMS_OFFLINE", "1");
                try { screen = app.Do("tap Sync project data"); }
                finally { Environment.SetEnvironmentVariable("SMARTADMS_OFFLINE", null); }
                Assert.Contains("Unable to connect to the internet.", screen);
                Assert.DoesNotContain("/v1/", portal.Output.Substring(before));
                Assert.Empty(ProjectInfoManager.GetProjectInfos());
            }
        }

        [Fact]
        public void WrongPin_ShowsThePortalsAnswer()
        {
            var settings = SyncedStart.Credentials(portal);
            settings["OperatorPIN"] = "1111";
            using (var app = new AppSession(settings))
            {
                string screen = app.Do("tap Sync project data");
                Assert.Contains("Return code:-1", screen);
                Assert.Contains("Invalid credentials", screen);
                Assert.Empty(ProjectInfoManager.GetProjectInfos());
                Assert.Null(SyncedStart.StoredSettings(app)["DeviceType"]);
            }
        }
    }
}
