using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents uncolored tiling pattern.
    /// </summary>
    public class PdfUncoloredTilingPattern : PdfTilingPattern {
        /// <summary>
        /// Creates new instance of the PdfUncoloredTilingPattern class.
        /// </summary>
        public PdfUncoloredTilingPattern(double width, double height) : base(width, height) {
            // PaintType 2 marks an uncolored tiling pattern, whose color is supplied when the
            // pattern is painted.
            patternContainer.ContentStreamContainer[PdfNames.PaintType] = new PdfCosNumber(2);
        }
    }
}
