/*
 * Codes returned by GetTextRenderingMode, telling which of pen and brush carry a color.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal enum StrokeBrushMerge : int
    {
        Fill = 0,
        Stroke = 1,
        StrokeFill = 2,
        Text = 3
    }
}
