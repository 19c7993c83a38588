using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents raw image in PDF, raw image data is stored with the flate filter.
    /// </summary>
    public class PdfRawImage : PdfImage
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PdfRawImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains raw image data.</param>
        public PdfRawImage(System.IO.Stream stream)
        {
            LoadImage(stream);
        }

        private void LoadImage(System.IO.Stream stream)
        {
            ImageStream.InternalStream = LineType.FlateEncode(stream);
            ImageStream[PdfNames.Filter] = PdfNames.FlateDecode;
        }

        /// <inheritdoc />
        public override int Width
        {
            get { return ImageStream.GetKeyValueAsInt("/Width", 0); }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(Width), "Width cannot be less than or equal to zero.");
                }

                ImageStream[PdfNames.Width] = new PdfCosNumber(value);
            }
        }


        /// <inheritdoc />
        public override int Height
        {
            get { return ImageStream.GetKeyValueAsInt("/Height", 0); }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(Height), "Height cannot be less than or equal to zero.");
                }

                ImageStream[PdfNames.Height] = new PdfCosNumber(value);
            }
        }
    }
}
