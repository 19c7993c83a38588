using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
    /// <summary>
    /// Exponential interpolation function (type 2): y = C0 + x^N * (C1 - C0), one input, as many outputs as C0 has values.
    /// </summary>
    public class PdfExponentialFunction : PdfFunction
    {
        internal PdfExponentialFunction(PdfCosDictionary cosDictionary)
            : base(cosDictionary)
        {
        }

        /// <summary>
        /// Creates an exponential function with domain [0 1] and exponent 1.
        /// </summary>
        /// <param name="isPantoneTransform">true for the tint transform of a PANTONE separation: C0 is the CMYK
        /// colour 0 0 0 0, so that setting C1 to the colour's CMYK values maps tint 0..1 onto it.</param>
        public PdfExponentialFunction(bool isPantoneTransform = false)
        {
            this.cosDictionary[PdfNames.FunctionType] = new PdfCosNumber(2);
            this.Domain = new double[] { 0, 1 };
            this.Exponent = 1;
            if (isPantoneTransform)
            {
                this.C0 = new double[] { 0, 0, 0, 0 };
            }
        }

        /// <summary>
        /// Gets or sets the outputs for input 0 (default 0).
        /// </summary>
        public double[] C0
        {
            get
            {
                PdfCosArray c0 = this.cosDictionary[PdfNames.C0] as PdfCosArray;
                return c0 != null ? c0.ToDoubleArray() : new double[] { 0 };
            }

            set
            {
                this.cosDictionary[PdfNames.C0] = value == null ? null : new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Gets or sets the outputs for input 1 (default 1).
        /// </summary>
        public double[] C1
        {
            get
            {
                PdfCosArray c1 = this.cosDictionary[PdfNames.C1] as PdfCosArray;
                return c1 != null ? c1.ToDoubleArray() : new double[] { 1 };
            }

            set
            {
                this.cosDictionary[PdfNames.C1] = value == null ? null : new PdfCosArray(value);
            }
        }

        /// <summary>
        /// Gets or sets the interpolation exponent N.
        /// </summary>
        public double Exponent
        {
            get { return this.cosDictionary.GetKeyValueAsNumber(PdfNames.N, 1); }
            set { this.cosDictionary[PdfNames.N] = new PdfCosNumber(value); }
        }

        protected override int OutputCount
        {
            get { return this.C0.Length; }
        }

        public override double[] Calculate(double[] input)
        {
            double x = input[0];
            double[] domain = this.Domain;
            if (domain != null && domain.Length >= 2)
            {
                x = Clip(x, domain[0], domain[1]);
            }

            double[] c0 = this.C0;
            double[] c1 = this.C1;
            double xn = Math.Pow(x, this.Exponent);
            double[] range = this.Range;
            int n = Math.Min(c0.Length, c1.Length);
            double[] output = new double[n];
            for (int j = 0; j < n; j++)
            {
                output[j] = c0[j] + xn * (c1[j] - c0[j]);
                if (range != null && range.Length >= 2 * j + 2)
                {
                    output[j] = Clip(output[j], range[2 * j], range[2 * j + 1]);
                }
            }

            return output;
        }
    }
}
