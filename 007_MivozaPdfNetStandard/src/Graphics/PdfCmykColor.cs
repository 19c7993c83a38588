using System;
using System.Linq;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF color defined by CMYK values. Each color component is defined by value from 0 to 1.
    /// </summary>
    public class PdfCmykColor : PdfColor
    {
        double c;
        double m;
        double y;
        double k;

        /// <summary>
        /// Initializes a new instance of the PdfCmykColor class.
        /// </summary>
        public PdfCmykColor()
            : base(new PdfCmykColorSpace())
        {
            k = 1.0;
        }

        /// <summary>
        /// Initializes a new instance of the PdfCmykColor class.
        /// </summary>
        /// <param name="c">The cyan component of CMYK color. Value must be between 0 and 1.</param>
        /// <param name="m">The magenta component of CMYK color. Value must be between 0 and 1.</param>
        /// <param name="y">The yellow component of CMYK color. Value must be between 0 and 1.</param>
        /// <param name="k">The black component of CMYK color. Value must be between 0 and 1.</param>
        public PdfCmykColor(double c, double m, double y, double k)
            : this()
        {
            this.c = c;
            this.m = m;
            this.y = y;
            this.k = k;
        }

        /// <summary>
        /// Gets or sets the component C of PDF CMYK color value. Value must be between 0 and 1.
        /// </summary>
        public double C
        {
            get { return c; }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("C", "Value must be between 0 and 1");
                }
                c = value;
            }
        }

        /// <summary>
        /// Gets or sets the component M of PDF CMYK color value. Value must be between 0 and 1.
        /// </summary>
        public double M
        {
            get { return m; }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("M", "Value must be between 0 and 1");
                }
                m = value;
            }
        }

        /// <summary>
        /// Gets or sets the component Y of PDF CMYK color value. Value must be between 0 and 1.
        /// </summary>
        public double Y
        {
            get { return y; }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("Y", "Value must be between 0 and 1");
                }
                y = value;
            }
        }

        /// <summary>
        /// Gets or sets the component K of PDF CMYK color value. Value must be between 0 and 1.
        /// </summary>
        public double K
        {
            get { return k; }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("K", "Value must be between 0 and 1");
                }
                k = value;
            }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>
        /// true if the specified Object is equal to the current Object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            var cmykColor = obj as PdfCmykColor;
            if (cmykColor == null)
            {
                return false;
            }

            if ((cmykColor.C == c) && (cmykColor.M == m)
                && (cmykColor.Y == y) && (cmykColor.K == k))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// Hash code for the current PdfCmykColor instance.
        /// </returns>
        public override int GetHashCode()
        {
            return (c * 1000 + m * 100 + y * 10 + k).GetHashCode();
        }

        internal override int CopyComponents(double[] array, int arrayOffset)
        {
            array[arrayOffset] = c;
            array[arrayOffset + 1] = m;
            array[arrayOffset + 2] = y;
            array[arrayOffset + 3] = k;
            return 4;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current CMYK color.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this PdfCmykColor instance.
        /// </returns>
        public override PdfColor Copy()
        {
            return new PdfCmykColor(c, m, y, k);
        }
    }
}
