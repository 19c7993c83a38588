using System;
using Com.Starmicronics.Stario;
using Xunit;

namespace SmartADMS.Tests.StarIO
{
    // A Star printer's Bluetooth settings through StarBluetoothManager (001): kept per printer between managers.
    public class StarBluetoothManagerTests
    {
        const string Portable = "BT:00:12:F3:1A:2B:3C";   // SM-L200: PIN security, no auto-connect setting

        static StarBluetoothManager Opened()
        {
            var manager = new StarBluetoothManager(Portable, "", 10000, StarBluetoothManager.StarDeviceType.StarDeviceTypePortablePrinter);
            manager.Open();
            manager.LoadSetting();
            return manager;
        }

        [Fact]
        public void AppliedSettingsAreReadBackByANewManager()
        {
            string pin = new Random().Next(1000, 100000).ToString();
            var manager = Opened();
            Assert.True(manager.IsOpened);
            manager.PinCode = pin;
            manager.SecurityType = StarBluetoothManager.StarBluetoothSecurity.Pincode;
            manager.Apply();
            manager.Close();
            Assert.False(manager.IsOpened);

            var again = Opened();
            Assert.Equal(pin, again.PinCode);
            Assert.Same(StarBluetoothManager.StarBluetoothSecurity.Pincode, again.SecurityType);
            Assert.Equal("Star Micronics", again.BluetoothDeviceName);
            Assert.Same(StarBluetoothManager.StarDeviceType.StarDeviceTypePortablePrinter, again.DeviceType);
            again.Close();
        }

        [Fact]
        public void APinCodeOfFewerThanFourCharactersIsRefused()
        {
            var manager = Opened();
            manager.SecurityType = StarBluetoothManager.StarBluetoothSecurity.Pincode;
            manager.PinCode = "12";
            Assert.Equal("Invalid PIN code.", Assert.Throws<StarIOPortException>(() => manager.Apply()).Message);
            manager.Close();
        }

        [Fact]
        public void ASettingThePrinterLacksIsNotSupported()
        {
            var manager = Opened();
            Assert.Same(StarBluetoothManager.StarBluetoothSettingCapability.Nosupport, manager.AutoConnectCapability);
            Assert.Same(StarBluetoothManager.StarBluetoothSettingCapability.Support, manager.PinCodeCapability);
            Assert.Throws<StarIOPortException>(() => manager.AutoConnect = true);
            manager.Close();
        }

        [Fact]
        public void OnlyAnOpenBluetoothPrinterCanBeLoaded()
        {
            var manager = new StarBluetoothManager(Portable, "", 10000, StarBluetoothManager.StarDeviceType.StarDeviceTypePortablePrinter);
            Assert.Throws<StarIOPortException>(() => manager.LoadSetting());
            var network = new StarBluetoothManager("TCP:tsp654.local", "", 10000, StarBluetoothManager.StarDeviceType.StarDeviceTypeDesktopPrinter);
            Assert.Equal("Failed to open port", Assert.Throws<StarIOPortException>(() => network.Open()).Message);
        }
    }
}
