using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Managers;
using Xunit;

namespace SmartADMS.Tests.App
{
    // The main page's "Ticket list" (shown while a ticket waits unsent): a ticket's QR code and its scanned
    // mark, its PDF opened, an unsent ticket edited and deleted, a sent one viewed.
    [Collection(PortalServer.Collection)]
    public class TicketListTests
    {
        readonly PortalServer portal;

        public TicketListTests(PortalServer portal) { this.portal = portal; }

        [Fact]
        public void TicketList_QrAndScannedMark_Pdf_Edit_View_Delete()
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                // one ticket sent at once, one written off line
                app.Do("tap Settings");
                app.Do("toggle Real-time ticket upload");
                app.Do("back");
                ADMSTicket sent = Save(app, "35");
                Assert.DoesNotContain("Ticket list", app.Screen);
                Environment.SetEnvironmentVariable("SMARTADMS_OFFLINE", "1");
                try
                {
                    ADMSTicket waiting = Save(app, "20");
                    Assert.True(sent.Synced);
                    Assert.False(waiting.Synced);

                    string list = app.Do("tap Ticket list");
                    Assert.Contains("ListView: 1 row(s)", list);
                    Assert.Contains("VIEW QR CODE (tap) |", list);
                    Assert.Contains("FIELD ID: | " + waiting.FieldID + " |", list);

                    // QR view: the code holds the ticket; marked as scanned
                    string qr = app.Do("tap VIEW QR CODE");
                    Assert.StartsWith("== QR View ==", qr);
                    Assert.Matches(new Regex("Barcode: QR_CODE \\d+x\\d+: AMMS1,GULFCOAST,LOADER01," + waiting.FieldID + ",.*,20,L,\\d+"), qr);
                    app.Do("tap Scanned");
                    Assert.True(Stored(waiting).Scanned);
                    Assert.Contains("QR CODE SCANNED (tap) |", app.Do("back"));

                    // its PDF, handed to the phone's viewer (the console says so; opened from outside an activity)
                    Assert.DoesNotContain("!! ", app.Do("tap PDF"));
                    string document = Directory.GetFiles(Path.Combine(app.DataFolder, "documents"), "*.pdf").Single();
                    Assert.Equal(waiting.PdfData, File.ReadAllBytes(document));

                    // an unsent ticket opens for editing
                    string edit = app.Do("item listMainList 0");
                    Assert.StartsWith("== AMMS Ticket Entry ==", edit);
                    Assert.Contains("[entryQuantity] Entry: 20", edit);
                    app.Do("type entryQuantity 25");
                    Assert.Contains("== Ticket list ==", app.Do("tap Save"));
                    Assert.Equal(25m, Stored(waiting).NetQuantity);
                    Assert.Equal(2, ADMSTicketManager.GetADMSTickets().Count);

                    // a sent ticket is viewed with its number
                    Assert.Contains("FIELD ID: | " + sent.FieldID + " |", app.Do("tap Synced"));
                    string view = app.Do("item listMainList 0");
                    Assert.Contains("[lblTitle] Label: Ticket detail", view);
                    Assert.Contains("TicketNumber: " + sent.TicketNumber, view);
                    app.Do("tap Close");

                    // the unsent one deleted
                    app.Do("tap Unsynced");
                    Assert.Contains("Are you sure you want to delete this ticket?", app.Do("tap X"));
                    Assert.Contains("ListView: 0 row(s)", app.Do("answer Yes"));
                    Assert.Empty(ADMSTicketManager.GetADMSTicketByFieldEventID(waiting.FieldID));
                    Assert.Single(ADMSTicketManager.GetADMSTickets());
                }
                finally { Environment.SetEnvironmentVariable("SMARTADMS_OFFLINE", null); }
            }
        }

        [Fact]
        public void TwoTickets_ARowsPdfOpens_AndItsXDeletesThatTicketOnly()
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                ADMSTicket older = Save(app, "20"), newer = Save(app, "30");
                string list = app.Do("tap Ticket list");
                Assert.Contains("ListView: 2 row(s)", list);
                Assert.Matches(@"\[0\] VIEW QR CODE \(tap\) \|.* X \(tap\) \|.*FIELD ID: \| " + newer.FieldID + " ", list);   // newest first
                Assert.Matches(@"\[1\] VIEW QR CODE \(tap\) \|.* X \(tap\) \|.*FIELD ID: \| " + older.FieldID + " ", list);

                // `item <list> <row> <text>`: the element of that row showing the text
                app.Do("item listMainList 0 PDF");
                string document = Directory.GetFiles(Path.Combine(app.DataFolder, "documents"), "*.pdf").Single();
                Assert.Equal(newer.PdfData, File.ReadAllBytes(document));

                Assert.Contains("Are you sure you want to delete this ticket?", app.Do("item listMainList 1 X"));
                list = app.Do("answer Yes");
                Assert.Contains("ListView: 1 row(s)", list);
                Assert.Matches(@"\[0\] .*FIELD ID: \| " + newer.FieldID + " ", list);
                Assert.Empty(ADMSTicketManager.GetADMSTicketByFieldEventID(older.FieldID));
                Assert.Equal(newer.FieldID, ADMSTicketManager.GetADMSTickets().Single().FieldID);
            }
        }

        static ADMSTicket Stored(ADMSTicket ticket) => ADMSTicketManager.GetADMSTicketByFieldEventID(ticket.FieldID).Single();

        static ADMSTicket Save(AppSession app, string quantity)
        {
            var before = ADMSTicketManager.GetADMSTickets().Select(t => t.FieldID).ToList();
            Thread.Sleep(1000);   // a Field ID counts seconds
            Assert.StartsWith("== AMMS Ticket Entry ==", app.Do("tap AMMS Ticket"));
            TicketSteps.FillTicket(app, "1207", "Emerald Coast Grading", "Stumps", quantity);
            Assert.Contains("== Smart AMMS ==", app.Do("tap Save"));
            return ADMSTicketManager.GetADMSTickets().Single(t => !before.Contains(t.FieldID));
        }
    }
}
