using System;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// JPEG (DCT) file reader: the frame header (size, components), the Adobe APP14 marker and the EXIF orientation.
    /// </summary>
    internal class GroupQueue
    {
        private readonly Stream stream;
        private bool invertCmyk;

        internal GroupQueue(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>
        /// Gets whether the file has an Adobe APP14 marker (Adobe CMYK JPEGs store inverted values).
        /// </summary>
        internal bool HasAdobeMarker { get; private set; }

        /// <summary>
        /// Gets the number of colour components.
        /// </summary>
        internal int ComponentCount { get; private set; }

        /// <summary>
        /// Gets the image width.
        /// </summary>
        internal int Width { get; private set; }

        /// <summary>
        /// Gets the image height.
        /// </summary>
        internal int Height { get; private set; }

        /// <summary>
        /// Gets the EXIF orientation (1-8), 0 when the file has none.
        /// </summary>
        internal int ExifOrientation { get; private set; }

        /// <summary>
        /// Gets the bits per sample of the frame.
        /// </summary>
        internal int BitsPerSample { get; private set; }

        /// <summary>
        /// Reads the markers up to the frame header. The stream position is left after the frame header.
        /// </summary>
        internal void ReadHeader()
        {
            if (this.ReadByte() != 0xFF || this.ReadByte() != 0xD8)
            {
                throw new PdfInvalidDataException("Invalid JPEG image, start of image marker is missing.");
            }

            while (true)
            {
                int marker = this.NextMarker();
                if (marker == 0xD9 || marker == 0xDA)
                {
                    throw new PdfInvalidDataException("Invalid JPEG image, frame header is missing.");
                }

                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    continue;
                }

                int length = this.ReadUInt16() - 2;
                if (length < 0)
                {
                    throw new PdfInvalidDataException("Invalid JPEG image, bad segment length.");
                }

                byte[] segment = this.ReadBytes(length);
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    // SOFn: precision, height, width, components
                    this.BitsPerSample = segment[0];
                    this.Height = (segment[1] << 8) | segment[2];
                    this.Width = (segment[3] << 8) | segment[4];
                    this.ComponentCount = segment[5];
                    return;
                }

                if (marker == 0xEE && length >= 5 && segment[0] == 'A' && segment[1] == 'd' && segment[2] == 'o' && segment[3] == 'b' && segment[4] == 'e')
                {
                    this.HasAdobeMarker = true;
                }
                else if (marker == 0xE1 && length >= 6 && segment[0] == 'E' && segment[1] == 'x' && segment[2] == 'i' && segment[3] == 'f' && segment[4] == 0 && segment[5] == 0)
                {
                    this.ExifOrientation = ReadExifOrientation(segment, 6);
                }
            }
        }

        /// <summary>
        /// Sets whether the decoded data is CMYK (so that Adobe-inverted values are inverted back).
        /// </summary>
        internal void SetCmyk(bool isCmyk)
        {
            this.invertCmyk = isCmyk;
        }

        /// <summary>
        /// Decodes the image (baseline or progressive Huffman JPEG) into output: 8-bit samples, components interleaved,
        /// YCbCr and YCCK turned into RGB and CMYK; or, when argb is true and output is a PdfArgbStream, one ARGB pixel
        /// per int (CMYK is inverted first when the image says so, see SetCmyk).
        /// </summary>
        internal void Decode(PdfStream output, bool argb)
        {
            JpegDecoder decoder = new JpegDecoder();
            decoder.Read(this.stream);
            byte[] samples = decoder.GetSamples();
            this.Width = decoder.Width;
            this.Height = decoder.Height;
            this.ComponentCount = decoder.ComponentCount;
            this.HasAdobeMarker = decoder.HasAdobeMarker;

            PdfArgbStream argbStream = output as PdfArgbStream;
            if (!argb || argbStream == null)
            {
                output.Write(samples, 0, samples.Length);
                return;
            }

            int[] pixels = argbStream.Buffer;
            int count = Math.Min(pixels.Length, decoder.Width * decoder.Height);
            int n = decoder.ComponentCount;
            for (int i = 0; i < count; i++)
            {
                int r, g, b;
                if (n == 1)
                {
                    r = g = b = samples[i];
                }
                else if (n == 3)
                {
                    r = samples[i * 3];
                    g = samples[i * 3 + 1];
                    b = samples[i * 3 + 2];
                }
                else
                {
                    int c = samples[i * 4], m = samples[i * 4 + 1], y = samples[i * 4 + 2], k = samples[i * 4 + 3];
                    if (this.invertCmyk && this.HasAdobeMarker)
                    {
                        c = 255 - c;
                        m = 255 - m;
                        y = 255 - y;
                        k = 255 - k;
                    }

                    r = (255 - c) * (255 - k) / 255;
                    g = (255 - m) * (255 - k) / 255;
                    b = (255 - y) * (255 - k) / 255;
                }

                pixels[i] = unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b;
            }
        }

        private static int ReadExifOrientation(byte[] data, int start)
        {
            if (data.Length < start + 8)
            {
                return 0;
            }

            bool bigEndian = data[start] == 'M';
            int ifd = start + (int)Read32(data, start + 4, bigEndian);
            if (ifd + 2 > data.Length)
            {
                return 0;
            }

            int count = Read16(data, ifd, bigEndian);
            for (int i = 0; i < count; i++)
            {
                int entry = ifd + 2 + i * 12;
                if (entry + 12 > data.Length)
                {
                    break;
                }

                if (Read16(data, entry, bigEndian) == 0x0112)
                {
                    int orientation = Read16(data, entry + 8, bigEndian);
                    return orientation >= 1 && orientation <= 8 ? orientation : 0;
                }
            }

            return 0;
        }

        private static int Read16(byte[] data, int offset, bool bigEndian)
        {
            return bigEndian ? (data[offset] << 8) | data[offset + 1] : (data[offset + 1] << 8) | data[offset];
        }

        private static uint Read32(byte[] data, int offset, bool bigEndian)
        {
            return bigEndian
                ? (uint)((data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3])
                : (uint)((data[offset + 3] << 24) | (data[offset + 2] << 16) | (data[offset + 1] << 8) | data[offset]);
        }

        private int NextMarker()
        {
            int b = this.ReadByte();
            while (b != 0xFF)
            {
                b = this.ReadByte();
            }

            while (b == 0xFF)
            {
                b = this.ReadByte();
            }

            return b;
        }

        private int ReadByte()
        {
            int b = this.stream.ReadByte();
            if (b < 0)
            {
                throw new PdfInvalidDataException("Invalid JPEG image, unexpected end of data.");
            }

            return b;
        }

        private int ReadUInt16()
        {
            return (this.ReadByte() << 8) | this.ReadByte();
        }

        private byte[] ReadBytes(int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = this.stream.Read(data, read, count - read);
                if (n <= 0)
                {
                    throw new PdfInvalidDataException("Invalid JPEG image, unexpected end of data.");
                }

                read += n;
            }

            return data;
        }
    }
}
