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
        internal override PdfCosDictionaryContainer EditStore {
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
                    patternContainer[PdfNames.Shading] = shading.LoadWindow;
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
                PdfMatrix result = null;
                PdfCosArray array = patternContainer[PdfNames.Matrix] as PdfCosArray;
                if (array != null) {
                    result = new PdfMatrix(array.RebuildToolbar());
                }
                return result;
            }
            set {
                PdfCosArray array = null;
                if (value != null) {
                    array = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
                }
                patternContainer[PdfNames.Matrix] = array;
            }
        }
    }
}
