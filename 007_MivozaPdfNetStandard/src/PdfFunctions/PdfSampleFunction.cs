/*
 * Implements a PDF sampled function (FunctionType 0) whose properties read and write Size,
 * BitsPerSample, Order, Encode, Decode and the sample stream directly in the underlying
 * dictionary. On the first Calculate, Parse decodes the stream into doubles scaled to 0..1 and
 * caches them in samples. Calculate clips each input to Domain, maps it through Encode onto
 * sample-grid coordinates, and interpolates linearly for one input, bilinearly for two, or
 * recursively for more. The result is then mapped through Decode and clipped to Range. The cache
 * is filled only while samples is null, and the Samples setter does not clear it.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;
using System.ComponentModel;

namespace Mivoza.Pdf.PdfFunctions
{
    public class PdfSampleFunction : PdfFunction
    {
        #region Private Fields

        /// <summary>
        /// Decoded samples are stored with the output index varying fastest, then the first input
        /// dimension, then the second, and so on.
        /// </summary>
        double[] samples;

        #endregion

        internal PdfSampleFunction(PdfCosDictionary cosDictionary)
            : base(cosDictionary)
        {
        }

        public PdfSampleFunction()
        {
            // FunctionType 0 marks a sampled function.
            cosDictionary[PdfNames.FunctionType] = new PdfCosNumber(0);
        }

        public PdfSampleFunction(int[] size, int bitsPerSample, PdfFunctionInterpolationMode interpolationMode, double[] encode, double[] decode, byte[] samples)
            : this()
        {
            this.Size = size;
            this.BitsPerSample = bitsPerSample;
            this.InterpolationMode = interpolationMode;
            this.Encode = encode;
            this.Decode = decode;
            this.Samples = samples;
        }

        #region Public Properties

        public byte[] Samples
        {
            get
            {
                // This returns the raw stream bytes, whereas Parse reads DecodedStream.
                return (cosDictionary as PdfCosStream).Stream;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Samples");

                (cosDictionary as PdfCosStream).Stream = value;
            }
        }

        public int[] Size
        {
            get
            {
                int[] result = null;

                var cosSize = cosDictionary[PdfNames.Size] as PdfCosArray;
                if (cosSize != null)
                    result = cosSize.ToIntArray();

                return result;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Size");

                // Size holds one sample count per input dimension, and both Calculate and Parse
                // index it by input number.
                cosDictionary[PdfNames.Size] = new PdfCosArray(value);
            }
        }

        public double[] Encode
        {
            get
            {
                double[] result = null;

                var cosEncode = cosDictionary[PdfNames.Encode] as PdfCosArray;
                if (cosEncode != null)
                    result = cosEncode.ToDoubleArray();

                return result;
            }
            set
            {
                // Null removes Encode, and Calculate then uses 0 to Size[i]-1 for each input.
                if (value == null)
                    cosDictionary[PdfNames.Encode] = null;
                else
                    cosDictionary[PdfNames.Encode] = new PdfCosArray(value);
            }
        }

        public double[] Decode
        {
            get
            {
                double[] result = null;

                var cosDecode = cosDictionary[PdfNames.Decode] as PdfCosArray;
                if (cosDecode != null)
                    result = cosDecode.ToDoubleArray();

                return result;
            }
            set
            {
                // Null removes Decode, and Calculate then falls back to Range.
                if (value == null)
                    cosDictionary[PdfNames.Decode] = null;
                else
                    cosDictionary[PdfNames.Decode] = new PdfCosArray(value);
            }
        }

        public int BitsPerSample
        {
            get
            {
                // A missing entry reads as 0.
                return this.cosDictionary.GetKeyValueAsInt(PdfNames.BitsPerSample, 0);
            }
            set
            {
                cosDictionary[PdfNames.BitsPerSample] = new PdfCosNumber(value);
            }
        }

        public PdfFunctionInterpolationMode InterpolationMode
        {
            get
            {
                // A missing Order entry reads as 1.
                return (PdfFunctionInterpolationMode)this.cosDictionary.GetKeyValueAsInt(PdfNames.Order, 1);
            }
            set
            {
                cosDictionary[PdfNames.Order] = new PdfCosNumber((int)value);
            }
        }

        #endregion

        #region Internal Methods

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override double[] Calculate(double[] input)
        {
            if (samples == null)
                Parse();

            // Each scratch array has 32 slots, one per input dimension: encodeSize holds the lower
            // grid index, signOff the upper index, signMulti the fraction between them, and mMulti
            // the index stride.
            int[] encodeSize = new int[32];
            int[] signOff = new int[32];
            int[] mMulti = new int[32];
            double[] signMulti = new double[32];

            int i;
            int[] size = Size;
            int m = InputCount;
            int n = OutputCount;
            double[] sOut = new double[n];
            double[] domain = Domain;
            double[] range = Range;

            double[] encode = Encode;
            // With no Encode, each input spans its whole grid axis from 0 to Size[i]-1.
            if (encode == null)
            {
                encode = new double[2 * m];
                for (i = 0; i < m; i++)
                {
                    encode[2 * i] = 0;
                    encode[2 * i + 1] = size[i] - 1;
                }
            }

            double[] decode = Decode;
            if (decode == null)
            {
                decode = new double[2 * n];
                for (i = 0; i < n; i++)
                {
                    decode[2 * i] = range[2 * i];
                    decode[2 * i + 1] = range[2 * i + 1];
                }
            }

            double tmp;
            for (i = 0; i < m; i++)
            {
                tmp = input[i] > domain[2 * i + 1] ? domain[2 * i + 1] : input[i] < domain[2 * i] ? domain[2 * i] : input[i];
                tmp = CommonHelpers.Interpolate(tmp, domain[2 * i], domain[2 * i + 1], encode[2 * i], encode[2 * i + 1]);
                // Clipping keeps floor and ceiling inside the grid. At tmp = Size[i]-1 both give
                // the same index, so the fraction is 0.
                tmp = tmp > size[i] - 1 ? size[i] - 1 : tmp < 0 ? 0 : tmp;
                // If the encoded value is 2.4, encodeSize gets 2, signOff gets 3 and signMulti
                // gets 0.4.
                encodeSize[i] = (int)Math.Floor(tmp);
                signOff[i] = (int)Math.Ceiling(tmp);
                signMulti[i] = tmp - encodeSize[i];
            }

            // The stride of the first input is the output count, and each later stride multiplies
            // in the previous size. For n = 3 and Size [4,5,6], the strides are 3, 12 and 60.
            mMulti[0] = n;
            for (i = 1; i < m; i++)
            {
                mMulti[i] = mMulti[i - 1] * size[i - 1];
            }

            for (i = 0; i < n; i++)
            {
                if (m == 1)
                {
                    // linear
                    var s0 = samples[encodeSize[0] * n + i];
                    var s1 = samples[signOff[0] * n + i];
                    var sTmp = s0 + (s1 - s0) * signMulti[0];
                    // Stored samples lie in 0..1, so Decode maps that unit range onto the output
                    // interval, and the result is then clipped to Range.
                    sOut[i] = CommonHelpers.Interpolate(sTmp, 0, 1, decode[2 * i], decode[2 * i + 1]);
                    sOut[i] = sOut[i] > range[2 * i + 1] ? range[2 * i + 1] : sOut[i] < range[2 * i] ? range[2 * i] : sOut[i];
                    continue;
                }
                // multilinear interpolation, surface fitting
                if (m == 2)
                {
                    // bilinear
                    int j = n;
                    // h is the stride of the second input (n·Size[0]), and the 0/1 suffixes on s00
                    // to s11 pick the lower or upper index of the first input.
                    int h = j * size[0];

                    var s00 = samples[encodeSize[0] * j + encodeSize[1] * h + i];
                    var s01 = samples[signOff[0] * j + encodeSize[1] * h + i];
                    var s10 = samples[encodeSize[0] * j + signOff[1] * h + i];
                    var s11 = samples[signOff[0] * j + signOff[1] * h + i];

                    // The code blends along the first input at both levels of the second input,
                    // then blends those two results along the second input.
                    var sTmp0 = s00 + (s01 - s00) * signMulti[0];
                    var sTmp1 = s10 + (s11 - s10) * signMulti[0];

                    double sTmp = sTmp0 + (sTmp1 - sTmp0) * signMulti[1];
                    sOut[i] = CommonHelpers.Interpolate(sTmp, 0, 1, decode[2 * i], decode[2 * i + 1]);
                    sOut[i] = sOut[i] > range[2 * i + 1] ? range[2 * i + 1] : sOut[i] < range[2 * i] ? range[2 * i] : sOut[i];
                    continue;
                }
                // m-linear
                var s = InterpolateM(samples, mMulti, encodeSize, signOff, signMulti, m - 1, i);
                // InterpolateM starts at the last dimension with k set to the output index i.
                sOut[i] = CommonHelpers.Interpolate(s, 0, 1, decode[2 * i], decode[2 * i + 1]);
                sOut[i] = sOut[i] > range[2 * i + 1] ? range[2 * i + 1] : sOut[i] < range[2 * i] ? range[2 * i] : sOut[i];
            }

            return sOut;
        }

        /// <summary>
        /// Works from dimension dim down to 0. At each level it adds the lower and upper slice
        /// offsets to k, recurses, and blends the two results by that dimension's fraction, so it
        /// reads 2^m samples. At dim 0 the offsets index source directly.
        /// </summary>
        double InterpolateM(double[] source, int[] mMulti, int[] encodeSize, int[] signOff, double[] signMulti, int dim, int k)
        {
            double x0, x1;

            int e0 = mMulti[dim] * encodeSize[dim] + k;
            int e1 = signOff[dim] * mMulti[dim] + k;

            if (dim == 0)
            {
                x0 = source[e0];
                x1 = source[e1];
            }
            else
            {
                x0 = InterpolateM(source, mMulti, encodeSize, signOff, signMulti, dim - 1, e0);
                x1 = InterpolateM(source, mMulti, encodeSize, signOff, signMulti, dim - 1, e1);
            }

            return x0 + (x1 - x0) * signMulti[dim];
        }

        /// <summary>
        /// The total sample count is the output count times the product of Size. For 3 outputs and
        /// Size [4,5], that is 60 values read in sequence.
        /// </summary>
        void Parse()
        {
            int i = 0;
            int size = OutputCount;
            int m = InputCount;
            var s = Size;
            for (i = 0; i < m; i++)
            {
                size *= s[i];
            }

            this.samples = new double[size];

            var stream = (cosDictionary as PdfCosStream).DecodedStream;
            // Widths 8, 16, 24 and 32 read bytes straight from the stream, while 1, 2, 4 and 12 go
            // through bitStreamReader. Because BitsPerSample is fixed per function, the two
            // readers are never mixed within one parse.
            BitStreamReader bitStreamReader = new BitStreamReader(stream);
            var b = this.BitsPerSample;

            double tmp = 0;

            for (i = 0; i < size; i++)
            {
                switch (b)
                {
                    // Each width is scaled by dividing by 2^b−1, and one-bit values are already 0
                    // or 1.
                    case 1:
                        tmp = bitStreamReader.ReadBits(1);
                        break;
                    case 2:
                        tmp = bitStreamReader.ReadBits(2) / 3.0;
                        break;
                    case 4:
                        tmp = bitStreamReader.ReadBits(4) / 15.0;
                        break;
                    case 8:
                        tmp = stream.ReadByte() / 255.0;
                        break;
                    case 12:
                        tmp = bitStreamReader.ReadBits(12) / 4095.0;
                        break;
                    case 16:
                        int hi = stream.ReadByte();
                        int low = stream.ReadByte();
                        // Bytes are big-endian: 0x12 then 0x34 give 0x1234 = 4660, divided by
                        // 65535.
                        uint x = (uint)((hi << 8) | (low));
                        tmp = x / 65535.0;
                        break;
                    case 24:
                        int h = stream.ReadByte();
                        int m1 = stream.ReadByte();
                        int l = stream.ReadByte();
                        uint p = (uint)((h << 16) | (m1 << 8) | (l));
                        tmp = p / 16777215.0;
                        break;
                    case 32:
                        int hh = stream.ReadByte();
                        int m0 = stream.ReadByte();
                        int m2 = stream.ReadByte();
                        int ll = stream.ReadByte();
                        uint xx = (uint)((hh << 24) | (m0 << 16) | (m2 << 8) | (ll));
                        tmp = xx / 4294967295.0;
                        break;
                }

                // A width outside the cases leaves tmp at 0, so every sample becomes 0.
                samples[i] = tmp;
            }
        }

        #endregion
    }
}
