using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Defines CalGray color space .
    /// </summary>
    public class PdfCalGrayColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Initializes an instance of <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColorSpace" /> class.
        /// </summary>
        /// <param name="colorSpaceArray">Array that represents color space.</param>
        internal PdfCalGrayColorSpace(PdfCosArray colorSpaceArray) : base(colorSpaceArray)
        {
            this.type = PdfColorSpaceType.CalGray;
        }

        /// <summary>
        /// Initializes an instance of <see cref="T:Mivoza.Pdf.Graphics.PdfCalGrayColorSpace" /> class.
        /// </summary>
        public PdfCalGrayColorSpace() : base(new PdfCosArray())
        {
            this.ColorSpaceArray.Add(PdfNames.CalGray);
            this.ColorSpaceArray.Add(new PdfCosDictionary());
            this.WhitePoint = new double[]
            {
                0.9505,
                1.0,
                1.089
            };
            this.Gamma = 1.0;
            this.type = PdfColorSpaceType.CalGray;
        }

        /// <summary>
        /// Gets color space array
        /// </summary>
        internal PdfCosArray ColorSpaceArray
        {
            get
            {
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
                PdfCosArray pdfCosArray = (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] as PdfCosArray;
                if (pdfCosArray != null)
                {
                    result = pdfCosArray.ToDoubleArray();
                }
                return result;
            }
            set
            {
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
        public double Gamma
        {
            get
            {
                return (this.ColorSpaceArray[1] as PdfCosDictionary).GetKeyValueAsNumber("/Gamma", 1.0);
            }
            set
            {
                (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.Gamma] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets Color component count.
        /// </summary>
        public override int ColorComponentCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Gets Underlying type.
        /// </summary>
        internal override PdfColorSpaceType DeviceColorSpaceType
        {
            get
            {
                return PdfColorSpaceType.Gray;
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
            double[] whitePoint = this.WhitePoint;
            double gray = Math.Pow(color[colorOffset], this.Gamma);
            double num = whitePoint[0] * gray;
            double num2 = whitePoint[1] * gray;
            double num3 = whitePoint[2] * gray;
            double[] array = new double[3];
            array[0] = num * 3.241 - num2 * 1.5374 - num3 * 0.4986;
            array[1] = -num * 0.9692 + num2 * 1.876 - num3 * 0.0416;
            array[2] = num * 0.0556 - num2 * 0.204 + num3 * 1.057;
            for (int i = 0; i < 3; i++)
            {
                array[i] = ((array[i] <= 0.0031308) ? (12.92 * array[i]) : (1.055 * Math.Pow(array[i], 0.4166666666666667) - 0.055));
                array[i] = ((array[i] > 1.0) ? 1.0 : ((array[i] < 0.0) ? 0.0 : array[i]));
            }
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
            double[] whitePoint = this.WhitePoint;
            double gray = Math.Pow(colorComponents[colorComponentsOffset], this.Gamma);
            double num = whitePoint[0] * gray;
            double num2 = whitePoint[1] * gray;
            double num3 = whitePoint[2] * gray;
            double[] array = new double[3];
            array[0] = num * 3.241 - num2 * 1.5374 - num3 * 0.4986;
            array[1] = -num * 0.9692 + num2 * 1.876 - num3 * 0.0416;
            array[2] = num * 0.0556 - num2 * 0.204 + num3 * 1.057;
            for (int i = 0; i < 3; i++)
            {
                array[i] = ((array[i] <= 0.0031308) ? (12.92 * array[i]) : (1.055 * Math.Pow(array[i], 0.4166666666666667) - 0.055));
                array[i] = ((array[i] > 1.0) ? 1.0 : ((array[i] < 0.0) ? 0.0 : array[i]));
            }
            result[resultOffset] = 0.21 * array[0] + 0.72 * array[1] + 0.07 * array[2];
        }

        /// <summary>
        /// Creates <see cref="T:Mivoza.Pdf.Graphics.PdfColor" /> instance.
        /// </summary>
        /// <param name="colorComponents">Color components.</param>
        /// <returns>Instance of <see cref="T:Mivoza.Pdf.Graphics.PdfColor" /> class that represents the specified color.</returns>
        internal override PdfColor CreateColor(double[] colorComponents)
        {
            return new PdfCalGrayColor(this)
            {
                Gray = colorComponents[0]
            };
        }
    }
}
