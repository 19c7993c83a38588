using System;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the color space.
    /// </summary>
    public partial class PdfColorSpace
    {
        /// <summary>
        /// Converts color components in this color space to components in the color space given by DeviceColorSpaceType
        /// (gray, RGB or CMYK, each component in the 0..1 range).
        /// </summary>
        /// <param name="color">Source color component array.</param>
        /// <param name="colorOffset">Offset of color components in source component array.</param>
        /// <param name="output">Resulting component array.</param>
        /// <param name="outputOffset">Offset of resulting components in output array.</param>
        internal virtual void ConvertToDeviceColor(double[] color, int colorOffset, double[] output, int outputOffset)
        {
            byte[] rgb = new byte[3];
            this.ConvertToRgb(color, colorOffset, rgb, 0);
            switch (this.DeviceColorSpaceType)
            {
                case PdfColorSpaceType.Rgb:
                    output[outputOffset] = rgb[0] / 255.0;
                    output[outputOffset + 1] = rgb[1] / 255.0;
                    output[outputOffset + 2] = rgb[2] / 255.0;
                    break;
                case PdfColorSpaceType.Cmyk:
                    double c = 1 - rgb[0] / 255.0;
                    double m = 1 - rgb[1] / 255.0;
                    double y = 1 - rgb[2] / 255.0;
                    double k = Math.Min(c, Math.Min(m, y));
                    output[outputOffset] = c - k;
                    output[outputOffset + 1] = m - k;
                    output[outputOffset + 2] = y - k;
                    output[outputOffset + 3] = k;
                    break;
                default:
                    output[outputOffset] = (0.3 * rgb[0] + 0.59 * rgb[1] + 0.11 * rgb[2]) / 255.0;
                    break;
            }
        }
    }
}
