using System;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines colors in the <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColorSpace" />.
    /// </summary>
    public class PdfCalGrayColor : PdfColor
    {
        /// <summary>
        /// Gray value. Value from 0 to 1, where 0 is black, 1 is white.
        /// </summary>
        private double gray = 0.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" /> class.
        /// </summary>
        /// <param name="colorSpace">Color space. Color space cennot be null.</param>
        public PdfCalGrayColor(PdfCalGrayColorSpace colorSpace) : base(colorSpace)
        {
        }

        /// <summary>
        /// Gray value. Value from 0 to 1, where 0 is black, 1 is white
        /// </summary>
        public double Gray
        {
            get
            {
                return this.gray;
            }
            set
            {
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("Gray", "Gray cannot be less than 0 or greater than 1");
                }
                this.gray = value;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" /> is equal to the current <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" />.
        /// </summary>
        /// <param name="obj">The <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" /> to compare with the current <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" />.</param>
        /// <returns>True if the specified <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" /> is equal to the current
        /// <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" />; otherwise, False.</returns>
        public override bool Equals(object obj)
        {
            PdfCalGrayColor pdfCalGrayColor = obj as PdfCalGrayColor;
            if (pdfCalGrayColor == null)
            {
                return false;
            }
            if (!base.ColorSpace.Equals(pdfCalGrayColor.ColorSpace))
            {
                return false;
            }
            return pdfCalGrayColor.Gray == this.Gray;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>Returns the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            return this.gray.GetHashCode();
        }

        /// <summary>
        /// Creates a new <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" /> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColor" /> that is a copy of this instance.</returns>
        public override PdfColor Copy()
        {
            return new PdfCalGrayColor(base.ColorSpace as PdfCalGrayColorSpace)
            {
                Gray = this.Gray
            };
        }

        /// <summary>
        /// Calculates color components and puts results into color array.
        /// </summary>
        /// <param name="colorComponents">Color components.</param>
        /// <param name="offset">Offset in the destination array.</param>
        /// <returns>Number of color components.</returns>
        internal override int CopyComponents(double[] colorComponents, int offset)
        {
            colorComponents[offset] = this.gray;
            return 1;
        }
    }
}
