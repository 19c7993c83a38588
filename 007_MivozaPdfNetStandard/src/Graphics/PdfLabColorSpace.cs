/*
 * Defines a Lab colour space stored as a two-element COS array, /Lab followed by a dictionary that
 * holds WhitePoint, BlackPoint and Range. The array properties read from and write to that
 * dictionary. ConvertToRgb and ConvertToDeviceColor run the same fixed formula and differ only in
 * their output. The first produces bytes from 0 to 255, and the second produces doubles from 0 to
 * 1 in an RGB device space. Neither conversion reads the white point, black point or range.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
    public class PdfLabColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Keeps a parsed array as it is. The properties expect element 1 to be a dictionary.
        /// </summary>
        internal PdfLabColorSpace(PdfCosArray cosArray) : base(cosArray)
        {
            this.type = PdfColorSpaceType.Lab;
        }

        public PdfLabColorSpace() : base(new PdfCosArray())
        {
            this.ColorSpaceArray.Add(PdfNames.Lab);
            this.ColorSpaceArray.Add(new PdfCosDictionary());

            // A WhitePoint is always written, so a new space never lacks one.
            this.WhitePoint = new double[] { 0.9505, 1.000, 1.0890 };
            this.type = PdfColorSpaceType.Lab;
        }

        internal PdfCosArray ColorSpaceArray
        {
            get { return this.CosColorSpace as PdfCosArray; }
        }

        public double[] WhitePoint
        {
            get
            {
                double[] wp = null;

                PdfCosArray cosWp = (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] as PdfCosArray;
                if (cosWp != null)
                {
                    wp = cosWp.ToDoubleArray();
                }

                return (wp);
            }
            set
            {
                // Exactly three values are required. A null value also throws, so WhitePoint
                // cannot be removed.
                if (value == null || value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
                }

                (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] = new PdfCosArray(value);
            }
        }

        public double[] BlackPoint
        {
            get
            {
                double[] bp = null;

                PdfCosArray cosBp = (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.BlackPoint] as PdfCosArray;

                if (cosBp != null)
                {
                    bp = cosBp.ToDoubleArray();
                }

                return (bp);
            }
            set
            {
                // Null is allowed and removes /BlackPoint. Any non-null value must have three
                // elements.
                if (value != null && value.Length != 3)
                {
                    throw new ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
                }

                PdfCosDictionary dict = this.ColorSpaceArray[1] as PdfCosDictionary;

                if (value != null)
                {
                    dict[PdfNames.BlackPoint] = new PdfCosArray(value);
                }

                else
                {
                    dict[PdfNames.BlackPoint] = null;
                }
            }
        }

        public double[] Range
        {
            get
            {
                double[] rng = null;

                PdfCosArray cosrng = (this.ColorSpaceArray[1] as PdfCosDictionary)[PdfNames.Range] as PdfCosArray;

                if (cosrng != null)
                {
                    rng = cosrng.ToDoubleArray();
                }

                return (rng);
            }
            set
            {
                // Holds the a minimum, a maximum, b minimum and b maximum, in that order, as
                // PdfLabColor reads them. Null removes the key.
                if (value != null && value.Length != 4)
                {
                    throw new ArgumentOutOfRangeException("Range", "Range array must have 4 elements.");
                }

                PdfCosDictionary dict = this.ColorSpaceArray[1] as PdfCosDictionary;

                if (value != null)
                {
                    dict[PdfNames.Range] = new PdfCosArray(value);
                }

                else
                {
                    dict[PdfNames.Range] = null;
                }
            }
        }

        public override int ColorComponentCount
        {
            get { return (3); }
        }

        internal override PdfColorSpaceType DeviceColorSpaceType
        {
            // Matches ConvertToDeviceColor, which writes three RGB values.
            get { return (PdfColorSpaceType.Rgb); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            double l = color[colorOffset];
            double a = color[colorOffset + 1];
            double b = color[colorOffset + 2];

            double y;

            // h comes from L alone. The a and b values then shift it to give y and d.
            double h = (l + 16.0) / 116.0;

            y = h + a / 500.0;

            double d = h - b / 200.0;

            // Each value is cubed above a fixed threshold and mapped linearly below it. At L 0, h
            // sits at the threshold's linear offset, so s is 0.
            double f = (y >= 0.20689655172413793) ? (y * y * y) : (0.12841854934601665 * (y - 0.13793103448275862));
            double s = (h >= 0.20689655172413793) ? (h * h * h) : (0.12841854934601665 * (h - 0.13793103448275862));
            double r = (d >= 0.20689655172413793) ? (d * d * d) : (0.12841854934601665 * (d - 0.13793103448275862));

            // A fixed 3x3 matrix mixes the three values, and each row is then scaled by its own
            // factor.
            double rf = (3.240449 * f - 1.537136 * s - 0.498531 * r) * 0.830026;
            double gf = (-0.969265 * f + 1.876011 * s + 0.04155600070953369 * r) * 1.054520;
            double bf = (0.055643 * f - 0.204026 * s + 1.057229 * r) * 1.100300;

            // Each channel is clamped to 0-1, square-rooted, scaled to 255, and rounded by adding
            // 0.5 before the byte cast. L 100, a 0 and b 0 make f, s and r all 1, and the result
            // is 255, 255, 255.
            rgb[rgbOffset] = (byte)(Math.Sqrt(rf < 0 ? 0 : (rf > 1 ? 1 : rf)) * 255 + 0.5);
            rgb[rgbOffset + 1] = (byte)(Math.Sqrt(gf < 0 ? 0 : (gf > 1 ? 1 : gf)) * 255 + 0.5);
            rgb[rgbOffset + 2] = (byte)(Math.Sqrt(bf < 0 ? 0 : (bf > 1 ? 1 : bf)) * 255 + 0.5);
        }

        /// <summary>
        /// Repeats ConvertToRgb's calculation step for step. Any change to one method's formula has
        /// to be made in the other as well.
        /// </summary>
        internal override void ConvertToDeviceColor(double[] color, int colorOffset, double[] output, int outputOffset)
        {
            double l = color[colorOffset];
            double a = color[colorOffset + 1];
            double b = color[colorOffset + 2];

            double y;

            double h = (l + 16.0) / 116.0;

            y = h + a / 500.0;

            double d = h - b / 200.0;

            double f = (y >= 0.20689655172413793) ? (y * y * y) : (0.12841854934601665 * (y - 0.13793103448275862));
            double s = (h >= 0.20689655172413793) ? (h * h * h) : (0.12841854934601665 * (h - 0.13793103448275862));
            double r = (d >= 0.20689655172413793) ? (d * d * d) : (0.12841854934601665 * (d - 0.13793103448275862));

            double rf = (3.240449 * f - 1.537136 * s - 0.498531 * r) * 0.830026;
            double gf = (-0.969265 * f + 1.876011 * s + 0.04155600070953369 * r) * 1.054520;
            double bf = (0.055643 * f - 0.204026 * s + 1.057229 * r) * 1.100300;

            // Stops after the clamp and square root, so each output is a 0-1 value, not a byte.
            output[outputOffset] = Math.Sqrt(rf < 0 ? 0 : (rf > 1 ? 1 : rf));
            output[outputOffset + 1] = Math.Sqrt(gf < 0 ? 0 : (gf > 1 ? 1 : gf));
            output[outputOffset + 2] = Math.Sqrt(bf < 0 ? 0 : (bf > 1 ? 1 : bf));
        }

        internal override PdfColor CreateColor(double[] components)
        {
            // Builds the colour through the L, A and B setters, so out-of-range components throw
            // here.
            return (new PdfLabColor(this) { L = components[0], A = components[1], B = components[2] });
        }
    }
}
