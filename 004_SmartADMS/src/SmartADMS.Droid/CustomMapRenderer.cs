using System.Linq;
using Xamarin.Forms;

namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>The map renderer for CustomMap: it draws the work-order pins (CustomPins), which MapView leaves to the
    /// Android renderer, as one line on the console screen.</summary>
    internal static class CustomMapRenderer
    {
        public static void Init() => ConsoleScreen.RegisterRenderer(typeof(CustomMap), Describe);

        static string Describe(View view)
        {
            var map = (CustomMap)view;
            var pins = map.CustomPins.Where(p => p.Pin != null).Select(p => p.Pin.Label + " (" + p.Pin.Position + ")").ToList();
            return "Map: " + pins.Count + " work-order pin(s)" + (pins.Count > 0 ? ": " + string.Join("; ", pins) : "");
        }
    }
}
