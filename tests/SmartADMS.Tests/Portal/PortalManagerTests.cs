using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using com.alvitra.SmartADMS;
using com.alvitra.SmartADMS.Helpers;
using com.alvitra.SmartADMS.Managers;
using Xunit;

namespace SmartADMS.Tests.Portal
{
    // PortalManager against the portal stand-in (seeded from stubs/Portal/portal-data.json), the app pointed at it
    // through Settings.RestURL.
    [Collection(PortalServer.Collection)]
    public class PortalManagerTests
    {
        const string TenantID = "GULFCOAST", TenantPIN = "4711", OperatorID = "LOADER01", OperatorPIN = "2468";

        readonly PortalServer portal;

        public PortalManagerTests(PortalServer portal)
        {
            this.portal = portal;
            Settings.RestURL = portal.BaseUrl;
        }

        [Fact]
        public async Task DeviceInfoForGoodCredentials()
        {
            ADMSDeviceInfo info = await PortalManager.GetADMSDeviceInfo(TenantID, TenantPIN, OperatorID, OperatorPIN);

            Assert.True(info.Response.Success, info.Response.Message);
            Assert.Equal("L", info.DeviceType);
            Assert.Equal("Super", info.DeviceRole);
            Assert.True(info.TrackDevice);
            Assert.Equal("ROE #", info.ID1Label);
            Assert.Equal(new[] { 11, 12 }, info.Projects.Select(p => p.ProjectKey));
            Assert.Equal("Bay County", info.Projects[0].ProjectCustomer);
            Assert.Equal(4, info.Materials.Count);
            Assert.Equal(new[] { "Steelfield Landfill", "Highway 390 DMS" }, info.Disposals.Select(d => d.DisposalName));
        }

        [Fact]
        public async Task DeviceInfoFailsForAWrongPIN()
        {
            ADMSDeviceInfo info = await PortalManager.GetADMSDeviceInfo(TenantID, TenantPIN, OperatorID, "0000");

            Assert.False(info.Response.Success);
            Assert.Equal("", info.DeviceType);
            Assert.Empty(info.Projects);
        }

        [Fact]
        public async Task UploadedTicketsAreNumbered()
        {
            var ticket = new ADMSTicket
            {
                FieldID = "LOADER01-" + Guid.NewGuid().ToString("N").Substring(0, 8),
                ProjectKey = 11,
                MaterialKey = 1,
                TruckID = "PH-101",
                ContractorKey = 31,
                NetQuantity = 45,
                LoadDateTime = new DateTime(2026, 12, 10, 9, 30, 0),
                LoadLatitude = 30.2455m,
                LoadLongitude = -85.6483m,
                UTCOffset = -6,
                PdfData = new byte[] { 0x25, 0x50, 0x44, 0x46 }
            };

            TicketResponse first = await PortalManager.UploadADMSTicketV2(TenantID, TenantPIN, OperatorID, OperatorPIN, ticket);
            ticket.FieldID += "b";
            TicketResponse second = await PortalManager.UploadADMSTicketV2(TenantID, TenantPIN, OperatorID, OperatorPIN, ticket);

            Assert.True(first.Response.Success, first.Response.Message);
            Assert.True(first.TicketNumber >= 100001, "ticket number " + first.TicketNumber);
            Assert.True(second.TicketNumber > first.TicketNumber, $"{second.TicketNumber} after {first.TicketNumber}");
        }

        [Fact]
        public async Task TrucksAndATruckImage()
        {
            TrucksResponse trucks = await PortalManager.GetAllTrucks(TenantID, TenantPIN, OperatorID, OperatorPIN);
            TruckImageResponse image = await PortalManager.GetTruckImage(TenantID, TenantPIN, OperatorID, OperatorPIN, 41);

            Assert.True(trucks.Response.Success, trucks.Response.Message);
            Assert.Equal(new[] { "PH-101", "PH-102", "ECG-7", "1207" }, trucks.Trucks.Select(t => t.TruckID));
            Truck truck = trucks.Trucks[0];
            Assert.Equal(41, truck.TruckKey);
            Assert.Equal("Panhandle Hauling LLC", truck.ContractorName);
            Assert.Equal(60m, truck.CYCapacity);
            Assert.True(image.Response.Success, image.Response.Message);
            Assert.True(image.ImageFound);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, image.ImageData.Take(4));
        }

        [Fact]
        public async Task ATruckWithoutAnImageIsASuccessWithNoImage()
        {
            TruckImageResponse image = await PortalManager.GetTruckImage(TenantID, TenantPIN, OperatorID, OperatorPIN, 42);

            Assert.True(image.Response.Success, image.Response.Message);
            Assert.False(image.ImageFound);
            Assert.Empty(image.ImageData);
        }

        [Fact]
        public async Task RestServerReachableAtTheSetAddressOnly()
        {
            Assert.True(await global::com.alvitra.SmartADMS.App.IsRestServerReachable());

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Settings.RestURL = "http://127.0.0.1:" + closedPort;
            try
            {
                Assert.False(await global::com.alvitra.SmartADMS.App.IsRestServerReachable());
            }
            finally
            {
                Settings.RestURL = portal.BaseUrl;
            }
        }
    }
}
