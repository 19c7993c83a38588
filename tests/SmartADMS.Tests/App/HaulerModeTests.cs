using System;
using System.Linq;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Managers;
using Xunit;
using SmartApp = com.alvitra.SmartADMS.App;

namespace SmartADMS.Tests.App
{
    // A hauler's phone scans the QR codes of load tickets written on a loader's phone, keeps the
    // ones whose hash matches their Field ID, and marks them delivered.
    public class HaulerModeTests
    {
        // The QR code a loader's phone prints for a load ticket written now.
        static string LoadTicketQRCode()
        {
            var ticket = new ADMSTicket
            {
                Tenant = "GULFCOAST", LoadedBy = "LOADER01", FieldID = new ADMSTicket().getFieldID("LOADER01"),
                LoadDateTime = DateTime.Now.ToUniversalTime(), LoadLatitude = 30.2455m, LoadLongitude = -85.6483m,
                ProjectKey = 11, TruckID = "PH-101", ContractorKey = 31, MaterialKey = 1, NetQuantity = 40m,
            };
            return SmartApp.GetQRCodeString(ticket);
        }

        [Fact]
        public void HaulerMode_ScannedTicketKept_WrongHashRefused_DeliveredMarked()
        {
            using (var app = new AppSession())
            {
                app.Do("toggle Hauler mode");
                Assert.Contains("[butScanNewTicket] Button: Scan new ticket", app.Do("back"));

                string qrcode = LoadTicketQRCode();
                string[] fields = qrcode.Split(',');
                app.Do("tap Scan new ticket");
                Assert.Contains("[0] PENDING | DATE: ", app.Do("scan " + qrcode));
                HaulerTicket kept = Assert.Single(HaulerTicketManager.GetHaulerTickets());
                Assert.Equal(fields[3], kept.FieldID);
                Assert.Equal("PH-101", kept.TruckNum);
                Assert.Equal(SmartApp.GetHash(fields[3]), kept.Hash);
                Assert.False(kept.Delivered);

                fields[14] = ((int.Parse(fields[14]) + 1) % 1000000).ToString();
                string tampered = string.Join(",", fields);
                app.Do("tap Scan new ticket");
                string refused = app.Do("scan " + tampered);
                Assert.Contains("-- dialog: Error --\nInvalid ticket", refused.Replace("\r", ""));
                app.Do("answer OK");
                Assert.Single(HaulerTicketManager.GetHaulerTickets());

                string ticket = app.Do("item listMainList 0");
                Assert.StartsWith("== Haul Ticket ==", ticket);
                Assert.Contains("Barcode: QR_CODE", ticket);
                Assert.Contains(fields[3], ticket);
                Assert.Contains("SegmentControl: Delivered | [Pending]", ticket);
                Assert.Contains("SegmentControl: [Delivered] | Pending", app.Do("tap Delivered"));
                Assert.True(HaulerTicketManager.GetHaulerTicket(kept.ID).Delivered);
                Assert.Contains("[0] DELIVERED | DATE: ", app.Do("back"));
            }
        }
    }
}
