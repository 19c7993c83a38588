/*
 * Keeps all tiling-pattern state in one form XObject. Every property reads or writes keys of its
 * stream dictionary, and PatternDictionary hands out that same dictionary as the pattern object.
 * The constructor turns a fresh form XObject into a tiling pattern dictionary, and Graphics draws
 * one tile into it. Replacing PatternContainer swaps the whole state at once, as
 * CreateFromDictionary does with a parsed stream.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents tiling pattern.
    /// </summary>
    public abstract class PdfTilingPattern : PdfPattern {
        protected PdfFormXObject patternContainer;
        /// <summary>
        /// Gets or sets pattern container.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfFormXObject PatternContainer {
            get {
                return patternContainer;
            }
            // Every other member reads through this container, so it must hold a non-null value
            // before any of them is used.
            set {
                patternContainer = value;
            }
        }
        internal override PdfCosDictionaryContainer PatternDictionary {
            get {
                return patternContainer.ContentStreamContainer;
            }
        }
        /// <summary>
        /// Gets graphics that can be used to draw pattern.
        /// </summary>
        public PdfGraphics Graphics {
            get {
                return patternContainer.Graphics;
            }
        }
        /// <summary>
        /// Gets pattern width.
        /// </summary>
        public double Width {
            get {
                return patternContainer.Width;
            }
        }
        /// <summary>
        /// Gets pattern height.
        /// </summary>
        public double Height {
            get {
                return patternContainer.Height;
            }
        }
        /// <summary>
        /// Gets or sets horizontal spacing.
        /// </summary>
        public double XStep {
            get {
                // A missing XStep reads as 0. The constructor always writes one, so 0 shows up
                // only when a container set through PatternContainer lacks the key.
                return patternContainer.ContentStreamContainer.GetKeyValueAsNumber("/XStep", 0);
            }
            set {
                patternContainer.ContentStreamContainer[PdfNames.XStep] = new PdfCosNumber(value);
            }
        }
        /// <summary>
        /// Gets or sets vertical spacing.
        /// </summary>
        public double YStep {
            get {
                return patternContainer.ContentStreamContainer.GetKeyValueAsNumber("/YStep", 0);
            }
            set {
                patternContainer.ContentStreamContainer[PdfNames.YStep] = new PdfCosNumber(value);
            }
        }
        /// <summary>
        /// Gets or sets matrix.
        /// </summary>
        public PdfMatrix Matrix {
            // Builds a new matrix from the stored six numbers on each read, and returns null when
            // the entry is absent or not an array. Changes reach the dictionary only through the
            // setter.
            get {
                PdfMatrix result = null;
                PdfCosArray array = patternContainer.ContentStreamContainer[PdfNames.Matrix] as PdfCosArray;
                if (array != null) {
                    result = new PdfMatrix(array.ToDoubleArray());
                }
                return result;
            }
            set {
                PdfCosArray array = null;
                if (value != null) {
                    // Written in PDF order a b c d e f, so a pure translation of 10, 5 is stored
                    // as [1 0 0 1 10 5]; a null value assigns null to the entry.
                    array = new PdfCosArray(new double[] { value.M11, value.M12, value.M21, value.M22, value.TX, value.TY });
                }
                patternContainer.ContentStreamContainer[PdfNames.Matrix] = array;
            }
        }
        /// <summary>
        /// Creates new instance of the PdfTilingPattern class.
        /// </summary>
        /// <param name="width"><see cref="Mivoza.Pdf.Graphics.PdfTilingPattern.Width"/></param>
        /// <param name="height"><see cref="Mivoza.Pdf.Graphics.PdfTilingPattern.Height"/></param>
        public PdfTilingPattern(double width, double height) {
            patternContainer = new PdfFormXObject(width, height);
            patternContainer.ContentStreamContainer[PdfNames.Type] = PdfNames.Pattern;
            // Pattern dictionaries have no Subtype, so that entry is set to null here.
            patternContainer.ContentStreamContainer[PdfNames.Subtype] = null;
            patternContainer.ContentStreamContainer[PdfNames.PatternType] = new PdfCosNumber(1);
            patternContainer.ContentStreamContainer[PdfNames.TilingType] = new PdfCosNumber(1);
            // The steps default to the tile size so that tiles touch. A 20 by 10 tile repeats
            // every 20 units across and 10 up, and raising XStep to 25 leaves a 5-unit gap.
            patternContainer.ContentStreamContainer[PdfNames.XStep] = new PdfCosNumber(width);
            patternContainer.ContentStreamContainer[PdfNames.YStep] = new PdfCosNumber(height);
        }
    }
}
