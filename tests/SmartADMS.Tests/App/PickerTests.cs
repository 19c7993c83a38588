using System;
using System.Linq;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Xunit;

namespace SmartADMS.Tests.App
{
    // A ticket's truck, hauler and material picked from their lists (TruckView, ContractorView,
    // MaterialView), an unload ticket's disposal site (DisposalView, on "D" devices) and a work order's comment
    // (MyCommentView), each then used by what the page saves.
    [Collection(PortalServer.Collection)]
    public class PickerTests : IDisposable
    {
        readonly PortalServer portal;
        readonly string previousGps = Environment.GetEnvironmentVariable("SMARTADMS_GPS");

        public PickerTests(PortalServer portal)
        {
            this.portal = portal;
            Environment.SetEnvironmentVariable("SMARTADMS_GPS", "30.2296,-85.6418");
        }

        public void Dispose() => Environment.SetEnvironmentVariable("SMARTADMS_GPS", previousGps);

        [Fact]
        public void UnloadTicket_TruckHaulerMaterialAndDisposalPicked_AreSavedOnIt()
        {
            using (var app = SyncedStart.Start(portal))
            {
                // the portal activates load devices only; a disposal-site ("D") device has it in its settings
                Settings.DeviceType = "D";
                string ticket = app.Do("tap AMMS Ticket");
                Assert.StartsWith("== AMMS Ticket Entry ==", ticket);
                Assert.Contains("toolbar: Save | Disposal", ticket);

                string disposals = app.Do("tap Disposal");
                Assert.StartsWith("== Disposal ==", disposals);
                Assert.Contains("Steelfield Landfill", disposals);
                Assert.StartsWith("== AMMS Ticket Entry ==", app.Do("tap Highway 390 DMS"));

                string trucks = app.Do("tap imageTruckNum");
                Assert.Contains("1207", trucks);
                Assert.Contains("[entryTruckNum] Entry: 1207", app.Do("tap 1207"));
                Assert.Contains("[lblHauler] Label: Emerald Coast Grading", app.Do("tap sloHaulerInside") + app.Do("tap Emerald Coast Grading"));
                Assert.Contains("[lblDebrisType] Label: Stumps", app.Do("tap sloDebrisTypeInside") + app.Do("tap Stumps"));
                app.Do("type entryQuantity 12");
                Assert.StartsWith("== Smart AMMS ==", app.Do("tap Save"));

                ADMSTicket saved = Assert.Single(ADMSTicketManager.GetADMSTickets());
                Assert.Equal("1207", saved.TruckID);
                Assert.Equal(32, saved.ContractorKey);
                Assert.Equal(4, saved.MaterialKey);
                Assert.Equal("Stumps", saved.Material);
                Assert.Equal(22, saved.DisposalLocationKey);
                Assert.NotNull(saved.UnloadDateTime);
                Assert.Equal(30.2296m, saved.UnloadLatitude);
            }
        }

        [Fact]
        public void WorkOrderComment_WrittenOnMyCommentView_IsSavedOnTheWorkOrder()
        {
            using (var app = SyncedStart.Start(portal))
            {
                app.Do("tap Project");
                app.Do("item listMainList 1"); // the work-order project
                app.Do("tap Work orders");
                Assert.Contains("[entryComment] Entry: Two leaners over the driveway (tap)", app.Do("item listMainList 0"));

                string comment = app.Do("tap entryComment");
                Assert.StartsWith("== Comment ==", comment);
                Assert.Contains("[editorComment] Editor: Two leaners over the driveway", comment);
                app.Do("type editorComment Leaner removed, stump left");
                Assert.Contains("[entryComment] Entry: Leaner removed, stump left (tap)", app.Do("tap Save"));
                Assert.Equal("Leaner removed, stump left", Settings.MyComment);

                app.Do("pick pickerStatus Hold");
                Assert.StartsWith("== Work order list ==", app.Do("tap Save"));
                WorkOrderBase workorder = WorkOrderBaseManager.GetWorkOrderBases().Single(w => w.ID1 == "ROE-2041");
                Assert.Equal("Leaner removed, stump left", workorder.Comment);
                Assert.Equal("Hold", workorder.Status);
                Assert.False(workorder.Synced);
            }
        }
    }
}
