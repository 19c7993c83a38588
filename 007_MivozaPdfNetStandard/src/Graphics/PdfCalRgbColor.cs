using System;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines colors in the <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColorSpace" />.
    /// </summary>
    public class PdfCalRgbColor : PdfColor
    {
        /// <summary>
        /// Red component.
        /// </summary>
        private double red;

        /// <summary>
        /// Green component.
        /// </summary>
        private double green;

        /// <summary>
        /// Blue component.
        /// </summary>
        private double blue;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" /> class.
        /// </summary>
        /// <param name="colorSpace">Colr space. Color space cannot be null</param>
        public PdfCalRgbColor(PdfCalRgbColorSpace colorSpace) : base(colorSpace)
        {
        }

        /// <summary>
        /// Red component
        /// </summary>
        public double Red
        {
            get
            {
                return this.red;
            }
            set
            {
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("Red", "Red cannot be less than 0 or greater than 1");
                }
                this.red = value;
            }
        }

        /// <summary>
        /// Green component
        /// </summary>
        public double Green
        {
            get
            {
                return this.green;
            }
            set
            {
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("Green", "Green cannot be less than 0 or greater than 1");
                }
                this.green = value;
            }
        }

        /// <summary>
        /// Blue component.
        /// </summary>
        public double Blue
        {
            get
            {
                return this.blue;
            }
            set
            {
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("Blue", "Blue cannot be less than 0 or greater than 1");
                }
                this.blue = value;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" /> is equal to the current <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" />.
        /// </summary>
        /// <param name="obj">The <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" /> to compare with the current <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" />.</param>
        /// <returns>True if the specified <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" /> is equal to the current
        /// <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" />; otherwise, False.</returns>
        public override bool Equals(object obj)
        {
            PdfCalRgbColor pdfCalRgbColor = obj as PdfCalRgbColor;
            if (pdfCalRgbColor == null)
            {
                return false;
            }
            if (!base.ColorSpace.Equals(pdfCalRgbColor.ColorSpace))
            {
                return false;
            }
            if (pdfCalRgbColor.Red != this.Red)
            {
                return false;
            }
            if (pdfCalRgbColor.Green != this.Green)
            {
                return false;
            }
            return pdfCalRgbColor.Blue == this.Blue;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>Returns the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            return (this.red * 100.0 + this.green * 10.0 + this.blue).GetHashCode();
        }

        /// <summary>
        /// Creates a new <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" /> that is a copy of the current instance.
        /// </summary>
        /// <returns>A new <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColor" /> that is a copy of this instance.</returns>
        public override PdfColor Copy()
        {
            return new PdfCalRgbColor(base.ColorSpace as PdfCalRgbColorSpace)
            {
                Red = this.Red,
                Green = this.Green,
                Blue = this.Blue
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
            colorComponents[offset] = this.red;
            colorComponents[offset + 1] = this.green;
            colorComponents[offset + 2] = this.blue;
            return 3;
        }
    }
}
