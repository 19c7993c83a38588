using System.Collections.Generic;
using System.IO;
using SmartApp = com.alvitra.SmartADMS.App;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace SmartADMS.Tests.App
{
    // The app font size picked on the Settings page sets the sizes the pages are built with.
    public class FontSizeTests
    {
        [Fact]
        public void AppFontSize_Large_ChangesTheAppsSizes()
        {
            var settings = new Dictionary<string, object> { ["TenantID"] = "GULFCOAST", ["OperatorID"] = "LOADER01" };
            using (var app = new AppSession(settings))
            {
                double medium = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), large = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                Assert.True(large > medium);
                Assert.Contains("Picker: Medium [0:Micro, 1:Small, 2:Medium, 3:Large]", app.Screen);
                Assert.Equal(medium, SmartApp.SmallMediumLabel);

                Assert.Contains("Picker: Large [0:Micro, 1:Small, 2:Medium, 3:Large]", app.Do("pick \"App font size\" Large"));
                Assert.Equal((int)SmartApp.AppFontSize.Large, (int)JObject.Parse(File.ReadAllText(Path.Combine(app.DataFolder, "settings.json")))["AppFontSize"]);
                Assert.Equal(large, SmartApp.SmallMediumLabel);
                Assert.Equal(large, (double)Application.Current.Resources["SmallMediumLabel"]);

                // a page opened now is built with the new size
                Assert.StartsWith("== About ==", app.Do("tap About"));
                var deviceId = (Label)ConsoleScreen.CurrentPage.FindByName("lblDeviceID");
                Assert.Equal(large, deviceId.FontSize);
            }
        }
    }
}
