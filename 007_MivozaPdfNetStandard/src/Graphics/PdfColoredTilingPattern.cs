using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents colored tiling pattern.
    /// </summary>
    public class PdfColoredTilingPattern : PdfTilingPattern {
        /// <summary>
        /// Creates new instance of the PdfColoredTilingPattern class.
        /// </summary>
        public PdfColoredTilingPattern(double width, double height) : base(width, height) {
            // PaintType 1 marks a colored tiling pattern, whose content stream sets its own
            // colors.
            patternContainer.ContentStreamContainer[PdfNames.PaintType] = new PdfCosNumber(1);
        }
    }
}
