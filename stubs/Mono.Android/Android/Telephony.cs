// Stands in for Android.Telephony.TelephonyManager: the phone's device id (IMEI) from devices.json ("phone").
using Android.App;

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>The IMEI; null when the phone has none (devices.json "deviceId" absent).</summary>
        public virtual string DeviceId => DeviceData.String(DeviceData.Section("phone"), "deviceId");
    }
}
