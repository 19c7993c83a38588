using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PDF color defined by ICC profile.
    /// </summary>
    public class PdfIccColor : PdfColor
    {
        double[] colorComponents;

        /// <summary>
        /// Initializes a new instance of the PdfIccColor class.
        /// </summary>
        /// <param name="colorSpace">The ICC color space.</param>
        public PdfIccColor(PdfIccColorSpace colorSpace)
            : base(colorSpace)
        {
            if (colorSpace == null)
            {
                throw new ArgumentNullException("colorSpace", "colorSpace cannot be null");
            }
        }

        /// <summary>
        /// Gets or sets color components array.
        /// </summary>
        public double[] ColorComponents
        {
            get
            {
                return colorComponents;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorComponents", "ColorComponents cannot be null.");
                }
                var icc = ColorSpace as PdfIccColorSpace;
                if (value.Length != icc.ColorComponents)
                {
                    throw new ArgumentOutOfRangeException("ColorComponents", "ColorComponents length must be equal to number of color components defined on the ICC colorspace.");
                }
                colorComponents = value;
            }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current Object.</param>
        /// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            PdfIccColor iccColor = obj as PdfIccColor;
            if (iccColor == null)
            {
                return false;
            }
            if (!ColorSpace.Equals(iccColor.ColorSpace))
            {
                return false;
            }
            if (colorComponents.Length != iccColor.ColorComponents.Length)
            {
                return false;
            }
            bool result = true;
            for (int i = 0; i < colorComponents.Length; i++)
            {
                if (colorComponents[i] != iccColor.ColorComponents[i])
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current PdfIccColor object.</returns>
        public override int GetHashCode()
        {
            int f = 1;
            double sum = 0;
            for (int i = 0; i < colorComponents.Length; i++)
            {
                sum += colorComponents[i] * f;
                f *= 10;
            }
            return sum.GetHashCode();
        }

        internal override int CopyComponents(double[] array, int arrayOffset)
        {
            int count = colorComponents.Length;
            Array.Copy(colorComponents, 0, array, arrayOffset, count);
            return count;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current PdfIccColor.
        /// </summary>
        /// <returns>A new object that is a copy of this PdfIccColor instance.</returns>
        public override PdfColor Copy()
        {
            PdfIccColor color = new PdfIccColor(ColorSpace as PdfIccColorSpace);
            color.ColorComponents = new double[colorComponents.Length];
            Array.Copy(colorComponents, color.ColorComponents, colorComponents.Length);
            return color;
        }
    }
}
