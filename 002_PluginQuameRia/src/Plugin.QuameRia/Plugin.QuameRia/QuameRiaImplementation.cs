/*
 * Builds a DeviceInfo snapshot on Android from the application context, the Build constants, the
 * telephony service and the system display metrics. All fields are filled one after another inside
 * a single try block. The caller's integer picks the device type code. CheckPermission gates the
 * device identifier read and writes a console message when the permission is missing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Provider;
using Android.Telephony;
using Android.OS;
using Android.Content.Res;
using Android;
using Android.Content.PM;
using Plugin.QuameRia.Abstractions;

namespace Plugin.QuameRia
{
	/// <summary>
	/// Implementation for QuameRia
	/// </summary>
	public class QuameRiaImplementation : IQuameRia
	{
        public DeviceInfo GetDeviceInfo(int xfdevicetype)
        {
            DeviceInfo info = new DeviceInfo();
            // Fields are assigned in order, so an exception partway through stops every later
            // assignment while the earlier ones stay filled.
            try
            {
                info.AppVersion = Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName, 0).VersionName;

                info.IsFrontCameraAvailable = Android.App.Application.Context.ApplicationContext.PackageManager.HasSystemFeature(PackageManager.FeatureCameraFront);
                info.IsRearCameraAvailable = Android.App.Application.Context.ApplicationContext.PackageManager.HasSystemFeature(PackageManager.FeatureCamera);
                // IsSimulator is true only when Build.Product equals this exact string, compared
                // case-sensitively.
                info.IsSimulator = Build.Product.Equals("google_sdk");

                info.Manufacturer = Build.Manufacturer;
                info.Model = Build.Model;
                info.OSVersion = string.Format("{0} - SDK: {1}", Build.VERSION.Release, Build.VERSION.SdkInt);
                // The as-cast yields null rather than throwing if the service is not a
                // TelephonyManager, and the null-conditional access below handles that case.
                var telephony = Android.App.Application.Context.ApplicationContext.GetSystemService(Context.TelephonyService) as TelephonyManager;

                info.DeviceGroup = "Android";
                // Only the values 1, 2 and 3 map to their own codes. Any other value, including 0
                // or a negative number, gets the default code.
                switch (xfdevicetype)
                {
                    case 1:
                        info.DeviceType = "AP";
                        break;
                    case 2:
                        info.DeviceType = "AT";
                        break;
                    case 3:
                        info.DeviceType = "AD";
                        break;
                    default:
                        info.DeviceType = "UK";
                        break;
                }
                // Reading Value at once runs the factory here, so DeviceID ends up as a plain
                // string computed now. It is null without the phone-state permission. Otherwise it
                // is the telephony device ID, or the secure-settings Android ID when there is no
                // telephony manager or its ID is null.
                info.DeviceID = new Lazy<string>(() =>
                {
                    if (!CheckPermission(Android.Manifest.Permission.ReadPhoneState))
                        return null;

                    if (telephony?.DeviceId == null)
                        return Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    else
                        return telephony.DeviceId;
                 }).Value;

                var metrics = Resources.System.DisplayMetrics;
                // Dividing pixels by density gives density-independent units, and the cast
                // truncates the result. For example, 1920 px at density 3.0 gives 640.
                info.ScreenHeight = (int)(metrics.HeightPixels / metrics.Density);
                info.ScreenWidth = (int)(metrics.WidthPixels / metrics.Density);
            }
            catch (Exception)
            {
                // Unable to get some device information; those values keep their defaults.
            }
            return info;
        }
        public static bool CheckPermission(string permission)
        {
            // The check passes if either the calling process or this app holds the permission. Any
            // other result falls through to the log line and returns false.
            if (Android.App.Application.Context.ApplicationContext.CheckCallingOrSelfPermission(permission) == Android.Content.PM.Permission.Granted)
                return true;

            Console.WriteLine($"{permission} was not granted in your manifest");
            return false;
        }
    }
}
