using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents transparency group.
    /// </summary>
    public class PdfTransparencyGroup : PdfGroupXObject {
        /// <summary>
        /// Creates new instance of the PdfTransparencyGroup class.
        /// </summary>
        public PdfTransparencyGroup() {
            cosGroup[PdfNames.S] = PdfNames.Transparency;
        }
        private PdfColorSpace colorSpace;
        /// <summary>
        /// Creates new instance of the PdfTransparencyGroup class.
        /// </summary>
        internal PdfTransparencyGroup(PdfCosDictionary baseDictionary) : base(baseDictionary) {
            PdfCosObject csEntry = baseDictionary[PdfNames.CS];
            if (csEntry != null) {
                colorSpace = PdfColorSpace.CreateFromCosColorSpace(csEntry);
            }
        }
        /// <summary>
        /// Gets or sets color space.
        /// </summary>
        public PdfColorSpace ColorSpace {
            get {
                return colorSpace;
            }
            set {
                colorSpace = value;
                if (colorSpace != null) {
                    cosGroup[PdfNames.CS] = colorSpace.CosColorSpace;
                }
                else {
                    cosGroup[PdfNames.CS] = null;
                }
            }
        }
        /// <summary>
        /// Gets or sets value whether the group is isolated.
        /// </summary>
        public bool Isolated {
            get {
                return cosGroup.GetKeyValueAsBool(PdfNames.I, false);
            }
            set {
                cosGroup[PdfNames.I] = new PdfCosBoolean(value);
            }
        }
        /// <summary>
        /// Gets or sets value whether the group is knockout.
        /// </summary>
        public bool Knockout {
            get {
                return cosGroup.GetKeyValueAsBool(PdfNames.K, false);
            }
            set {
                cosGroup[PdfNames.K] = new PdfCosBoolean(value);
            }
        }
    }
}
