using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Gray color space.
    /// </summary>
    public class PdfGrayColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Initializes a default instance of the PdfGrayColorSpace class.
        /// </summary>
        public PdfGrayColorSpace()
            : base(Mivoza.Pdf.Core.PdfNames.DeviceGray)
        {
            type = PdfColorSpaceType.Gray;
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
            return (obj is PdfGrayColorSpace);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// Hash code for the current PdfGrayColorSpace instance.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal override string Name
        {
            get { return "/DeviceGray"; }
        }

        /// <summary>
        /// Gets the number of color components in this color space.
        /// </summary>
        public override int ColorComponentCount
        {
            get { return 1; }
        }

        internal override PdfColorSpaceType DeviceColorSpaceType
        {
            get
            {
                return PdfColorSpaceType.Gray;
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
            rgb[rgbOffset] = rgb[rgbOffset + 1] = rgb[rgbOffset + 2] = (byte)((color[colorOffset] * 255) + 0.5);
        }

        internal override void ConvertToDeviceColor(double[] color, int colorOffset, double[] cmyk, int cmykOffset)
        {
            cmyk[cmykOffset] = color[colorOffset];
        }

        internal override PdfColor CreateColor(double[] colorComponentArray)
        {
            if (colorComponentArray == null || colorComponentArray.Length == 0)
            {
                colorComponentArray = new double[1];
            }
            return new PdfGrayColor(colorComponentArray[0]);
        }
    }
}
