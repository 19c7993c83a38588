/*
 * Wraps JPEG data as a PDF image XObject under the DCTDecode filter. LoadImage puts the bytes into
 * a block stream, reads the JPEG header from that same stream, then writes Decode, Width, Height,
 * BitsPerComponent and a color space chosen by component count into the stream dictionary.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents Jpeg image in PDF.
    /// </summary>
    public class PdfJpegImage : PdfImage
    {
        /// <summary>
        /// Initializes a new instance of <see cref="PdfJpegImage"/> from stream.
        /// </summary>
        /// <param name="stream">Stream that contains JPEG image data.</param>
        public PdfJpegImage(Stream stream)
        {
            LoadImage(stream);
        }
        
        /// <summary>
        /// Order matters here: the dictionary must exist before any key is set, and the header is
        /// read only after the internal stream holds all the bytes.
        /// </summary>
        private void LoadImage(Stream stream)
        {
            ImageStream = new PdfCosStream();
            ImageStream[PdfNames.Subtype] = PdfNames.Image;
            PdfBlockStream blockStream = stream as PdfBlockStream;
            // A PdfBlockStream argument becomes the internal stream itself, with no copy and no
            // change to its Position.
            if (blockStream != null)
            {
                ImageStream.InternalStream = blockStream;
            }
            else
            {
                // Any other stream is copied in 64 KiB chunks until Read returns 0, and the copy
                // is then rewound so the header reader starts at its first byte.
                var buffer = new byte[65536];
                ImageStream.InternalStream = new PdfBlockStream();
                int readed = stream.Read(buffer, 0, buffer.Length);
                while (readed > 0)
                {
                    ImageStream.InternalStream.Write(buffer, 0, readed);
                    readed = stream.Read(buffer, 0, buffer.Length);
                }

                ImageStream.InternalStream.Position = 0;
            }

            ImageStream[PdfNames.Filter] = PdfNames.DCTDecode;

            GroupQueue jpegInfo = new GroupQueue(ImageStream.InternalStream);
            jpegInfo.ReadHeader();

            PdfCosArray decode = new PdfCosArray();
            int start = 0;
            int end = 1;

            // Each component gets one [start end] pair, normally [0 1]. A 4-component image with
            // an Adobe marker gets inverted pairs, so it yields [1 0 1 0 1 0 1 0], while 3
            // components yield [0 1 0 1 0 1].
            if (jpegInfo.HasAdobeMarker && jpegInfo.ComponentCount == 4)
            {
                start = 1;
                end = 0;
            }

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
            // Width and Height go through the setters below, so a header reporting 0 for either
            // throws ArgumentOutOfRangeException here.
            this.Width = jpegInfo.Width;
            this.Height = jpegInfo.Height;
            ImageStream[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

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
                // Component counts other than 1, 3 or 4 leave ColorSpace as it was.
                default:
                    break;
            }
        }

        /// <inheritdoc />
        public override int Width
        {
            // Reads the dictionary's /Width entry, giving 0 when it is absent.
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
