/*
 * Wraps a JPEG stream as a PDF image whose data is written through the DCTDecode filter rather
 * than decoded. The constructor checks the stream and calls LoadImage, which wraps the stream in a
 * ToolbarList, subscribes CopyImageData to it and sets the Subtype and Filter entries. LoadImage
 * then reads the header through GroupQueue, rewinds the stream and builds the Decode array. Last,
 * DecodeImageDimensionAndComponentsType sets orientation, size, bit depth and color space from the
 * header. Width and Height live only as entries in the image stream dictionary.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents JPEG image XL in PDF.
    /// </summary>
    public class PdfXLJpegImage : PdfImage
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PdfXLJpegImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains JPEG XL (PDF XL) image data.</param>
        public PdfXLJpegImage(Stream stream) : this(stream, false)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of <see cref="PdfXLJpegImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains JPEG XL (PDF XL) image data.</param>
        /// <param name="disposeStream">Indicates whether to dispose stream after copying data into image. </param>
        public PdfXLJpegImage(Stream stream, bool disposeStream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            LoadImage(stream, disposeStream);
        }
        
        private void LoadImage(Stream stream, bool disposeStream)
        {            
            long initPosition = stream.Position;
            var sourceBlockStream = new ToolbarList(stream, disposeStream);
            // CopyImageData is subscribed here, so writing the image data goes through the
            // security handler in that method.
            sourceBlockStream.managerLength += CopyImageData;
            ImageStream = sourceBlockStream;

            ImageStream[PdfNames.Subtype] = PdfNames.Image;            
            ImageStream[PdfNames.Filter] = PdfNames.DCTDecode;
            var jpegInfo = new GroupQueue(stream);
            jpegInfo.ReadHeader();
            // Header parsing moves the stream, so its position is set back to where the caller
            // left it.
            stream.Position = initPosition;
            

            PdfCosArray decode = new PdfCosArray();
            int start = 0;
            int end = 1;

            // An Adobe-marked four-component JPEG gets an inverted range per component. For
            // example, CMYK gives [1 0 1 0 1 0 1 0], while RGB gives [0 1 0 1 0 1].
            if (jpegInfo.HasAdobeMarker && jpegInfo.ComponentCount == 4)
            {
                start = 1;
                end = 0;
            }

            // One start/end pair is added per component, so a count of zero leaves Decode empty.
            for (int i = 0; i < jpegInfo.ComponentCount; i++)
            {
                decode.Add(new PdfCosNumber(start));
                decode.Add(new PdfCosNumber(end));
            }

            ImageStream[PdfNames.Decode] = decode;

            DecodeImageDimensionAndComponentsType(jpegInfo);
        }
        
        private void DecodeImageDimensionAndComponentsType(GroupQueue jpegInfo)
        {
            Orientation = (ProjectType)jpegInfo.ExifOrientation;
            this.Width = jpegInfo.Width;
            this.Height = jpegInfo.Height;
            // Bit depth is fixed at 8 whatever the header holds.
            ImageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

            // Counts other than 1, 3 or 4 leave ColorSpace as it was.
            switch (jpegInfo.ComponentCount)
            {
                case 1:
                    ColorSpace = new PdfGrayColorSpace();
                    break;
                case 3:
                    ColorSpace = new PdfRgbColorSpace();
                    break;
                case 4:
                    ColorSpace = new PdfCmykColorSpace();
                    break;
                default:
                    break;
            }
        }

        /// <inheritdoc />
        public override int Width
        {
            // Returns 0 when the dictionary has no Width entry.
            get { return ImageStream.GetKeyValueAsInt("/Width", 0); }
            set
            {
                // Zero is rejected along with negative values. The header values set in
                // DecodeImageDimensionAndComponentsType pass through this check too.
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


        private void CopyImageData(Stream stream, ControlResolver blockStream, long position)
        {
            // Passes the source through blockStream's security handler into its output stream,
            // with position narrowed to int.
            blockStream.SecurityHandler.EncryptStream(stream, blockStream.OutputStream, (int)position, 0);            
        }
        
    }
}
