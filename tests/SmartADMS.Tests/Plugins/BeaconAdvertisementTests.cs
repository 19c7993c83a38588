using System;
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
                NID = "00112233445566778899", BID = "aabbccddeeff", URLScheme = 1, URL = "example.com/x.org"
            };
        }

        [Fact]
        public void IBeaconFrame_HasCompanyUuidMajorMinorPower()
        {
            var data = Beacon(BluetoothLEDevice.TypeOfBeacon.iBeacon).GetAdvertisementBytes();
            Assert.Equal(23, data.Length);
            Assert.Equal(new byte[] { 0x00, 0x4C }, data[0..2]);
            Assert.Equal(Guid.Parse(Uuid).ToByteArray(), data[2..18]);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03, 0x04 }, data[18..22]);
            Assert.Equal(unchecked((byte)-59), data[22]);
        }

        [Fact]
        public void AltBeaconFrame_HasBeaconCodeAndReserved()
        {
            var data = Beacon(BluetoothLEDevice.TypeOfBeacon.AltBeacon).GetAdvertisementBytes();
            Assert.Equal(24, data.Length);
            Assert.Equal(new byte[] { 0xBE, 0xAC }, data[0..2]);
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
    }
}
