/*
 * Static helpers convert colors between CMYK and RGB, working on doubles in the 0 to 1 range.
 * ConvertCmykToRgb writes its results through ref parameters, and PdfCmykColorSpace.ConvertToRgb
 * then scales them to bytes. ConvertRgbToCmyk returns its four components through out parameters.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents color utility.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfColorUtility
    {
        /// <summary>
        /// Initializes a new instance of the PdfColorUtility class.
        /// </summary>
        public PdfColorUtility()
        {

        }

        /// <summary>
        /// Convert CMYK colorspace to RGB color.
        /// </summary>
        /// <param name="cmyk">Array of CMYK components.</param>
        /// <param name="cmykOffset">The offset where CMYK components begin.</param>
        /// <param name="r">Red component of RGB color.</param>
        /// <param name="g">Green component of RGB color.</param>
        /// <param name="b">Blue component of RGB color.</param>
        public static void ConvertCmykToRgb(double[] cmyk, int cmykOffset, ref double r, ref double g, ref double b)
        {
            // Each input is paired with its complement. Every later section takes one product of
            // four factors, one factor per component, using either the value or its complement,
            // and adds a fixed weight of that product to each channel. For example, all zeros give
            // the first product 1 and every other product 0, so the result is white. With the
            // fourth component at 1 and the rest at 0, only the product at 623 is 1, giving
            // r=0.1373, g=0.1216 and b=0.1255.
            double gray = 1 - cmyk[cmykOffset];
            double cyan = 1 - cmyk[cmykOffset + 1];
            double magenta = 1 - cmyk[cmykOffset + 2];
            double yellow = 1 - cmyk[cmykOffset + 3];
            double r1 = gray * cyan * magenta * yellow;
            // Assigning rather than adding here resets the ref outputs, so earlier caller values
            // never leak into the sums below.
            r = g = b = r1;

            r1 = gray * cyan * magenta * cmyk[cmykOffset + 3];
            r += 0.1373 * r1;
            g += 0.1216 * r1;
            b += 0.1255 * r1;

            r1 = gray * cyan * cmyk[cmykOffset + 2] * yellow;
            r += r1;
            g += 0.9490 * r1;

            r1 = gray * cyan * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
            r += 0.1098 * r1;
            g += 0.1020 * r1;

            r1 = gray * cmyk[cmykOffset + 1] * magenta * yellow;
            r += 0.9255 * r1;
            b += 0.5490 * r1;

            r1 = gray * cmyk[cmykOffset + 1] * magenta * cmyk[cmykOffset + 3];
            r += 0.1412 * r1;

            r1 = gray * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * yellow;
            r += 0.9294 * r1;
            g += 0.1098 * r1;
            b += 0.1412 * r1;

            r1 = gray * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
            r += 0.1333 * r1;

            r1 = cmyk[cmykOffset] * cyan * magenta * yellow;
            g += 0.6784 * r1;
            b += 0.9373 * r1;

            r1 = cmyk[cmykOffset] * cyan * magenta * cmyk[cmykOffset + 3];
            g += 0.0588 * r1;
            b += 0.1412 * r1;

            r1 = cmyk[cmykOffset] * cyan * cmyk[cmykOffset + 2] * yellow;
            g += 0.6510 * r1;
            b += 0.3137 * r1;

            r1 = cmyk[cmykOffset] * cyan * cmyk[cmykOffset + 2] * cmyk[cmykOffset + 3];
            g += 0.0745 * r1;

            r1 = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * magenta * yellow;
            r += 0.1804 * r1;
            g += 0.1922 * r1;
            b += 0.5725 * r1;

            r1 = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * magenta * cmyk[cmykOffset + 3];
            b += 0.0078 * r1;

            r1 = cmyk[cmykOffset] * cmyk[cmykOffset + 1] * cmyk[cmykOffset + 2] * yellow;
            r += 0.2118 * r1;
            g += 0.2119 * r1;
            b += 0.2235 * r1;
        }

        internal static void ConvertRgbToCmyk(double red, double green, double blue, out double cyanComponent, out double magentaComponent, out double yellowComponent, out double blackComponent)
        {
            // Black alone gives a blackComponent of 1, and the divisions below would then divide
            // by zero. This guard returns plain black first.
            if ((red == 0) && (green == 0) && (blue == 0))
            {
                cyanComponent = magentaComponent = yellowComponent = 0;
                blackComponent = 1;
                return;
            }

            // For example, red=1, green=0.5 and blue=0 give black 0, cyan 0, magenta 0.5 and
            // yellow 1.
            blackComponent = 1 - Math.Max(red, Math.Max(green, blue));
            cyanComponent = (1 - red - blackComponent) / (1 - blackComponent);
            magentaComponent = (1 - green - blackComponent) / (1 - blackComponent);
            yellowComponent = (1 - blue - blackComponent) / (1 - blackComponent);
        }
    }
}
