/*
 * Holds the header values of a font-metrics file as plain internal fields, all starting at zero.
 * There is no logic here; whichever code fills the object decides which fields carry meaning.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class ActivatorLayout
    {
        internal ushort version = 0;
        internal ulong size = 0;
        internal byte[] copyright;
        internal ushort type = 0;
        internal ushort points = 0;
        internal ushort vertRes = 0;

        internal ushort horizRes = 0;
        internal ushort ascent = 0;
        internal ushort internalLeading = 0;
        internal ushort externalLeading = 0;

        internal byte italic = 0;
        internal byte underline = 0;
        internal byte strikeOut = 0;
        internal ushort weight = 0;

        internal byte charSet = 0;
        internal ushort pixWidth = 0;
        internal ushort pixHeight = 0;
        internal byte pitchAndFamily = 0;

        internal ushort avgWidth = 0;
        internal ushort maxWidth = 0;
        internal byte firstChar = 0;
        internal byte lastChar = 0;
        internal byte defaultChar = 0;

        internal byte breakChar = 0;
        internal ushort widthBytes = 0;
        internal ulong device = 0;
        internal ulong face = 0;

        internal ulong bitsPointer = 0;
        internal ulong bitsOffset = 0;
        internal ushort sizeFields = 0;
        internal ulong extMetricsOffset = 0;

        internal ulong extentTable = 0;
        internal ulong originTable = 0;
        internal ulong pairKernTable = 0;
        internal ulong trackKernTable = 0;

        internal ulong driverInfo = 0;

      
    }
}
