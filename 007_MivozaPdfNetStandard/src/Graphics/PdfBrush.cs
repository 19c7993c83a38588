namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents brush that can be used to fill graphics paths.
    /// </summary>
    public class PdfBrush {
        /// <summary>
        /// Creates new instance of the PdfBrush class.
        /// </summary>
        public PdfBrush() : this(new PdfRgbColor(0, 0, 0)) {
        }
        /// <summary>
        /// Creates new instance of the PdfBrush class.
        /// </summary>
        /// <param name="color"><see cref="Mivoza.Pdf.Graphics.PdfColor"/></param>
        public PdfBrush(PdfColor color) {
            // Assigning through the property runs the pattern check, so passing a PdfPatternColor
            // here throws ArgumentException.
            Color = color;
        }
        protected PdfColor color;
        /// <summary>
        /// Gets or sets color. Brush uses only non-stroking color.
        /// </summary>
        public virtual PdfColor Color {
            get {
                return color;
            }
            set {
                // A plain brush fills with a solid non-stroking color, so pattern colors are
                // rejected.
                if (value is PdfPatternColor) {
                    throw new System.ArgumentException("A pattern color can be used only with a pattern brush.");
                }
                color = value;
            }
        }
    }
}
