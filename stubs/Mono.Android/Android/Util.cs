// Stands in for Android.Util: DisplayMetrics (the screen size in pixels and its density, pixels per dp) and
// AndroidRuntimeException.
namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }

    public class AndroidRuntimeException : Java.Lang.Exception
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}
