using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents JPEG2000 image in PDF.
    /// </summary>
    public class PdfJpeg2000Image : PdfImage
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PdfJpeg2000Image"/> from JPEG2000 stream.
        /// </summary>
        /// <param name="stream">Stream that contains JPEG2000 image data.</param>
        public PdfJpeg2000Image(Stream stream)
        {
            LoadImage(stream);
        }
        
        private void LoadImage(Stream stream)
        {
            var buffer = new byte[65536];
            ImageStream.InternalStream = new PdfBlockStream();
            int readed = stream.Read(buffer, 0, buffer.Length);
            while (readed > 0)
            {
                ImageStream.InternalStream.Write(buffer, 0, readed);
                readed = stream.Read(buffer, 0, buffer.Length);
            }

            ImageStream[PdfNames.Filter] = PdfNames.JPXDecode;

            string guid = Guid.NewGuid().ToString("N").ToUpper();
            ImageStream[PdfNames.Name] = new PdfCosName("/Image_" + guid);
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
