using System;
using System.Linq;
using Plugin.Bluetooth.Abstractions;
using Xunit;

namespace SmartADMS.Tests.Plugins
{
    public class BeaconAdvertisementTests
    {
        const string Uuid = "e2c56db5-dffb-48d2-b060-d0f5a71096e0";

        static BluetoothLEDevice Beacon(BluetoothLEDevice.TypeOfBeacon type)
        {
            return new BluetoothLEDevice
            {
                BeaconType = type, GUID = Uuid, MfgID = 0x004C, Major = 0x0102, Minor = 0x0304, TXPower = -59, MfgRsvd = 7,
                NID = "00112233445566778899", BID = "aabbccddeeff", URLScheme = 1, URL = "example.com/x.org",
                VBATT = 3012, TEMP = 21.5f, ADV_CNT = 70000, SEC_CNT = 123456, EID = "0102030405060708",
                ETLM = "00112233445566778899aabb", SALT = "a1b2", MIC = "c3d4"
            };
        }

        [Fact]
        public void IBeaconFrame_HasCompanyTypeUuidMajorMinorPower()
        {
            var data = Beacon(BluetoothLEDevice.TypeOfBeacon.iBeacon).GetAdvertisementBytes();
            Assert.Equal(25, data.Length);
            Assert.Equal(new byte[] { 0x00, 0x4C, 0x02, 0x15 }, data[0..4]);
            Assert.Equal(Convert.FromHexString(Uuid.Replace("-", "")), data[4..20]);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03, 0x04 }, data[20..24]);
            Assert.Equal(unchecked((byte)-59), data[24]);
        }

        [Fact]
        public void AltBeaconFrame_HasBeaconCodeAndReserved()
        {
            var data = Beacon(BluetoothLEDevice.TypeOfBeacon.AltBeacon).GetAdvertisementBytes();
            Assert.Equal(24, data.Length);
            Assert.Equal(new byte[] { 0xBE, 0xAC }, data[0..2]);
            Assert.Equal(Convert.FromHexString(Uuid.Replace("-", "")), data[2..18]);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03, 0x04 }, data[18..22]);
            Assert.Equal(unchecked((byte)-59), data[22]);
            Assert.Equal(7, data[23]);
        }

        [Fact]
        public void EddystoneUidFrame_HasNamespaceAndInstance()
        {
            var data = Beacon(BluetoothLEDevice.TypeOfBeacon.EddyStoneUID).GetAdvertisementBytes();
            Assert.Equal(22, data.Length);
            Assert.Equal(new byte[] { 0xAA, 0xFE, 0x00 }, data[0..3]);
            Assert.Equal(Convert.FromHexString("00112233445566778899"), data[4..14]);
            Assert.Equal(Convert.FromHexString("aabbccddeeff"), data[14..20]);
        }

        [Fact]
        public void EddystoneUrlFrame_EncodesSchemeAndExpansions()
        {
            var data = Beacon(BluetoothLEDevice.TypeOfBeacon.EddyStoneURL).GetAdvertisementBytes();
            Assert.Equal(new byte[] { 0xAA, 0xFE, 0x10, unchecked((byte)-59), 0x01 }, data[0..5]);
            // "example" + ".com/" (0x00) + "x" + ".org" (0x08)
            var expected = new byte[] { (byte)'e', (byte)'x', (byte)'a', (byte)'m', (byte)'p', (byte)'l', (byte)'e', 0x00, (byte)'x', 0x08 };
            Assert.Equal(expected, data[5..]);
        }

        [Fact]
        public void UnknownType_ReturnsRawBytes()
        {
            var raw = new byte[] { 1, 2, 3 };
            var device = new BluetoothLEDevice { RAW = raw };
            Assert.Same(raw, device.GetAdvertisementBytes());
        }
        static byte[] Record(byte type, byte[] data)
        {
            // flags, then one AD structure holding the data
            var record = new byte[] { 0x02, 0x01, 0x06, (byte)(data.Length + 1), type };
            return record.Concat(data).ToArray();
        }

        [Theory]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.iBeacon)]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.AltBeacon)]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.EddyStoneUID)]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.EddyStoneURL)]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.EddyStoneEID)]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.EddyStoneTLMUnEncrypted)]
        [InlineData(BluetoothLEDevice.TypeOfBeacon.EddyStoneTLMEncrypted)]
        public void ParseAdvertisement_ReadsBackWhatGetAdvertisementBytesWrote(BluetoothLEDevice.TypeOfBeacon type)
        {
            var frame = Beacon(type).GetAdvertisementBytes();
            // beacons travel as manufacturer data behind the company id (as StartTransmitting sends them, iBeacon without its
            // own company bytes); Eddystone as service data
            var onAir = type == BluetoothLEDevice.TypeOfBeacon.iBeacon ? frame[2..] : frame;
            var record = frame[0] == 0xAA ? Record(0x16, frame) : Record(0xFF, new byte[] { 0x4C, 0x00 }.Concat(onAir).ToArray());

            var device = BluetoothHelpers.ParseAdvertisement("b", "AA:BB:CC:DD:EE:FF", "False", true, -70, record);

            Assert.Equal(type, device.BeaconType);
            Assert.Equal(frame, device.GetAdvertisementBytes());
            Assert.Equal(("b", "AA:BB:CC:DD:EE:FF", -70, record), (device.Name, device.Address, device.Rssi, device.RAW));
        }

        [Fact]
        public void ParseAdvertisement_ReadsAppleIBeaconLayout()
        {
            var record = Convert.FromHexString("0201061AFF4C000215" + "E2C56DB5DFFB48D2B060D0F5A71096E0" + "00010002C5");

            var device = BluetoothHelpers.ParseAdvertisement(null, "DC:0D:30:12:34:56", "True", true, -65, record);

            Assert.Equal(BluetoothLEDevice.TypeOfBeacon.iBeacon, device.BeaconType);
            Assert.Equal((Uuid, 0x004C, 1, 2, -59), (device.GUID, device.MfgID, device.Major, device.Minor, device.TXPower));
            Assert.Equal(BluetoothHelpers.calculateAccuracy(-59, -65), device.Distance);
        }

        [Theory]
        [InlineData("02010603030D18050942616E64")] // flags, heart-rate service, name
        [InlineData("0201060AFF590001020304050607")] // manufacturer data that is no beacon
        [InlineData("0201061AFF4C000215E2C5")] // cut short
        public void ParseAdvertisement_LeavesOtherRecordsUnknownInRaw(string hex)
        {
            var record = Convert.FromHexString(hex);

            var device = BluetoothHelpers.ParseAdvertisement("x", "AA:BB:CC:DD:EE:FF", "False", true, -70, record);

            Assert.Equal(BluetoothLEDevice.TypeOfBeacon.Unknown, device.BeaconType);
            Assert.Same(record, device.GetAdvertisementBytes());
            Assert.Equal(-1, device.Distance);
        }

        [Theory]
        [InlineData(-59, -59, 1.01076)]   // at the calibrated 1 m power
        [InlineData(-59, -50, 0.19)]      // stronger than at 1 m: closer
        [InlineData(-59, -75, 5.83)]      // weaker: farther
        [InlineData(0, -75, -1)]          // power unknown
        [InlineData(-59, 0, -1)]          // no signal reading
        public void CalculateAccuracy_TurnsPowerAndRssiIntoMetres(int txPower, int rssi, double metres)
        {
            Assert.Equal(metres, BluetoothHelpers.calculateAccuracy(txPower, rssi), 2);
        }
    }
}
