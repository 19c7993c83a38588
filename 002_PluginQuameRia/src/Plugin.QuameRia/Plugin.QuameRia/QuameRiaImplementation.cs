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
            DeviceInfo x = new DeviceInfo();
            try
            {
                string VersionNumber = Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName, 0).VersionName;
                x.AppVersion = VersionNumber;

                x.IsFrontCameraAvailable = Android.App.Application.Context.ApplicationContext.PackageManager.HasSystemFeature(PackageManager.FeatureCameraFront);
                x.IsRearCameraAvailable = Android.App.Application.Context.ApplicationContext.PackageManager.HasSystemFeature(PackageManager.FeatureCamera);
                x.IsSimulator = Build.Product.Equals("google_sdk");

                x.Manufacturer = Build.Manufacturer;
                x.Model = Build.Model;
                x.OSVersion = string.Format("{0} - SDK: {1}", Build.VERSION.Release, Build.VERSION.SdkInt);
                var tel = Android.App.Application.Context.ApplicationContext.GetSystemService(Context.TelephonyService) as TelephonyManager;

                x.DeviceGroup = "Android";
                switch (xfdevicetype)
                {
                    case 1:
                        x.DeviceType = "AP";
                        break;
                    case 2:
                        x.DeviceType = "AT";
                        break;
                    case 3:
                        x.DeviceType = "AD";
                        break;
                    default:
                        x.DeviceType = "UK";
                        break;
                }
                x.DeviceID = new Lazy<string>(() =>
                {
                    if (!CheckPermission(Android.Manifest.Permission.ReadPhoneState))
                        return null;

                    if (tel?.DeviceId == null)
                        return Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    else
                        return tel.DeviceId;
                 }).Value;

                var metrics = Resources.System.DisplayMetrics;
                x.ScreenHeight = (int)(metrics.HeightPixels / metrics.Density);
                x.ScreenWidth = (int)(metrics.WidthPixels / metrics.Density);
            }
            catch (Exception)
            {
                // Unable to get some device information; those values keep their defaults.
            }
            return x;
        }
        public static bool CheckPermission(string permission)
        {
            if (Android.App.Application.Context.ApplicationContext.CheckCallingOrSelfPermission(permission) == Android.Content.PM.Permission.Granted)
                return true;

            Console.WriteLine($"{permission} was not granted in your manifest");
            return false;
        }
    }
}
