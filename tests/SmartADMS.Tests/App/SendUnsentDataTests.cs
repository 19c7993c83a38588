using System;
using System.Linq;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Managers;
using Xunit;

namespace SmartADMS.Tests.App
{
    // The main page's "Unsent" bar sends what waits (GPS tracks, work-order statuses and photos, tickets and
    // their photos), then downloads the hauling work orders and cleans up what is old and sent.
    // A portal of its own (not the shared collection's): the test changes work order 71 there, which other tests read.
    public class SendUnsentDataTests : IClassFixture<PortalServer>
    {
        static readonly byte[] Photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEUlEQVR42mN4ViGCFTEMLQkAWWRcgU9psdIAAAAASUVORK5CYII=");
        readonly PortalServer portal;

        public SendUnsentDataTests(PortalServer portal) { this.portal = portal; }

        [Fact]
        public void UnsentBar_SendsEverythingAndCleansUp()
        {
            using (var app = SyncedStart.Start(portal))
            {
                Assert.DoesNotContain("lblSendTickets", app.Screen);

                // What the other pages leave behind: a clock-in track, a work order's new status with a photo, a load
                // ticket with a photo (all unsent), and a week-old track and ticket already sent.
                DateTime now = DateTime.UtcNow;
                DeviceTrackingManager.SaveDeviceTracking(new DeviceTracking { TrackingTimestamp = now, TrackingType = "C", Latitude = 30.2455m, Longitude = -85.6483m });
                DeviceTrackingManager.SaveDeviceTracking(new DeviceTracking { TrackingTimestamp = now.AddDays(-10), TrackingType = "T", Latitude = 30.2m, Longitude = -85.6m, Synced = true });
                var workOrder = WorkOrderBaseManager.GetWorkOrderBaseByWorkOrderBaseKey(71);   // downloaded by the sync
                workOrder.Status = "Complete";
                workOrder.Comment = "Both leaners down";
                workOrder.FieldID = "LOADER01-WO71";
                workOrder.Synced = false;
                WorkOrderBaseManager.SaveWorkOrderBase(workOrder);
                FieldEventPhotoManager.SaveFieldEventPhoto(new FieldEventPhoto { FieldID = "LOADER01-WO71", ImageData = Photo });
                ADMSTicketManager.SaveADMSTicket(Ticket("LOADER01-T1", now, synced: false));
                FieldEventPhotoManager.SaveFieldEventPhoto(new FieldEventPhoto { FieldID = "LOADER01-T1", ImageData = Photo });
                ADMSTicketManager.SaveADMSTicket(Ticket("LOADER01-OLD", now.AddDays(-10), synced: true));

                app.Do("tap Settings");
                string main = app.Do("back");
                Assert.Contains("[lblSendTicketsNumber] Label: (4)", main);   // ticket, its photo, status, tracks

                int since = portal.Output.Length;
                main = app.Do("tap tableCellSync");
                Assert.DoesNotContain("lblSendTickets", main);
                Assert.DoesNotContain("== Dialog ==", main);

                SyncedStart.WaitForLog(portal, since, "POST /v1/devices/adms/tracking -> 200");
                SyncedStart.WaitForLog(portal, since, "Work order 71: status Complete, comment \"Both leaners down\"");
                SyncedStart.WaitForLog(portal, since, "POST /v1/workorders/71/image?treeID= -> 200");
                SyncedStart.WaitForLog(portal, since, "(LOADER01-T1, truck PH-101, quantity 40.0, PDF 4 bytes)");
                SyncedStart.WaitForLog(portal, since, "Ticket LOADER01-T1: 1 image(s)");

                var ticket = ADMSTicketManager.GetADMSTicketByFieldEventID("LOADER01-T1").Single();
                Assert.True(ticket.Synced);
                Assert.True(ticket.TicketNumber >= 100001);
                Assert.Empty(ADMSTicketManager.GetADMSTicketByFieldEventID("LOADER01-OLD"));      // old and sent: cleaned up
                Assert.All(FieldEventPhotoManager.GetFieldEventPhotos(), p => Assert.True(p.Synced));
                Assert.Equal(now, DeviceTrackingManager.GetDeviceTrackings().Single().TrackingTimestamp, TimeSpan.FromSeconds(1));
                Assert.True(DeviceTrackingManager.GetDeviceTrackings().Single().Synced);

                // the work orders downloaded afresh: the portal's status, the local Field ID kept for the photos
                var downloaded = WorkOrderBaseManager.GetWorkOrderBases();
                Assert.Equal(new[] { 71, 72 }, downloaded.Select(w => w.WorkOrderBaseKey).OrderBy(k => k));
                var wo71 = downloaded.Single(w => w.WorkOrderBaseKey == 71);
                Assert.Equal("Complete", wo71.Status);
                Assert.Equal("LOADER01-WO71", wo71.FieldID);
                Assert.True(wo71.Synced);
            }
        }

