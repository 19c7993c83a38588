using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using Plugin.Bluetooth;
using Plugin.Bluetooth.Abstractions;
using Xunit;

namespace SmartADMS.Tests.Plugins
{
    public class BluetoothPluginTests
    {
        const string SerialPort = "00001101-0000-1000-8000-00805f9b34fb";
        const string Scale = "00:1B:35:0A:4C:21";

        static readonly JsonElement[] Known = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "devices.json")))
            .RootElement.GetProperty("bluetooth").GetProperty("devices").EnumerateArray().ToArray();

        static bool Bonded(JsonElement d) => d.TryGetProperty("bonded", out var b) && b.GetBoolean();

        static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Thread.Sleep(20);
            }
        }

        [Fact]
        public async Task IsBluetoothOn_IsTheAdapterState()
        {
            Assert.True(await CrossBluetooth.Current.IsBluetoothOn());
        }

        [Fact]
        public async Task GetPairedDevices_ListsTheBondedDevicesWithTheirServices()
        {
            var paired = (await CrossBluetooth.Current.GetPairedDevices()).Cast<AndroidBluetoothDevice>().ToList();

            var bonded = Known.Where(Bonded).ToList();
            Assert.Equal(bonded.Select(d => d.GetProperty("address").GetString()), paired.Select(d => d.Address));
            Assert.Equal(bonded.Select(d => d.GetProperty("name").GetString()), paired.Select(d => d.Name));
            Assert.Equal(bonded.Select(d => Enum.Parse<Plugin.Bluetooth.Abstractions.BluetoothDeviceType>(d.GetProperty("type").GetString())), paired.Select(d => d.Type));
            Assert.Equal(bonded.Select(d => d.GetProperty("uuids").EnumerateArray().Select(u => Guid.Parse(u.GetString()))), paired.Select(d => d.UniqueIdentifiers.AsEnumerable()));
        }

        [Theory]
        [InlineData(SerialPort)]
        [InlineData("00001101000010008000 00805F9B34FB")]
        [InlineData("1101")]
        public async Task FindDevicesWithIdentifier_GivesThePairedDevicesOfferingTheService(string identifier)
        {
            var found = (await CrossBluetooth.Current.FindDevicesWithIdentifier(identifier.Replace(" ", ""))).Cast<AndroidBluetoothDevice>().ToList();

            var expected = Known.Where(d => Bonded(d) && d.GetProperty("uuids").EnumerateArray().Any(u => u.GetString() == SerialPort));
            Assert.Equal(expected.Select(d => d.GetProperty("address").GetString()), found.Select(d => d.Address));
            Assert.All(found, d => Assert.Equal(Guid.Parse(SerialPort), d.UniqueIdentifier));
        }

        [Theory]
        [InlineData("0000feed-0000-1000-8000-00805f9b34fb")]
        [InlineData("no service")]
        public async Task FindDevicesWithIdentifier_IsEmptyForAnUnofferedOrUnreadableId(string identifier)
        {
            Assert.Empty(await CrossBluetooth.Current.FindDevicesWithIdentifier(identifier));
        }

        [Fact]
        public async Task StartScan_FillsDevicesFromAdvertisements_StopScanStopsIt()
        {
            var bluetooth = new BluetoothImplementation();

            Assert.True(await bluetooth.StartScan(new List<string>()));
            Assert.True(bluetooth.IsScanning);
            WaitFor(() => bluetooth.Devices.Count == 3);
            await bluetooth.StopScan();
            Assert.False(bluetooth.IsScanning);

            var beacon = bluetooth.Devices.Single(d => d.Address == "DC:0D:30:12:34:56");
            Assert.Equal(BluetoothLEDevice.TypeOfBeacon.iBeacon, beacon.BeaconType);
            Assert.Equal("e2c56db5-dffb-48d2-b060-d0f5a71096e0", beacon.GUID);
            Assert.Equal((0x004C, 1, 2, -59, -65), (beacon.MfgID, beacon.Major, beacon.Minor, beacon.TXPower, beacon.Rssi));
            Assert.Equal(BluetoothHelpers.calculateAccuracy(-59, -65), beacon.Distance);
            Assert.True(beacon.Distance > 1);

            var eddystone = bluetooth.Devices.Single(d => d.Address == "E4:5F:01:7A:00:10");
            Assert.Equal(BluetoothLEDevice.TypeOfBeacon.EddyStoneURL, eddystone.BeaconType);
            Assert.Equal((3, "example.com", -21), (eddystone.URLScheme, eddystone.URL, eddystone.TXPower));
            Assert.Equal(BluetoothHelpers.calculateAccuracy(-21, -70), eddystone.Distance);

            var band = bluetooth.Devices.Single(d => d.Address == "C8:0F:10:5A:22:9B");
            Assert.Equal(BluetoothLEDevice.TypeOfBeacon.Unknown, band.BeaconType);
            Assert.Equal("Band", band.Name);
            Assert.Equal(Convert.FromHexString("02010603030D18050942616E64"), band.RAW);

            // stopped: nothing more arrives
            await bluetooth.ClearDevices();
            Thread.Sleep(1200);
            Assert.Empty(bluetooth.Devices);
        }

        [Theory]
        [InlineData("0000feaa00001000800000805f9b34fb", "E4:5F:01:7A:00:10")]
        [InlineData("0000180d00001000800000805f9b34fb", "C8:0F:10:5A:22:9B")]
        public async Task StartScan_WithServiceIds_ReportsOnlyDevicesAdvertisingThem(string uuid, string address)
        {
            var bluetooth = new BluetoothImplementation();

            await bluetooth.StartScan(new List<string> { uuid });
            Thread.Sleep(1200);
            await bluetooth.StopScan();

            Assert.Equal(address, Assert.Single(bluetooth.Devices).Address);
        }

        [Fact]
        public async Task StartTransmitting_AdvertisesTheBeaconUntilStopped()
        {
            var bluetooth = new BluetoothImplementation();
            var beacon = new BluetoothLEDevice
            {
                BeaconType = BluetoothLEDevice.TypeOfBeacon.iBeacon, GUID = "5a4bcfce-174e-4bac-a814-092e77f6b7e5",
                MfgID = 0x004C, Major = 0x1234, Minor = 0x5678, TXPower = -59
            };
            var advertiser = BluetoothAdapter.DefaultAdapter.BluetoothLeAdvertiser;

            Assert.True(await bluetooth.StartTransmitting(beacon));

            Assert.True(bluetooth.IsAdvertising);
            var (settings, data) = Assert.Single(advertiser.Transmitting);
            Assert.Equal((AdvertiseMode.LowLatency, true, 0, AdvertiseTx.High), (settings.Mode, settings.IsConnectable, settings.Timeout, settings.TxPowerLevel));
            Assert.True(data.IncludeDeviceName && data.IncludeTxPowerLevel);
            var sent = Assert.Single(data.ManufacturerSpecificData);
            Assert.Equal((0x004C, "0215" + "5A4BCFCE174E4BACA814092E77F6B7E5" + "12345678C5"), (sent.Key, Convert.ToHexString(sent.Value)));

            // a second beacon is refused while the first is on the air
            Assert.False(await bluetooth.StartTransmitting(beacon));
            Assert.Single(advertiser.Transmitting);

            await bluetooth.StopTransmitting();
            Assert.False(bluetooth.IsAdvertising);
            Assert.Empty(advertiser.Transmitting);
        }

        [Theory]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.iBeacon, 0x004C)]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.AltBeacon, 0x0118)]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.EddyStoneURL, 0x00FE)]
        public async Task StartTransmitting_SendsWhatAScannerReadsBack(BluetoothLEDevice.TypeOfBeacon type, int company)
        {
            var bluetooth = new BluetoothImplementation();
            var beacon = new BluetoothLEDevice { BeaconType = type, MfgID = company, TXPower = -59 };
            if (type == BluetoothLEDevice.TypeOfBeacon.EddyStoneURL)
                (beacon.URLScheme, beacon.URL) = (3, "example.com");
            else
                (beacon.GUID, beacon.Major, beacon.Minor) = ("2f234454-cf6d-4a0f-adf2-f4911ba9ffa6", 0x1234, 0x5678);

            await bluetooth.StartTransmitting(beacon);
            var transmitting = BluetoothAdapter.DefaultAdapter.BluetoothLeAdvertiser.Transmitting;
            await bluetooth.StopTransmitting();

            var (id, data) = Assert.Single(Assert.Single(transmitting).Value.ManufacturerSpecificData);
            Assert.Equal(company, id);
            if (type != BluetoothLEDevice.TypeOfBeacon.EddyStoneURL)
                Assert.Equal(Convert.FromHexString(beacon.GUID.Replace("-", "")), data[2..18]);
            // a scanner receives one manufacturer-data structure: length, 0xFF, the company id little-endian, the data
            var record = new byte[] { (byte)(data.Length + 3), 0xFF, (byte)id, (byte)(id >> 8) }.Concat(data).ToArray();
            var read = BluetoothHelpers.ParseAdvertisement("b", "AA:BB:CC:DD:EE:FF", "False", true, -70, record);
            Assert.Equal((type, beacon.GUID, beacon.Major, beacon.Minor, -59, beacon.URL), (read.BeaconType, read.GUID, read.Major, read.Minor, read.TXPower, read.URL));
        }

        sealed class SerialLog
        {
            public readonly List<string> Notes = new List<string>();
            public readonly List<byte> Bytes = new List<byte>();

            public SerialLog(IBluetooth bluetooth)
            {
                bluetooth.SerialPortNotification += (s, e) => { lock (this) Notes.Add(e.Message); };
                bluetooth.SerialPortChanged += (s, e) => { lock (this) Bytes.AddRange(e.RawData); };
            }

            public bool Has(string note) { lock (this) return Notes.Contains(note); }
        }

        static Task<bool> StartReading(IBluetooth bluetooth, string address) =>
            bluetooth.StartReadingBluetooth(address, 8, Serial_BaudRate.BaudRate_9600, Serial_Parity.NONE, Serial_DataBits.EIGHT, Serial_StopBits.ONE);

        [Fact]
        public async Task StartReadingBluetooth_RaisesStateNameAndTheDevicesBytes_StopEndsIt()
        {
            var bluetooth = new BluetoothImplementation();
            var log = new SerialLog(bluetooth);
            var serial = Encoding.ASCII.GetBytes(Known.Single(d => d.GetProperty("address").GetString() == Scale).GetProperty("serial").GetString());

            Assert.True(await StartReading(bluetooth, Scale));
            WaitFor(() => { lock (log) return log.Bytes.Count == serial.Length; });
            Assert.Equal(serial, log.Bytes);
            Assert.Equal(new[] { "STATE_CONNECTING", "Connected to Scale", "STATE_CONNECTED" }, log.Notes);

            Assert.True(await bluetooth.StopReadingBluetooth());
            WaitFor(() => log.Has("STATE_LISTEN"));
            Thread.Sleep(200);
            Assert.Equal(new[] { "STATE_CONNECTING", "Connected to Scale", "STATE_CONNECTED", "STATE_LISTEN" }, log.Notes);
        }

        [Theory]
        [InlineData("00:00:00:00:00:01")] // nobody there
        [InlineData("70:BF:92:11:6E:03")] // a headset: no serial port service
        public async Task StartReadingBluetooth_ReportsAFailedConnection(string address)
        {
            var bluetooth = new BluetoothImplementation();
            var log = new SerialLog(bluetooth);

            Assert.True(await StartReading(bluetooth, address));
            WaitFor(() => log.Has("STATE_LISTEN"));
            Assert.Equal(new[] { "STATE_CONNECTING", "Unable to connect device", "STATE_LISTEN" }, log.Notes);
        }

        [Fact]
        public async Task StartReadingBluetooth_RefusesABadAddress_StopWithoutStartFails()
        {
            var bluetooth = new BluetoothImplementation();

            Assert.False(await StartReading(bluetooth, "scale"));
            Assert.False(await bluetooth.StopReadingBluetooth());
        }
    }
}
