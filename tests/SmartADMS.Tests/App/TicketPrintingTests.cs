using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Managers;
using Xunit;

namespace SmartADMS.Tests.App
{
    // A ticket printed after it is saved, again from the main page's "Reprint last ticket" and from the ticket
    // list, on the printer chosen in the settings: Zebra gets CPCL, Star Micronics and Rongta their ESC commands.
    [Collection(PortalServer.Collection)]
    public class TicketPrintingTests
    {
        readonly PortalServer portal;

        public TicketPrintingTests(PortalServer portal) { this.portal = portal; }

        [Fact]
        public void Zebra_PrintsCpclAfterSave_OnReprint_AndFromTheList()
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                ChoosePrinter(app, "Zebra", "ZQ520 (AC3FA41D527E)", realTimeUpload: true);
                ADMSTicket ticket = SaveTicket(app, "1207", "35");
                Assert.True(ticket.Synced);
                string printed = Printed(app);
                Assert.Contains("! 0 200 200 840 1\r\n", printed);
                Assert.Contains("T 5 0 145 195 " + ticket.FieldID + "\r\n", printed);
                Assert.Contains("B QR 50 465 M 2 U 6\r\nQA," + QrData(ticket), printed);
                Assert.EndsWith("ENDQR\r\nPRINT\r\n", printed);
                Assert.Equal(1, Count(printed, QrData(ticket)));

                Assert.Contains("== Smart AMMS ==", app.Do("tap Reprint last ticket"));
                Assert.Equal(2, Count(Printed(app), QrData(ticket)));

