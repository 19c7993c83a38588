/*
 * Names the two interpolation modes, numbered 1 and 3.
 */
namespace Mivoza.Pdf.PdfFunctions
{
    public enum PdfFunctionInterpolationMode
    {
        Linear = 1,
        CubicSpline = 3
    }
}
