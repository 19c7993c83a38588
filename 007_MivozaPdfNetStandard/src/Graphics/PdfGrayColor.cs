using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF color defined by Gray value. The value g is a number in the range 0.0 to 1.0 representing a shade of gray. 
    /// A value of 0.0 shall be interpreted as black and a value of 1.0 as white.
    /// </summary>
    public class PdfGrayColor : PdfColor
    {
        double g;

        /// <summary>
        /// Initializes an instance of the PdfGrayColor class.
        /// </summary>
        public PdfGrayColor()
            : base(new PdfGrayColorSpace())
        {
            this.g = 0;
        }

        /// <summary>
        /// Initializes an instance of the PdfGrayColor class.
        /// </summary>
        /// <param name="g">The Gray color value. Gray color value is a number in the range 0.0 to 1.0. A value of 0 is interpreted as black and a value of 1.0 as white.</param>
        public PdfGrayColor(double g)
            : this()
        {
            this.g = g;
        }

        /// <summary>
        /// Gets or sets the Gray color value.
        /// </summary>
        public double G
        {
            get
            {
                return g;
            }
            set
            {
                if ((value < 0) || (value > 1))
                {
                    throw new ArgumentOutOfRangeException("G", "G cannot be less than 0 or greater than 1");
                }
                g = value;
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
            PdfGrayColor grayColor = obj as PdfGrayColor;
            if (grayColor == null)
            {
                return false;
            }
            return (grayColor.g == g);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// Hash code for the current PdfGrayColor instance.
        /// </returns>
        public override int GetHashCode()
        {
            return g.GetHashCode();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current PdfGrayColor.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this PdfGrayColor instance.
        /// </returns>
        public override PdfColor Copy()
        {
            return new PdfGrayColor(g);
        }

        internal override int CopyComponents(double[] array, int arrayOffset)
        {
            array[arrayOffset] = g;
            return 1;
        }
    }
}
