using System;
using System.IO;
using System.Text.Json;
using Plugin.QuameRia;
using Xunit;

namespace SmartADMS.Tests.Plugins
{
    public class DeviceInfoTests
    {
        static readonly JsonElement Phone =
            JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "devices.json"))).RootElement.GetProperty("phone");

        [Theory]
        [InlineData(1, "AP")]
        [InlineData(2, "AT")]
        [InlineData(3, "AD")]
        [InlineData(0, "UK")]
        public void GetDeviceInfo_GivesThePhonesValues(int idiom, string deviceType)
        {
            var info = CrossQuameRia.Current.GetDeviceInfo(idiom);

            Assert.Equal(deviceType, info.DeviceType);
            Assert.Equal("Android", info.DeviceGroup);
            Assert.Equal(Phone.GetProperty("manufacturer").GetString(), info.Manufacturer);
            Assert.Equal(Phone.GetProperty("model").GetString(), info.Model);
            var sdk = (Android.OS.BuildVersionCodes)Phone.GetProperty("sdk").GetInt32();
            Assert.Equal($"{Phone.GetProperty("release").GetString()} - SDK: {sdk}", info.OSVersion);
            Assert.Equal(Phone.GetProperty("deviceId").GetString(), info.DeviceID);
            Assert.Equal(Phone.GetProperty("versionName").GetString(), info.AppVersion);
            Assert.True(info.IsFrontCameraAvailable);
            Assert.True(info.IsRearCameraAvailable);
            Assert.False(info.IsSimulator);
            // the screen in dp: pixels / density
            var screen = Phone.GetProperty("screen");
            var density = screen.GetProperty("density").GetDouble();
            Assert.Equal((int)(screen.GetProperty("widthPixels").GetInt32() / density), info.ScreenWidth);
            Assert.Equal((int)(screen.GetProperty("heightPixels").GetInt32() / density), info.ScreenHeight);
        }
    }
}
