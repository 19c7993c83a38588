// Stands in for Android.Util.DisplayMetrics: the screen size in pixels and its density (pixels per dp).
namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}
