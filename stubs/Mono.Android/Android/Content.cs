// Stands in for Android.Content, Android.Content.PM, Android.Content.Res and Android.Net.Uri: the phone's context,
// package manager, secure-settings resolver, broadcast receivers, intents to open files and resources, with values
// from devices.json ("phone").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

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

        /// <summary>Hands the intent to the app that handles it: ACTION_VIEW of a file opens the phone's viewer for its
        /// type, which says on the console what it opened. Outside an activity, only as a new task.</summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent?.Action != Intent.ActionView || intent.Data == null)
                throw new ActivityNotFoundException("No Activity found to handle Intent { act=" + intent?.Action + " }");
            if (!(this is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            // an app for Android 7 (N) or later may not hand out a file:// URI
            if (intent.Data.ToString().StartsWith("file:") && Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.N)
                throw new Android.OS.FileUriExposedException(intent.Data + " exposed beyond app through Intent.getData()");
            System.Console.WriteLine("(phone) opened " + intent.Data + " (" + intent.Type + ") in its viewer");
        }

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
        public const string ActionView = "android.intent.action.VIEW";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }
    }

    [System.Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NewTask = 0x10000000
    }

    public class ActivityNotFoundException : Java.Lang.Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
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

        /// <summary>The id of the first drawable, as aapt numbers them.</summary>
        const int FirstDrawableId = 0x7f020000;

        /// <summary>The app's packaged drawables: the pictures copied beside the program, numbered by name.</summary>
        static string[] Drawables() => Directory.GetFiles(AppContext.BaseDirectory, "*.png").OrderBy(f => f, StringComparer.Ordinal).ToArray();

        /// <summary>A drawable's id by its name (no extension); 0 when the app has none of that name.</summary>
        public virtual int GetIdentifier(string name, string defType, string defPackage)
        {
            int index = Array.FindIndex(Drawables(), f => Path.GetFileNameWithoutExtension(f) == name);
            return defType == "drawable" && index >= 0 ? FirstDrawableId + index : 0;
        }

        public virtual Stream OpenRawResource(int id)
        {
            string[] drawables = Drawables();
            if (id < FirstDrawableId || id - FirstDrawableId >= drawables.Length)
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return File.OpenRead(drawables[id - FirstDrawableId]);
        }

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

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

namespace Android.Net
{
    public sealed class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new System.ArgumentNullException(nameof(uriString)));

        public override string ToString() => text;
    }
}