                // the list shows once a ticket waits unsent: a second one written off line
                Environment.SetEnvironmentVariable("SMARTADMS_OFFLINE", "1");
                try
                {
                    Assert.False(SaveTicket(app, "1207", "12").Synced);
                }
                finally { Environment.SetEnvironmentVariable("SMARTADMS_OFFLINE", null); }
                app.Do("tap Ticket list");
                app.Do("tap Synced");
                Assert.Contains("Print ticket", app.Do("item listMainList 0"));
                app.Do("answer Print ticket");
                Assert.Equal(3, Count(Printed(app), QrData(ticket)));
            }
        }

        [Theory]
        [InlineData("Star Micronics", "SM-L200", new byte[] { 0x1B, 0x45 }, new byte[] { 0x1B, 0x1D, 0x79, 0x53, 0x30 })]   // ESC E; ESC GS y S 0 (QR model)
        [InlineData("Rongta", "RPP300", new byte[] { 0x1B, 0x40 }, new byte[] { 0x1D, 0x28, 0x6B })]                          // ESC @; GS ( k (QR)
        public void StarAndRongta_PrintEscCommandsAfterSaveAndOnReprint(string printerType, string printer, byte[] start, byte[] qrCommand)
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                ChoosePrinter(app, printerType, printer, realTimeUpload: false);
                ADMSTicket ticket = SaveTicket(app, "1207", "20");

                byte[] bytes = File.ReadAllBytes(PrinterFile(app));
                Assert.Equal(start, bytes.Take(start.Length));
                string printed = Encoding.Latin1.GetString(bytes);
                Assert.Contains("AMMS LOAD TICKET\r\n", printed);
                Assert.Contains("Fld Tkt " + ticket.FieldID + "\r\n", printed);
                Assert.Contains(Encoding.Latin1.GetString(qrCommand), printed);
                Assert.Equal(1, Count(printed, QrData(ticket)));

                app.Do("tap Reprint last ticket");
                Assert.Equal(2, Count(Printed(app), QrData(ticket)));
            }
        }

        [Fact]
        public void PrintingOn_WithoutAPrinterChosen_SaysTheTicketWasNotPrinted()
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                app.Do("tap Settings");
                app.Do("toggle Print ticket");
                app.Do("back");
                Assert.StartsWith("== AMMS Ticket Entry ==", app.Do("tap AMMS Ticket"));
                TicketSteps.FillTicket(app, "1207", null, "Stumps", "5");
                string screen = app.Do("tap Save");

                Assert.Contains("Error printing", screen, StringComparison.OrdinalIgnoreCase);
                Assert.Single(ADMSTicketManager.GetADMSTickets());                 // saved all the same
                Assert.False(Directory.Exists(Path.Combine(app.DataFolder, "printers")) && Directory.EnumerateFiles(Path.Combine(app.DataFolder, "printers")).Any());
            }
        }

        [Theory]
        [InlineData("Star Micronics", "TSP654 (STR_T-001)", "The printer is not ready: the cover is open")]
        [InlineData("Zebra", "zt230.local", "Unable to print. Printer is head open")]   // devices.json: "status": { "headOpen": true }
        public void PrinterNotReady_SaysSoAndPrintsNothing(string printerType, string printer, string message)
        {
            using (new TicketSteps.Gps())
            using (var app = SyncedStart.Start(portal))
            {
                ChoosePrinter(app, printerType, printer, realTimeUpload: false);
                Assert.StartsWith("== AMMS Ticket Entry ==", app.Do("tap AMMS Ticket"));
                TicketSteps.FillTicket(app, "1207", "Emerald Coast Grading", "Stumps", "5");
                string screen = app.Do("tap Save");

                Assert.Contains(message, screen);
                Assert.Single(ADMSTicketManager.GetADMSTickets());
                Assert.False(Directory.Exists(Path.Combine(app.DataFolder, "printers")) && Directory.EnumerateFiles(Path.Combine(app.DataFolder, "printers")).Any());
            }
        }

        /// <summary>Settings page: print tickets on, the printer type, the printer from the paired-devices page (found in
        /// the background, so the page is looked at until it lists it), Save; back on the main page.</summary>
        static void ChoosePrinter(AppSession app, string printerType, string printer, bool realTimeUpload)
        {
            app.Do("tap Settings");
            app.Do("toggle Print ticket");
            if (realTimeUpload)
                app.Do("toggle Real-time ticket upload");
            Assert.Contains("ComboBox: " + printerType + " [", app.Do("pick cbxPrinterType " + printerType));
            string screen = app.Do("tap Printer:");
            for (int i = 0; i < 100 && !screen.Contains(printer); i++)
            {
                Thread.Sleep(100);
                screen = app.Do("show");
            }
            app.Do("tap " + printer);
            Assert.Contains("Button: Printer: " + printer, app.Do("tap Save"));
            Assert.StartsWith("== Smart AMMS ==", app.Do("back"));
        }

        static ADMSTicket SaveTicket(AppSession app, string truck, string quantity)
        {
            var before = ADMSTicketManager.GetADMSTickets().Select(t => t.FieldID).ToList();
            Thread.Sleep(1000);   // a Field ID counts seconds
            Assert.StartsWith("== AMMS Ticket Entry ==", app.Do("tap AMMS Ticket"));
            TicketSteps.FillTicket(app, truck, "Emerald Coast Grading", "Stumps", quantity);
            Assert.Contains("== Smart AMMS ==", app.Do("tap Save"));
            return ADMSTicketManager.GetADMSTickets().Single(t => !before.Contains(t.FieldID));
        }

        static string QrData(ADMSTicket ticket) => "AMMS1,GULFCOAST,LOADER01," + ticket.FieldID + ",";

        static string PrinterFile(AppSession app) => Directory.GetFiles(Path.Combine(app.DataFolder, "printers"), "*.bin").Single();

        static string Printed(AppSession app) => Encoding.Latin1.GetString(File.ReadAllBytes(PrinterFile(app)));

        static int Count(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part, StringComparison.Ordinal); i >= 0; i = text.IndexOf(part, i + part.Length, StringComparison.Ordinal)) n++;
            return n;
        }
    }
}