        [Fact]
        public void RefusedTicket_IsSaidAndNothingIsCleanedUp()
        {
            using (var app = SyncedStart.Start(portal))
            {
                DateTime now = DateTime.UtcNow;
                var refused = Ticket("LOADER01-BAD", now, synced: false);
                refused.MaterialKey = 99;
                ADMSTicketManager.SaveADMSTicket(refused);
                ADMSTicketManager.SaveADMSTicket(Ticket("LOADER01-OLD2", now.AddDays(-10), synced: true));
                app.Do("tap Settings");
                Assert.Contains("[lblSendTicketsNumber] Label: (1)", app.Do("back"));

                string screen = app.Do("tap tableCellSync");
                Assert.Contains("[lblTitle] Label: Error", screen);
                Assert.Contains("LOADER01-BAD", screen);
                Assert.Contains("Unknown material 99", screen);

                Assert.False(ADMSTicketManager.GetADMSTicketByFieldEventID("LOADER01-BAD").Single().Synced);
                Assert.Single(ADMSTicketManager.GetADMSTicketByFieldEventID("LOADER01-OLD2"));   // no clean-up after an error
                app.Do("tap Close");
                Assert.Contains("[lblSendTicketsNumber] Label: (1)", app.Screen);
            }
        }

        [Fact]
        public void Offline_NothingIsSentAndItIsSaid_BackOnLineItIs()
        {
            using (var app = SyncedStart.Start(portal))
            {
                DeviceTrackingManager.SaveDeviceTracking(new DeviceTracking { TrackingTimestamp = DateTime.UtcNow, TrackingType = "C", Latitude = 30.2455m, Longitude = -85.6483m });
                ADMSTicketManager.SaveADMSTicket(Ticket("LOADER01-OFF", DateTime.UtcNow, synced: false));
                app.Do("tap Settings");
                Assert.Contains("[lblSendTicketsNumber] Label: (2)", app.Do("back"));

                // no connection: the app's requests fail, its error dialog says so, nothing reaches the portal
                int since = portal.Output.Length;
                Environment.SetEnvironmentVariable("SMARTADMS_OFFLINE", "1");
                try
                {
                    string screen = app.Do("tap tableCellSync");
                    Assert.Contains("[lblTitle] Label: Error", screen);
                    Assert.Contains("LOADER01-OFF", screen);
                }
                finally { Environment.SetEnvironmentVariable("SMARTADMS_OFFLINE", null); }
                Assert.DoesNotContain("/v1/", portal.Output.Substring(since));
                Assert.False(ADMSTicketManager.GetADMSTicketByFieldEventID("LOADER01-OFF").Single().Synced);
                Assert.False(DeviceTrackingManager.GetDeviceTrackings().Single().Synced);
                app.Do("tap Close");
                Assert.Contains("[lblSendTicketsNumber] Label: (2)", app.Screen);

                // back on line, the same bar sends them
                Assert.DoesNotContain("lblSendTickets", app.Do("tap tableCellSync"));
                SyncedStart.WaitForLog(portal, since, "POST /v1/devices/adms/tracking -> 200");
                SyncedStart.WaitForLog(portal, since, "(LOADER01-OFF, truck PH-101");
                Assert.True(ADMSTicketManager.GetADMSTicketByFieldEventID("LOADER01-OFF").Single().Synced);
            }
        }

        static ADMSTicket Ticket(string fieldID, DateTime loaded, bool synced) => new ADMSTicket
        {
            FieldID = fieldID, ProjectKey = 11, ProjectName = "Hurricane Delia Debris Removal", ProjectCustomer = "Bay County",
            TruckID = "PH-101", Material = "Vegetative", MaterialKey = 1, Tenant = SyncedStart.TenantID, LoadedBy = SyncedStart.OperatorID,
            LoadDateTime = loaded, LoadLatitude = 30.2455m, LoadLongitude = -85.6483m, NetQuantity = 40, ContractorKey = 31,
            LoadTicketType = "Ticket", PdfData = new byte[] { 0x25, 0x50, 0x44, 0x46 }, Synced = synced, TicketNumber = synced ? 99999 : (int?)null,
        };
    }
}
