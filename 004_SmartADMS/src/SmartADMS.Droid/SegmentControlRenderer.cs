using System.Linq;
using Xamarin.Forms;

namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>The renderer for SegmentControl, which marks the selected segment only by its colours: on the console
    /// screen the selected segment stands in brackets, e.g. "SegmentControl: [Delivered] | Pending".</summary>
    internal static class SegmentControlRenderer
    {
        public static void Init() => ConsoleScreen.RegisterRenderer(typeof(SegmentControl), Describe);

        static string Describe(View view)
        {
            var control = (SegmentControl)view;
            var segments = control.Children.OfType<Button>().Select((b, i) => i == control.SelectedSegment ? "[" + b.Text + "]" : b.Text);
            return "SegmentControl: " + string.Join(" | ", segments);
        }
    }
}
