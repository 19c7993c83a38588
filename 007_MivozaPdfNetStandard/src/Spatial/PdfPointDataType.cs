/*
 * Names the three coordinate components, Latitude through Altitude, numbered 0 to 2.
 */
namespace Mivoza.Pdf.Spatial
{
    public enum PdfPointDataType
    {
        Latitude = 0,
        Longitude = 1,
        Altitude = 2
    }
}
