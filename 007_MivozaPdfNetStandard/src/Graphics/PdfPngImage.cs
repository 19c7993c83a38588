/*
 * Builds a PDF image XObject from PNG data. PartitionStream parses the input and produces the
 * stream dictionary, which then gets a unique /Name, and the color space is derived from that
 * dictionary's /ColorSpace entry. Width and Height read and write the same dictionary.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents PNG image in PDF.
    /// </summary>
    public class PdfPngImage : PdfImage
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PdfPngImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains PNG image data.</param>
        public PdfPngImage(System.IO.Stream stream)
        {
            LoadImage(stream);
        }
        
        private void LoadImage(System.IO.Stream stream)
        {
            PartitionStream reader = new PartitionStream();
            reader.Read(stream);
            // This line replaces ImageStream outright, so the naming and color-space steps must
            // come after it.
            ImageStream = reader.CreateImageXObject();
            
            // add unique name to image.
            string guid = Guid.NewGuid().ToString("N").ToUpper();
            // The "N" format gives 32 hex digits with no dashes, upper-cased here and appended to
            // /Image_.
            ImageStream[PdfNames.Name] = new PdfCosName("/Image_" + guid);

            colorSpace = PdfColorSpace.CreateFromCosColorSpace(ImageStream[PdfNames.ColorSpace]);
        }

        /// <inheritdoc />
        public override int Width
        {
            get { return ImageStream.GetKeyValueAsInt("/Width", 0); }
            set
            {
                // Values of 0 or below are rejected before the dictionary is touched, so a failed
                // set leaves /Width unchanged.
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
