using System;
using System.IO;
using System.Linq;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Managers;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Xunit;

namespace SmartADMS.Tests.App
{
    // The main page's "AMMS Ticket" writes a load ticket (truck, hauler, material, quantity, GPS fix, photo),
    // saves it with its PDF (QR code inside) and, with real-time upload on, sends it and its photo to the portal.
    [Collection(PortalServer.Collection)]
    public class LoadTicketTests
    {
        readonly PortalServer portal;

        public LoadTicketTests(PortalServer portal) { this.portal = portal; }

        [Fact]
        public void NewTicket_SavedWithPdfAndPhoto_UploadedWithItsNumber()
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                app.Do("tap Settings");
                app.Do("toggle Real-time ticket upload");
                Assert.True((bool)SyncedStart.StoredSettings(app)["RealTimeTicketUpload"]);
                app.Do("back");

                TicketSteps.DropPhoto(app);
                Assert.StartsWith("== AMMS Ticket Entry ==", app.Do("tap AMMS Ticket"));
                TicketSteps.FillTicket(app, truck: "1207", hauler: "Emerald Coast Grading", material: "Vegetative", quantity: "35");
                Assert.Contains("[lblIndexOfPicture] Label: 1 of 1", app.Do("tap Add"));
                Assert.StartsWith("== Smart AMMS ==", app.Do("tap Save"));

                ADMSTicket ticket = ADMSTicketManager.GetADMSTickets().Single();
                Assert.StartsWith("LOADER01" + "-", ticket.FieldID);
                Assert.Equal(("1207", 32, 1, 35m, "Ticket"), (ticket.TruckID, ticket.ContractorKey, ticket.MaterialKey, ticket.NetQuantity, ticket.LoadTicketType));
                Assert.Equal((30.2455m, -85.6483m), (ticket.LoadLatitude, ticket.LoadLongitude));
                Assert.True(ticket.Synced);
                Assert.True(ticket.TicketNumber >= 100001, "ticket number " + ticket.TicketNumber);
                Assert.True(FieldEventPhotoManager.GetFieldEventPhotoByFieldEventID(ticket.FieldID).Single().Synced);

                // the PDF, read back with Mivoza.Pdf
                string text = new PdfContentExtractor(new PdfFixedDocument(new MemoryStream(ticket.PdfData)).Pages[0]).ExtractText();
                foreach (string expected in new[] { "AMMS LOAD TICKET", ticket.FieldID, "1207", "Vegetative", "Hurricane Delia Debris", "30.24550", "-85.64830" })
                    Assert.Contains(expected, text);

                SyncedStart.WaitForLog(portal, 0, $"Ticket {ticket.TicketNumber} ({ticket.FieldID}, truck 1207, quantity 35");
                SyncedStart.WaitForLog(portal, 0, $"Ticket {ticket.FieldID}: 1 image(s)");
            }
        }

        [Fact]
        public void SaveWithoutTruck_SaysTruckIdMustBeSelected()
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                Assert.StartsWith("== AMMS Ticket Entry ==", app.Do("tap AMMS Ticket"));
                TicketSteps.FillTicket(app, truck: null, hauler: "Emerald Coast Grading", material: "Stumps", quantity: "10");
                string screen = app.Do("tap Save");

                Assert.StartsWith("== AMMS Ticket Entry ==", screen);
                Assert.Contains("Truck ID must be selected.", screen);
                Assert.Empty(ADMSTicketManager.GetADMSTickets());
            }
        }

        [Fact]
        public void UnknownTruck_IsLookedUpAtThePortalAndRefused()
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                Assert.StartsWith("== AMMS Ticket Entry ==", app.Do("tap AMMS Ticket"));
                TicketSteps.FillTicket(app, truck: "999", hauler: null, material: "Stumps", quantity: "10");
                string screen = app.Do("tap Save");

                Assert.Contains("Truck ID is not valid.", screen);
                Assert.Empty(ADMSTicketManager.GetADMSTickets());
            }
        }

        [Fact]
        public void WithoutGpsFix_TicketIsRefused()
        {
            using (var app = SyncedStart.Start(portal))
            {
                string previous = Environment.GetEnvironmentVariable("SMARTADMS_GPS");
                Environment.SetEnvironmentVariable("SMARTADMS_GPS", null);
                try
                {
                    Assert.Contains("GPS is not available", app.Do("tap AMMS Ticket"));
                    app.Do("answer OK");
                    TicketSteps.FillTicket(app, truck: "1207", hauler: null, material: "Stumps", quantity: "10");
                    Assert.Contains("Latitude and longitude must be valid", app.Do("tap Save"), StringComparison.OrdinalIgnoreCase);
                    Assert.Empty(ADMSTicketManager.GetADMSTickets());
                }
                finally { Environment.SetEnvironmentVariable("SMARTADMS_GPS", previous); }
            }
        }
    }

    // Steps the ticket tests share: a GPS fix for the test, a photo in the phone's camera, and a ticket filled in on
    // the open "AMMS Ticket" page through its choosers.
    static class TicketSteps
    {
        static readonly byte[] Photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEUlEQVR42mN4ViGCFTEMLQkAWWRcgU9psdIAAAAASUVORK5CYII=");

        public sealed class Gps : IDisposable
        {
            readonly string previous = Environment.GetEnvironmentVariable("SMARTADMS_GPS");

            public Gps(string fix = "30.2455,-85.6483") { Environment.SetEnvironmentVariable("SMARTADMS_GPS", fix); }

            public void Dispose() => Environment.SetEnvironmentVariable("SMARTADMS_GPS", previous);
        }

        public static void DropPhoto(AppSession app)
        {
            string camera = Path.Combine(app.DataFolder, "camera");
            Directory.CreateDirectory(camera);
            File.WriteAllBytes(Path.Combine(camera, "truck.png"), Photo);
        }

        public static void FillTicket(AppSession app, string truck, string hauler, string material, string quantity)
        {
            if (truck != null)
                app.Do("type entryTruckNum " + truck);
            if (hauler != null)
            {
                Assert.StartsWith("== Haulers ==", app.Do("tap sloHaulerInside"));
                Assert.Contains("[lblHauler] Label: " + hauler, app.Do("tap " + hauler));
            }
            Assert.StartsWith("== Material ==", app.Do("tap sloDebrisTypeInside"));
            Assert.Contains("[lblDebrisType] Label: " + material, app.Do("tap " + material));
            app.Do("type entryQuantity " + quantity);
        }
    }
}
