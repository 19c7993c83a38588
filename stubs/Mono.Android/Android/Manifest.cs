// Stands in for Android.Manifest: the permission names the app checks.
namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }
}
