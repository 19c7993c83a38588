/*
 * Converts and edits a CalRGB color space held as a COS array whose first item is the space name
 * and whose second item is a dictionary. WhitePoint, BlackPoint, Gamma and Matrix read and write
 * entries of that dictionary. Both conversion methods share one pipeline. Each channel is rounded
 * to an 8-bit level and raised to its own gamma. The matrix then maps the result to XYZ, a fixed
 * XYZ-to-linear-sRGB matrix follows, and finally the sRGB transfer curve and a clamp to 0..1.
 * ConvertToRgb turns the result into bytes, while ConvertToDeviceColor keeps doubles. Calls on one
 * instance reuse the tempComponents buffer for intermediate values.
 */
using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines CalRGB color space.
    /// </summary>
    public class PdfCalRgbColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Temporary variable.
        /// </summary>
        private double[] tempComponents;

        /// <summary>
        /// Initializes an instance of <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColorSpace" /> class.
        /// </summary>
        /// <param name="colorSpaceArray">Array that represents color space.</param>
        internal PdfCalRgbColorSpace(PdfCosArray colorSpaceArray) : base(colorSpaceArray)
        {
            // The supplied array is not checked here. Every property later casts item 1 to a
            // dictionary and indexes it, so a parsed array without a dictionary at index 1 makes
            // those properties throw NullReferenceException.
            this.type = PdfColorSpaceType.CalRgb;
            // Scratch buffer shared by both conversion methods; only its first three slots are
            // used.
            this.tempComponents = new double[32];
        }

        /// <summary>
        /// Initializes an instance of <see cref="T:Mivoza.Pdf.Graphics.PdfCalRgbColorSpace" /> class.
        /// </summary>
        public PdfCalRgbColorSpace() : base(new PdfCosArray())
        {
            // The name must go in at index 0 and the dictionary at index 1 before WhitePoint is
            // assigned, because that setter writes into ColorSpaceArray[1].
            this.ColorSpaceArray.Add(PdfNames.CalRGB);
            this.ColorSpaceArray.Add(new PdfCosDictionary());
            // Only WhitePoint is written by default. Gamma and Matrix stay absent, so the
            // conversions fall back to gamma 1 and the identity matrix.
            this.WhitePoint = new double[]
            {
                0.9505,
                1.0,
                1.089
            };
            this.type = PdfColorSpaceType.CalRgb;
            this.tempComponents = new double[32];
        }

        /// <summary>
        /// Gets color space array
        /// </summary>
        internal PdfCosArray ColorSpaceArray
        {
            get
            {
                // Yields null when the underlying COS object is not an array.
                return base.CosColorSpace as PdfCosArray;
            }
        }

        /// <summary>
        /// Gets or sets White Point
        /// </summary>
        public double[] WhitePoint
        {
            get
            {
                double[] result = null;
                // A missing entry, or one that is not an array, gives null rather than an
                // exception.
                PdfCosArray pdfCosArray = (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    result = pdfCosArray.ToDoubleArray();
                }
                return result;
            }
            set
            {
                // Unlike the optional entries, WhitePoint rejects null, so once set it can be
                // replaced but not removed.
                if (value == null || value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
                }
                (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] = new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Gets or sets Black Point
        /// </summary>
        public double[] BlackPoint
        {
            get
            {
                double[] result = null;
                PdfCosArray pdfCosArray = (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.BlackPoint] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    result = pdfCosArray.ToDoubleArray();
                }
                return result;
            }
            set
            {
                // Null is allowed and passed to the dictionary indexer; a non-null array must hold
                // exactly three numbers.
                if (value != null && value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
                }
                PdfCosDictionary pdfCosDictionary = this.ColorSpaceArray[1] as PdfCosDictionary;
                if (value != null)
                {
                    pdfCosDictionary[PdfNames.BlackPoint] = new PdfCosArray(value);
                    return;
                }
                pdfCosDictionary[PdfNames.BlackPoint] = null;
            }
        }

        /// <summary>
        /// Gets or sets Gama.
        /// </summary>
        public double[] Gamma
        {
            get
            {
                double[] result = null;
                // Holds one exponent per channel, in red, green, blue order, and is applied in the
                // conversions after 8-bit rounding.
                PdfCosArray pdfCosArray = (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.Gamma] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    result = pdfCosArray.ToDoubleArray();
                }
                return result;
            }
            set
            {
                if (value != null && value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("Gamma", "Gamma array must have 3 elements.");
                }
                PdfCosDictionary pdfCosDictionary = this.ColorSpaceArray[1] as PdfCosDictionary;
                if (value != null)
                {
                    pdfCosDictionary[PdfNames.Gamma] = new PdfCosArray(value);
                    return;
                }
                pdfCosDictionary[PdfNames.Gamma] = null;
            }
        }

        /// <summary>
        /// Gets or sets Matrix.
        /// </summary>
        public double[] Matrix
        {
            get
            {
                double[] result = null;
                PdfCosArray pdfCosArray = (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.Matrix] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    result = pdfCosArray.ToDoubleArray();
                }
                return result;
            }
            set
            {
                // The conversions read entries 0..2 as the X, Y, Z contribution of red, entries
                // 3..5 as that of green, and entries 6..8 as that of blue.
                if (value != null && value.Length != 9)
                {
                    throw new ArgumentOutOfRangeException("Matrix", "Matrix array must have 9 elements.");
                }
                PdfCosDictionary pdfCosDictionary = this.ColorSpaceArray[1] as PdfCosDictionary;
                if (value != null)
                {
                    pdfCosDictionary[PdfNames.Matrix] = new PdfCosArray(value);
                    return;
                }
                pdfCosDictionary[PdfNames.Matrix] = null;
            }
        }

        /// <summary>
        /// Gets Color component count.
        /// </summary>
        public override int ColorComponentCount
        {
            get
            {
                // Matches CopyComponents in PdfCalRgbColor, which writes three values.
                return 3;
            }
        }

        /// <summary>
        /// Gets Underlying type.
        /// </summary>
        internal override PdfColorSpaceType DeviceColorSpaceType
        {
            get
            {
                return PdfColorSpaceType.Rgb;
            }
        }

        /// <summary>
        /// <note type="internalonlyinfo">Serves internal purpose.</note><para>Converts specified color component values to <see cref="!:Mivoza.Pdf.Graphics.Color.PdfRgbColorValue">sRGB color space</see> color
        /// component values. This method isn't used by Mivoza.Pdf library.</para>
        /// </summary>
        /// <param name="color"><note type="internalonlyinfo">For internal use only.</note>Color components.</param>
        /// <param name="colorOffset"><note type="internalonlyinfo">For internal use only.</note>Offset in color array.</param>
        /// <param name="rgb"><note type="internalonlyinfo">For internal use only.</note>Rgb output.</param>
        /// <param name="rgbOffset"><note type="internalonlyinfo">For internal use only.</note>Offset in rgb output array.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // An absent Gamma means exponent 1 for every channel. A Gamma array read from a file
            // must still hold at least three numbers, since gamma[i] is indexed up to 2.
            double[] gamma = this.Gamma;
            if (gamma == null)
            {
                gamma = new double[]
                {
                    1.0,
                    1.0,
                    1.0
                };
            }
            // The caller must supply at least three components starting at colorOffset, or
            // Array.Copy throws.
            Array.Copy(color, colorOffset, this.tempComponents, 0, 3);
            for (int i = 0; i < 3; i++)
            {
                // Quantizes to an integer level, applies gamma, and rounds again before scaling
                // back to 0..1. Example: 0.5 with gamma 2.2 gives level 128; 128/255 raised to 2.2
                // is about 0.2195, which becomes level 56 and then about 0.2196.
                this.tempComponents[i] = (int)(255.0 * this.tempComponents[i] + 0.5);
                this.tempComponents[i] = (int)(255.0 * Math.Pow(this.tempComponents[i] / 255.0, gamma[i]) + 0.5);
                this.tempComponents[i] /= 255.0;
            }
            // An absent Matrix is treated as the identity, so X, Y and Z equal the gamma-adjusted
            // red, green and blue.
            double[] matrix = this.Matrix;
            if (matrix == null)
            {
                matrix = new double[]
                {
                    1.0,
                    0.0,
                    0.0,
                    0.0,
                    1.0,
                    0.0,
                    0.0,
                    0.0,
                    1.0
                };
            }
            // Column-wise product: each output coordinate takes one entry from each of the three
            // matrix triples.
            double num = matrix[0] * this.tempComponents[0] + matrix[3] * this.tempComponents[1] + matrix[6] * this.tempComponents[2];
            double num2 = matrix[1] * this.tempComponents[0] + matrix[4] * this.tempComponents[1] + matrix[7] * this.tempComponents[2];
            double num3 = matrix[2] * this.tempComponents[0] + matrix[5] * this.tempComponents[1] + matrix[8] * this.tempComponents[2];
            double[] array = new double[3];
            // Standard XYZ-to-linear-sRGB matrix; the results can leave the 0..1 range and are
            // clamped below.
            array[0] = num * 3.240479 - num2 * 1.53715 - num3 * 0.498535;
            array[1] = -num * 0.969256 + num2 * 1.875992 + num3 * 0.041556;
            array[2] = num * 0.055648 - num2 * 0.204043 + num3 * 1.057311;
            for (int j = 0; j < 3; j++)
            {
                // sRGB transfer function, linear below 0.0031308 and a 1/2.4 power above it,
                // followed by a clamp to 0..1. With identity matrix and gamma, white (1,1,1) gives
                // linear values of about 1.2048, 0.9483 and 0.9089. These encode to 1, about
                // 0.9769 and about 0.9589.
                array[j] = ((array[j] <= 0.0031308) ? (12.92 * array[j]) : (1.055 * Math.Pow(array[j], 0.4166666666666667) - 0.055));
                array[j] = ((array[j] > 1.0) ? 1.0 : ((array[j] < 0.0) ? 0.0 : array[j]));
            }
            // Because of the clamp, each byte stays within 0..255, and adding 0.5 rounds to
            // nearest. The white example gives 255, 249 and 245.
            rgb[rgbOffset] = (byte)(255.0 * array[0] + 0.5);
            rgb[rgbOffset + 1] = (byte)(255.0 * array[1] + 0.5);
            rgb[rgbOffset + 2] = (byte)(255.0 * array[2] + 0.5);
        }

        /// <summary>
        /// Calculates color components.
        /// </summary>
        /// <param name="colorComponents">Color components.</param>
        /// <param name="colorComponentsOffset">Offset.</param>
        /// <param name="result">Output result</param>
        /// <param name="resultOffset">Result offset</param>
        internal override void ConvertToDeviceColor(double[] colorComponents, int colorComponentsOffset, double[] result, int resultOffset)
        {
            double[] gamma = this.Gamma;
            if (gamma == null)
            {
                gamma = new double[]
                {
                    1.0,
                    1.0,
                    1.0
                };
            }
            // Same steps as ConvertToRgb except that nothing is rounded to bytes at the end. The
            // result must have room for three values from resultOffset.
            Array.Copy(colorComponents, colorComponentsOffset, this.tempComponents, 0, 3);
            for (int i = 0; i < 3; i++)
            {
                this.tempComponents[i] = (int)(255.0 * this.tempComponents[i] + 0.5);
                this.tempComponents[i] = (int)(255.0 * Math.Pow(this.tempComponents[i] / 255.0, gamma[i]) + 0.5);
                this.tempComponents[i] /= 255.0;
            }
            double[] matrix = this.Matrix;
            if (matrix == null)
            {
                matrix = new double[]
                {
                    1.0,
                    0.0,
                    0.0,
                    0.0,
                    1.0,
                    0.0,
                    0.0,
                    0.0,
                    1.0
                };
            }
            double num = matrix[0] * this.tempComponents[0] + matrix[3] * this.tempComponents[1] + matrix[6] * this.tempComponents[2];
            double num2 = matrix[1] * this.tempComponents[0] + matrix[4] * this.tempComponents[1] + matrix[7] * this.tempComponents[2];
            double num3 = matrix[2] * this.tempComponents[0] + matrix[5] * this.tempComponents[1] + matrix[8] * this.tempComponents[2];
            // The linear sRGB values are stored in result first and then encoded and clamped in
            // place by the loop below.
            result[resultOffset] = num * 3.240479 - num2 * 1.53715 - num3 * 0.498535;
            result[resultOffset + 1] = -num * 0.969256 + num2 * 1.875992 + num3 * 0.041556;
            result[resultOffset + 2] = num * 0.055648 - num2 * 0.204043 + num3 * 1.057311;
            for (int j = 0; j < 3; j++)
            {
                result[resultOffset + j] = ((result[resultOffset + j] <= 0.0031308) ? (12.92 * result[resultOffset + j]) : (1.055 * Math.Pow(result[resultOffset + j], 0.4166666666666667) - 0.055));
                result[resultOffset + j] = ((result[resultOffset + j] > 1.0) ? 1.0 : ((result[resultOffset + j] < 0.0) ? 0.0 : result[resultOffset + j]));
            }
        }

        /// <summary>
        /// Creates <see cref="T:Mivoza.Pdf.Graphics.PdfColor" /> instance.
        /// </summary>
        /// <param name="colorComponents">Color components.</param>
        /// <returns>Instance of <see cref="T:Mivoza.Pdf.Graphics.PdfColor" /> class that represents the specified color.</returns>
        internal override PdfColor CreateColor(double[] colorComponents)
        {
            // Reads only the first three entries. Each setter throws ArgumentOutOfRangeException
            // for a value outside 0..1, and fewer than three entries raise
            // IndexOutOfRangeException.
            return new PdfCalRgbColor(this)
            {
                Red = colorComponents[0],
                Green = colorComponents[1],
                Blue = colorComponents[2]
            };
        }
    }
}
