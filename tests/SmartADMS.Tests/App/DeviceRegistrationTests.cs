using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartADMS.Tests.App
{
    // When the main page first shows with credentials set and the portal reachable, the app sends the device's
    // hardware (PUT /v1/devices/adms: type, id, app and OS version from the phone, devices.json here).
    [Collection(PortalServer.Collection)]
    public class DeviceRegistrationTests
    {
        readonly PortalServer portal;

        public DeviceRegistrationTests(PortalServer portal) { this.portal = portal; }

        [Fact]
        public void MainPageAtStart_SendsTheHardware()
        {
            var phone = JObject.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "devices.json")))["phone"];
            int since = portal.Output.Length;
            using (var app = SyncedStart.Start(portal))
            {
                SyncedStart.WaitForLog(portal, since, "PUT /v1/devices/adms -> 200");
                SyncedStart.WaitForLog(portal, since, $"Hardware Android {phone["deviceId"]}, app {phone["versionName"]}, OS {phone["release"]}");
            }
        }
    }
}
