using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represent CMYK color space.
    /// </summary>
    public class PdfCmykColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Initializes a new instance of the PdfCmykColorSpace class.
        /// </summary>
        public PdfCmykColorSpace()
            : base(Mivoza.Pdf.Core.PdfNames.DeviceCMYK)
        {
            type = PdfColorSpaceType.Cmyk;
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
            return (obj is PdfCmykColorSpace);
        }

        internal override string Name
        {
            get
            {
                return "/DeviceCMYK";
            }
        }
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// Hash code for the current PdfCmykColorSpace instance.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Gets the number of color components in this color space.
        /// </summary>
        public override int ColorComponentCount
        {
            get { return 4; }
        }

        internal override PdfColorSpaceType DeviceColorSpaceType
        {
            get
            {
                return PdfColorSpaceType.Cmyk;
            }
        }

        /// <summary>
        /// Converts color component array in this color space to RGB component array.
        /// </summary>
        /// <param name="color">Source color component array.</param>
        /// <param name="colorOffset">Offset of color components in source component array.</param>
        /// <param name="rgb">Resulting RGB byte array.</param>
        /// <param name="rgbOffset">Offset of resulting component in output byte array.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            double r = 0;
            double g = 0;
            double b = 0;
            PdfColorUtility.ConvertCmykToRgb(color, colorOffset, ref r, ref g, ref b);
            rgb[rgbOffset] = (byte)((r * 255) + 0.5);
            rgb[rgbOffset + 1] = (byte)((g * 255) + 0.5);
            rgb[rgbOffset + 2] = (byte)((b * 255) + 0.5);
        }

        internal override void ConvertToDeviceColor(double[] color, int colorOffset, double[] cmyk, int cmykOffset)
        {
            cmyk[cmykOffset] = color[colorOffset];
            cmyk[cmykOffset + 1] = color[colorOffset + 1];
            cmyk[cmykOffset + 2] = color[colorOffset + 2];
            cmyk[cmykOffset + 3] = color[colorOffset + 3];
        }

        internal override PdfColor CreateColor(double[] colorComponentArray)
        {
            return new PdfCmykColor(colorComponentArray[0], colorComponentArray[1], colorComponentArray[2], colorComponentArray[3]);
        }
    }
}
