/*
 * Represents an ICC-based colour space as a two-element COS array: a name followed by a stream
 * that carries the profile bytes and the /N, /Alternate and /Range entries. Every property reads
 * or writes that stream directly. Colour conversion and the device colour type are handed to an
 * alternate colour space, so the profile bytes never take part in any conversion here. The
 * alternate comes from the stream's /Alternate entry when it is present. Otherwise it is chosen
 * from the component count.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.ComponentModel;

namespace Mivoza.Pdf.Graphics
{
    public class PdfIccColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Holds the space that does all conversions. It stays null when a parsed stream has
        /// neither a usable /Alternate entry nor an /N of 1, 3 or 4.
        /// </summary>
        PdfColorSpace alternateColorSpace;

        internal PdfIccColorSpace(PdfCosArray cosArray) : base(cosArray)
        {
            // Element 1 is expected to be the profile stream, as laid out by the public
            // constructor.
            PdfCosStream stream = this.ColorSpaceArray[1] as PdfCosStream;

            PdfCosObject alternate = stream[PdfNames.Alternate];

            if (alternate != null)
            {
                // An explicit /Alternate entry wins over the /N fallback below.
                this.alternateColorSpace = PdfColorSpace.CreateFromCosColorSpace(alternate);
            }

            if (this.alternateColorSpace == null)
            {
                // Falls back on the component count: 1 gives gray, 3 gives RGB and 4 gives CMYK. A
                // missing /N reads as 0, and any other value leaves the alternate null.
                switch (stream.GetKeyValueAsInt("/N", 0))
                {
                    case (1):
                        this.alternateColorSpace = new PdfGrayColorSpace();
                        break;

                    case (3):
                        this.alternateColorSpace = new PdfRgbColorSpace();
                        break;

                    case (4):
                        this.alternateColorSpace = new PdfCmykColorSpace();
                        break;
                }
            }

            this.type = PdfColorSpaceType.IccBased;

            // Uses the general SCN/scn operators because an ICC colour is written as a list of N
            // component values.
            this.strokeOperator = "SCN";
            this.fillOperator = "scn";
        }

        public PdfIccColorSpace() : base(new PdfCosArray())
        {
            // Builds the array as [/ICCBased, stream]. The stream has to be added before the
            // setters below, because they all look it up at index 1.
            this.ColorSpaceArray.Add(new PdfCosName("/ICCBased"));

            PdfCosStream stream = new PdfCosStream();
            this.ColorSpaceArray.Add(stream);

            // Goes through the property setter so the stream gets a matching /Alternate entry, not
            // just the field.
            this.AlternateColorSpace = new PdfRgbColorSpace();

            // Writes /N 3 to agree with the RGB alternate set just above.
            this.ColorComponents = 3;

            this.type = PdfColorSpaceType.IccBased;

            this.strokeOperator = "SCN";
            this.fillOperator = "scn";
        }

        internal PdfCosArray ColorSpaceArray
        {
            get { return this.CosColorSpace as PdfCosArray; }
        }

        public byte[] IccProfile
        {
            // Returns and replaces the raw stream bytes, which are the ICC profile data itself.
            get { return ((this.ColorSpaceArray[1] as PdfCosStream).Stream); }
            set { (this.ColorSpaceArray[1] as PdfCosStream).Stream = value; }
        }

        public PdfColorSpace AlternateColorSpace
        {
            get { return alternateColorSpace; }
            set
            {
                // A null value removes the /Alternate key. Otherwise the key points at the new
                // space's COS object, so the PDF and the field stay in step.
                PdfCosStream stream = this.ColorSpaceArray[1] as PdfCosStream;

                if (value == null)
                {
                    stream[PdfNames.Alternate] = null;
                }

                this.alternateColorSpace = value;

                if (alternateColorSpace != null)
                {
                    stream[PdfNames.Alternate] = alternateColorSpace.CosColorSpace;
                }
            }
        }

        public int ColorComponents
        {
            // Reads /N from the stream and returns 0 when the key is absent.
            get { return (this.ColorSpaceArray[1] as PdfCosStream).GetKeyValueAsInt("/N", 0); }
            set
            {
                // Accepts only 1, 3 or 4, the same counts the parsing constructor maps to gray,
                // RGB and CMYK. Any other value throws and leaves /N unchanged.
                switch (value)
                {
                    case (1):
                        (this.ColorSpaceArray[1] as PdfCosStream)[PdfNames.N] = new PdfCosNumber(value);
                        break;

                    case (3):
                        (this.ColorSpaceArray[1] as PdfCosStream)[PdfNames.N] = new PdfCosNumber(value);
                        break;

                    case (4):
                        (this.ColorSpaceArray[1] as PdfCosStream)[PdfNames.N] = new PdfCosNumber(value);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("ColorComponents", "ColorComponents must be 1, 3 or 4.");
                }
            }
        }

        public double[] Range
        {
            get
            {
                double[] rng = null;

                // Returns null when /Range is absent or is not an array.
                PdfCosArray cosrng = (this.ColorSpaceArray[1] as PdfCosStream)[PdfNames.Range] as PdfCosArray;

                if (cosrng != null)
                {
                    rng = cosrng.ToDoubleArray();
                }

                return (rng);
            }
            set
            {
                PdfCosStream stream = this.ColorSpaceArray[1] as PdfCosStream;

                // Setting null removes the /Range key instead of writing an empty array.
                if (value != null)
                {
                    stream[PdfNames.Range] = new PdfCosArray(value);
                }

                else
                {
                    stream[PdfNames.Range] = null;
                }
            }
        }

        public override int ColorComponentCount
        {
            // Derived from /N, so it is 0 for a stream that lacks that key.
            get { return (this.ColorComponents); }
        }

        internal override PdfColorSpaceType DeviceColorSpaceType
        {
            // Reports the alternate's device type, which is where this space's colours end up.
            get { return (this.alternateColorSpace.DeviceColorSpaceType); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // Converts through the alternate space only. The ICC profile is not applied.
            this.alternateColorSpace.ConvertToRgb(color, colorOffset, rgb, rgbOffset);
        }

        internal override void ConvertToDeviceColor(double[] color, int colorOffset, double[] output, int outputOffset)
        {
            this.alternateColorSpace.ConvertToDeviceColor(color, colorOffset, output, outputOffset);
        }

        internal override PdfColor CreateColor(double[] components)
        {
            PdfIccColor color = new PdfIccColor(this);
            // Copies exactly ColorComponents values. With /N 3, only components[0..2] are taken
            // and any extra values are ignored.
            color.ColorComponents = new double[this.ColorComponents];
            Array.Copy(components, color.ColorComponents, color.ColorComponents.Length);
            return (color);
        }
    }
}
