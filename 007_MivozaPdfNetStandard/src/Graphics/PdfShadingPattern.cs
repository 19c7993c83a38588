using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents shading pattern.
    /// </summary>
    public class PdfShadingPattern : PdfPattern {
        private PdfCosDictionaryContainer patternContainer;
        private PdfShading shading;
        private PdfMatrix matrix;
        /// <summary>
        /// Creates new instance of the PdfShadingPattern class.
        /// </summary>
        public PdfShadingPattern() {
            patternContainer = new PdfCosDictionaryContainer();
            patternContainer[PdfNames.Type] = PdfNames.Pattern;
            patternContainer[PdfNames.PatternType] = new PdfCosNumber(2);
        }
        /// <summary>
        /// Creates new instance of the PdfShadingPattern class.
        /// </summary>
        /// <param name="shading"><see cref="Mivoza.Pdf.Graphics.PdfShading"/></param>
        public PdfShadingPattern(PdfShading shading)
            : this() {
            Shading = shading;
        }
        internal override PdfCosDictionaryContainer PatternDictionary {
            get {
                return patternContainer;
            }
        }
        /// <summary>
        /// Gets or sets shading that define pattern.
        /// </summary>
        public PdfShading Shading {
            get {
                return shading;
            }
            set {
                shading = value;
                if (shading != null) {
                    patternContainer[PdfNames.Shading] = shading.ShadingDictionary;
                }
                else {
                    patternContainer[PdfNames.Shading] = null;
                }
            }
        }
        /// <summary>
        /// Gets or sets matrix.
        /// </summary>
        public PdfMatrix Matrix {
            get {
                return matrix;
            }
            set {
                matrix = value;
                PdfCosArray array = null;
                if (value != null) {
                    array = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
                }
                patternContainer[PdfNames.Matrix] = array;
            }
        }
        /// <summary>
        /// Writes the matrix followed by the page's mapping: the pattern space is the page's default (bottom-up) space,
        /// not the top-down coordinates the page's content draws in.
        /// </summary>
        internal void PlaceOnPage(double[] pageMatrix) {
            PdfMatrix placed = matrix != null ? new PdfMatrix(matrix) : new PdfMatrix();
            placed.Multiply(new PdfMatrix(pageMatrix), true);
            patternContainer[PdfNames.Matrix] = new PdfCosArray(new double[] { placed.M11, placed.M12, placed.M21, placed.M22, placed.TX, placed.TY });
        }
    }
}
