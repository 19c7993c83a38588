using System;
using System.IO;
using System.Linq;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Managers;
using Xunit;

namespace SmartADMS.Tests.App
{
    // The hauling work orders of a project that requires them (portal project 12),
    // downloaded by the sync, listed, searched and put on the map; a status, comment and photo saved and sent.
    public class WorkOrderTests : IClassFixture<PortalServer>, IDisposable
    {
        // an 8×8 PNG, the "photo" the camera stand-in takes from <data>/camera
        const string Photo = "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEUlEQVR42mN4ViGCFTEMLQkAWWRcgU9psdIAAAAASUVORK5CYII=";

        readonly PortalServer portal;
        readonly string previousGps = Environment.GetEnvironmentVariable("SMARTADMS_GPS");

        public WorkOrderTests(PortalServer portal)
        {
            this.portal = portal;
            Environment.SetEnvironmentVariable("SMARTADMS_GPS", "30.2431,-85.6512");
        }

        public void Dispose() => Environment.SetEnvironmentVariable("SMARTADMS_GPS", previousGps);

        // First start, credentials given, project data synced, the work-order project chosen: the main page.
        AppSession StartOnWorkOrderProject()
        {
            var app = new AppSession(SyncedStart.Credentials(portal));
            Assert.Contains("Project data synced successfully.", app.Do("tap Sync project data"));
            app.Do("answer OK");
            app.Do("back");
            app.Do("tap Project");
            Assert.Contains("Right-of-Way Leaners and Hangers", app.Do("item listMainList 1"));
            return app;
        }

        [Fact]
        public void WorkOrders_ListSearchAndMapPins()
        {
            using (var app = StartOnWorkOrderProject())
            {
                string list = app.Do("tap Work orders");
                Assert.StartsWith("== Work order list ==", list);
                Assert.Contains("[listMainList] ListView: 2 row(s)", list);
                Assert.Contains("1204 OHIO AVE LYNN HAVEN FL 32444 BAY", list);
                Assert.Contains("[lblMapResultsNumber] Label:  (2)", list);

                string found = app.Do("type searchItem pennsylvania");
                Assert.Contains("[listMainList] ListView: 1 row(s)", found);
                Assert.Contains("ROE-2057", found);
                Assert.DoesNotContain("ROE-2041", found);
                Assert.Contains("[lblMapResultsNumber] Label:  (1)", found);

                string map = app.Do("tap Map results");
                Assert.StartsWith("== Map location ==", map);
                Assert.Contains("1 work-order pin(s): ROE-2057 - 05188-010-000 (30.24310,-85.65120)", map);
            }
        }

        [Fact]
        public void WorkOrderStatus_CommentAndPhoto_SavedAndSent()
        {
            using (var app = StartOnWorkOrderProject())
            {
                Directory.CreateDirectory(Path.Combine(app.DataFolder, "camera"));
                File.WriteAllBytes(Path.Combine(app.DataFolder, "camera", "stump.png"), Convert.FromBase64String(Photo));

                app.Do("tap Work orders");
                app.Do("type searchItem pennsylvania");
                string status = app.Do("item listMainList 0");
                Assert.StartsWith("== Work order status ==", status);
                Assert.Contains("[lblID1] Label: ROE-2057", status);
                Assert.Contains("[lblGPSLatitude] Label: 30.24310", status);

                app.Do("pick pickerStatus Complete");
                app.Do("type entryComment Stump hauled");
                Assert.Contains("[lblIndexOfPicture] Label: 1 of 1", app.Do("tap Add"));
                string saved = app.Do("tap Save");
                Assert.StartsWith("== Work order list ==", saved);
                Assert.Contains("COMPLETE", saved);

                WorkOrderBase workorder = WorkOrderBaseManager.GetWorkOrderBases().Single(w => w.WorkOrderBaseKey == 72);
                Assert.Equal("Complete", workorder.Status);
                Assert.Equal("Stump hauled", workorder.Comment);
                Assert.False(workorder.Synced);
                FieldEventPhoto photo = Assert.Single(FieldEventPhotoManager.GetFieldEventPhotoByFieldEventID(workorder.FieldID));
                Assert.False(photo.InLimbo);
                Assert.Equal(30.2431m, photo.Latitude);

                app.Do("tap Refresh");
                app.Do("answer Yes");

                Assert.Contains("PUT /v1/workorders/72/status -> 200 [GULFCOAST@LOADER01] 0 Work order 72: status Complete, comment \"Stump hauled\"", portal.Output);
                Assert.Contains("POST /v1/workorders/72/image?treeID= -> 200", portal.Output);
                Assert.True(WorkOrderBaseManager.GetWorkOrderBases().Single(w => w.WorkOrderBaseKey == 72).Synced);
                Assert.True(FieldEventPhotoManager.GetFieldEventPhoto(photo.ID).Synced);
            }
        }
    }
}
