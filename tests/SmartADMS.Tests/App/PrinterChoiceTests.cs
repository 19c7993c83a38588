using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SmartADMS.Tests.App
{
    // The printer type chosen on the Settings page, printers of that type discovered (devices.json
    // beside the binaries: Zebra over LinkOS, Rongta among the paired Bluetooth devices), the choice saved.
    public class PrinterChoiceTests
    {
        static readonly Dictionary<string, object> Credentials = new Dictionary<string, object>
        {
            ["TenantID"] = "GULFCOAST", ["TenantPIN"] = "4711", ["OperatorID"] = "LOADER01", ["OperatorPIN"] = "2468",
        };

        [Fact]
        public void PrinterType_Discovery_ChoiceSaved()
        {
            using (var app = new AppSession(Credentials))
            {
                Assert.DoesNotContain("cbxPrinterType", app.Screen);
                Assert.Contains("[cbxPrinterType] ComboBox: Zebra [0:Zebra, 1:Star Micronics, 2:Rongta]", app.Do("toggle Print ticket"));

                string zebras = app.Do("tap Printer:");
                Assert.StartsWith("== Paired devices ==", zebras);
                Assert.Contains("Name: | ZQ520 (AC3FA41D527E) | Address: | AC:3F:A4:1D:52:7E | Connection: | BLT", zebras);
                Assert.Contains("Name: | zt230.local | Address: | zt230.local | Connection: | NET", zebras);
                app.Do("tap zt230.local");
                Assert.Contains("Button: Printer: zt230.local", app.Do("tap Save"));
                JObject settings = SyncedStart.StoredSettings(app);
                Assert.Equal("zt230.local", (string)settings["PrinterAddress"]);
                Assert.Equal(2, (int)settings["PrinterTypeOfConnection"]); // Network: printed to over TCP port 9100

                app.Do("pick cbxPrinterType Rongta");
                Assert.Equal(2, (int)SyncedStart.StoredSettings(app)["PrinterType"]);
                string paired = app.Do("tap Printer:");
                Assert.Contains("Name: | RPP300 | Address: | 66:12:8A:3C:01:F2 | Connection: | BLT", paired);
                app.Do("tap RPP300");
                Assert.Contains("Button: Printer: RPP300", app.Do("tap Save"));
                settings = SyncedStart.StoredSettings(app);
                Assert.Equal("66:12:8A:3C:01:F2", (string)settings["PrinterAddress"]);
                Assert.Equal("RPP300", (string)settings["PrinterName"]);
                Assert.Equal(0, (int)settings["PrinterTypeOfConnection"]);
            }
        }

        [Fact]
        public void Save_WithNoPrinterTapped_SaysNoDeviceSelected()
        {
            using (var app = new AppSession(Credentials))
            {
                app.Do("toggle Print ticket");
                app.Do("tap Printer:");
                string refused = app.Do("tap Save");
                Assert.Contains("No device selected.", refused);
                Assert.StartsWith("== Paired devices ==", app.Do("answer OK"));
                Assert.Null(SyncedStart.StoredSettings(app)["PrinterAddress"]);
            }
        }
    }
}
