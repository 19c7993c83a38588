// Stands in for Android.Provider.Settings.Secure: the phone's secure settings from devices.json ("phone", "secure").
using Android.App;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>A secure setting by name, or null when the phone has no such setting.</summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                return DeviceData.String(DeviceData.Get(DeviceData.Section("phone"), "secure"), name);
            }
        }
    }
}
