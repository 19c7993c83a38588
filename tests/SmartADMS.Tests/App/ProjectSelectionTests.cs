using Xunit;

namespace SmartADMS.Tests.App
{
    // The main page's Project row opens the project list; tapping one stores it and the main page follows it
    // (a project that requires work orders shows the work-order list instead of the ticket row).
    [Collection(PortalServer.Collection)]
    public class ProjectSelectionTests
    {
        readonly PortalServer portal;

        public ProjectSelectionTests(PortalServer portal) { this.portal = portal; }

        [Fact]
        public void TappingAProject_SelectsIt()
        {
            using (var app = SyncedStart.Start(portal))
            {
                Assert.Contains("[lblADMSTicket] Label: AMMS Ticket", app.Screen);
                string list = app.Do("tap Project");
                Assert.StartsWith("== Project ==", list);
                Assert.Contains("[1] Right-of-Way Leaners and Hangers | City of Lynn Haven", list);

                string main = app.Do("item listMainList 1");
                Assert.StartsWith("== Smart AMMS ==", main);
                Assert.Contains("[lblProjectName] Label: Right-of-Way Leaners and Hangers", main);
                Assert.Contains("[lblWorkOrderList] Label: Work orders", main);
                Assert.DoesNotContain("AMMS Ticket", main);

                var stored = SyncedStart.StoredSettings(app);
                Assert.Equal(12, (int)stored["ProjectKey"]);
                Assert.True((bool)stored["RequireWorkOrder"]);
            }
        }
    }
}
