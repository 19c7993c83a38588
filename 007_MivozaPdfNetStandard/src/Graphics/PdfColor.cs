using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF color.
    /// </summary>
    public abstract partial class PdfColor
    {
        PdfColorSpace colorSpace;

        /// <summary>
        /// Initializes an instance of the PdfColor class.
        /// </summary>
        public PdfColor(PdfColorSpace colorSpace)
        {
            if (colorSpace == null)
            {
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null.");
            }
            this.colorSpace = colorSpace;
        }

        /// <summary>
        /// Gets color space of the color.
        /// </summary>
        public PdfColorSpace ColorSpace
        {
            get
            {
                return colorSpace;
            }
        }

        internal double[] Components
        {
            get
            {
                double[] cs = new double[this.colorSpace.ColorComponentCount];
                CopyComponents(cs, 0);
                return cs;
            }
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current PdfColor object.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal bool PopulateColorComponentArray(double[] array)
        {
            return false;
        }

        /// <summary>
        /// Convert PDF color to RGB color.
        /// </summary>
        /// <returns>Resulting RGB color.</returns>
        public virtual PdfRgbColor ToRgbColor()
        {
            return colorSpace.GetRgb(this.Components);
        }
    }
}
