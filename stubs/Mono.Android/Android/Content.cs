// Stands in for Android.Content, Android.Content.PM and Android.Content.Res: the phone's context, package
// manager, secure-settings resolver, broadcast receivers and resources, with values from devices.json ("phone").
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;
using Android.Content.PM;
using Android.Telephony;

namespace Android.Content
{
    public abstract class Context
    {
        public const string TelephonyService = "phone";
        public const string BluetoothService = "bluetooth";

        static readonly PackageManager packageManager = new PackageManager();
        static readonly ContentResolver contentResolver = new ContentResolver();
        readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        public abstract Context ApplicationContext { get; }

        public virtual string PackageName => DeviceData.String(DeviceData.Section("phone"), "packageName");

        public virtual PackageManager PackageManager => packageManager;

        public virtual ContentResolver ContentResolver => contentResolver;

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case TelephonyService:
                    return new TelephonyManager();
                case BluetoothService:
                    return new BluetoothManager();
                default:
                    return null;
            }
        }

        /// <summary>Every permission the app asks for is granted.</summary>
        public virtual Permission CheckCallingOrSelfPermission(string permission) => Permission.Granted;

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
                receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            return null;
        }
    }

    public class ContentResolver
    {
    }

    public class Intent
    {
        public string Action { get; set; }
    }

    public class IntentFilter
    {
        readonly List<string> actions = new List<string>();

        public void AddAction(string action) => actions.Add(action);
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        public const string FeatureCamera = "android.hardware.camera";
        public const string FeatureCameraFront = "android.hardware.camera.front";

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }

        public virtual PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var phone = DeviceData.Section("phone");
            if (packageName != DeviceData.String(phone, "packageName"))
                throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName, VersionName = DeviceData.String(phone, "versionName") };
        }

        public virtual bool HasSystemFeature(string name)
        {
            foreach (var feature in DeviceData.Array(DeviceData.Section("phone"), "features"))
                if (feature.GetString() == name)
                    return true;
            return false;
        }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        static readonly Resources system = new Resources();

        /// <summary>The system resources; their display metrics are the phone's screen.</summary>
        public static Resources System => system;

        public virtual Android.Util.DisplayMetrics DisplayMetrics
        {
            get
            {
                var screen = DeviceData.Get(DeviceData.Section("phone"), "screen");
                return new Android.Util.DisplayMetrics
                {
                    WidthPixels = (int)DeviceData.Number(screen, "widthPixels"),
                    HeightPixels = (int)DeviceData.Number(screen, "heightPixels"),
                    Density = (float)DeviceData.Number(screen, "density", 1)
                };
            }
        }
    }
}
