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
            ReadImageSize(buffer, readed);
            while (readed > 0)
            {
                ImageStream.InternalStream.Write(buffer, 0, readed);
                readed = stream.Read(buffer, 0, buffer.Length);
            }

            ImageStream[PdfNames.Filter] = PdfNames.JPXDecode;

            string guid = Guid.NewGuid().ToString("N").ToUpper();
            ImageStream[PdfNames.Name] = new PdfCosName("/Image_" + guid);
        }

        /// <summary>
        /// Sets Width and Height from the codestream's SIZ marker segment, which follows its SOC marker (FF4F FF51):
        /// Xsiz and Ysiz at 8 and 12 bytes past SOC, less the image offset XOsiz and YOsiz at 16 and 20.
        /// </summary>
        private void ReadImageSize(byte[] data, int length)
        {
            for (int i = 0; i + 24 <= length; i++)
            {
                if (data[i] == 0xFF && data[i + 1] == 0x4F && data[i + 2] == 0xFF && data[i + 3] == 0x51)
                {
                    Width = ReadInt32(data, i + 8) - ReadInt32(data, i + 16);
                    Height = ReadInt32(data, i + 12) - ReadInt32(data, i + 20);
                    return;
                }
            }
        }

        private static int ReadInt32(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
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
