using System;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// PNG reader: decodes the image (all colour types and bit depths, Adam7 interlacing, palette transparency) and
    /// makes the PDF image XObject, with the alpha channel as a soft mask.
    /// </summary>
    internal class PartitionStream
    {
        private int width;
        private int height;
        private int bitDepth;
        private int colorType;
        private bool interlaced;
        private byte[] palette;
        private byte[] paletteAlpha;
        private byte[] samples;
        private byte[] alpha;

        /// <summary>
        /// Reads and decodes a PNG file.
        /// </summary>
        internal void Read(Stream stream)
        {
            byte[] signature = ReadExactly(stream, 8);
            if (signature[0] != 0x89 || signature[1] != 'P' || signature[2] != 'N' || signature[3] != 'G')
            {
                throw new PdfInvalidDataException("Invalid PNG image, bad signature.");
            }

            MemoryStream compressed = new MemoryStream();
            while (true)
            {
                byte[] header = ReadExactly(stream, 8);
                int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
                {
                    throw new PdfInvalidDataException("Invalid PNG image, bad chunk length.");
                }

                string type = new string(new char[] { (char)header[4], (char)header[5], (char)header[6], (char)header[7] });
                byte[] data = ReadExactly(stream, length);
                ReadExactly(stream, 4); // CRC

                if (type == "IHDR")
                {
                    this.width = (data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3];
                    this.height = (data[4] << 24) | (data[5] << 16) | (data[6] << 8) | data[7];
                    this.bitDepth = data[8];
                    this.colorType = data[9];
                    this.interlaced = data[12] == 1;
                }
                else if (type == "PLTE")
                {
                    this.palette = data;
                }
                else if (type == "tRNS")
                {
                    this.paletteAlpha = data;
                }
                else if (type == "IDAT")
                {
                    compressed.Write(data, 0, data.Length);
                }
                else if (type == "IEND")
                {
                    break;
                }
            }

            if (this.width <= 0 || this.height <= 0 || (long)this.width * this.height > (1L << 28) ||
                (this.bitDepth != 1 && this.bitDepth != 2 && this.bitDepth != 4 && this.bitDepth != 8 && this.bitDepth != 16))
            {
                throw new PdfInvalidDataException("Invalid PNG image, bad size or bit depth.");
            }

            MemoryStream raw = new MemoryStream();
            ToolboxQueue inflater = new ToolboxQueue(raw, StreamCollection.keywordsList, ReferenceProvider.childAddress);
            byte[] buffer = compressed.ToArray();
            inflater.Push(buffer, 0, buffer.Length);
            inflater.Finish();
            inflater.Reset();

            byte[] decoded = raw.ToArray();
            long rowBytes = ((long)this.width * this.Channels * this.bitDepth + 7) / 8;
            if (decoded.Length < (this.interlaced ? this.height / 2 : (rowBytes + 1) * this.height))
            {
                throw new PdfInvalidDataException("Invalid PNG image, image data is too short.");
            }

            try
            {
                this.Decode(decoded);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
            {
                throw new PdfInvalidDataException("Invalid PNG image data.", e);
            }
        }

        /// <summary>
        /// Returns the image XObject.
        /// </summary>
        internal PdfCosStream CreateImageXObject()
        {
            PdfCosStream image = CreateImage(this.width, this.height, this.ColorBits, this.samples);
            image[PdfNames.ColorSpace] = this.CreateColorSpace();
            if (this.alpha != null)
            {
                PdfCosStream mask = CreateImage(this.width, this.height, this.bitDepth == 16 ? 16 : 8, this.alpha);
                mask[PdfNames.ColorSpace] = PdfNames.DeviceGray;
                image[PdfNames.SMask] = mask;
            }

            return image;
        }

        private int Channels
        {
            get
            {
                switch (this.colorType)
                {
                    case 2: return 3;
                    case 4: return 2;
                    case 6: return 4;
                    default: return 1;
                }
            }
        }

        private int ColorBits
        {
            get { return this.bitDepth; }
        }

        private static PdfCosStream CreateImage(int width, int height, int bits, byte[] data)
        {
            PdfCosStream image = new PdfCosStream();
            image[PdfNames.Type] = PdfNames.XObject;
            image[PdfNames.Subtype] = PdfNames.Image;
            image[PdfNames.Width] = new PdfCosNumber(width);
            image[PdfNames.Height] = new PdfCosNumber(height);
            image[PdfNames.BitsPerComponent] = new PdfCosNumber(bits);
            image[PdfNames.Filter] = PdfNames.FlateDecode;

            PdfBlockStream encoded = new PdfBlockStream();
            ToolboxQueue deflater = new ToolboxQueue(encoded, StreamCollection.propStoreID, ReferenceProvider.childAddress);
            deflater.Push(data, 0, data.Length);
            deflater.Finish();
            deflater.Reset();
            encoded.Position = 0;
            image.InternalStream = encoded;
            return image;
        }

        private PdfCosObject CreateColorSpace()
        {
            if (this.colorType == 3)
            {
                PdfCosArray indexed = new PdfCosArray();
                indexed.Add(PdfNames.Indexed);
                indexed.Add(PdfNames.DeviceRGB);
                int entries = this.palette == null ? 1 : this.palette.Length / 3;
                indexed.Add(new PdfCosNumber(Math.Max(0, entries - 1)));
                indexed.Add(new PdfCosString(this.palette ?? new byte[3]));
                return indexed;
            }

            return this.colorType == 2 || this.colorType == 6 ? PdfNames.DeviceRGB : PdfNames.DeviceGray;
        }

        /// <summary>
        /// Unfilters the scanlines (de-interlacing Adam7 passes) and splits colour and alpha.
        /// </summary>
        private void Decode(byte[] raw)
        {
            int channels = this.Channels;
            int bitsPerPixel = channels * this.bitDepth;
            int bytesPerPixel = Math.Max(1, bitsPerPixel / 8);
            int rowBytes = (this.width * bitsPerPixel + 7) / 8;
            byte[] image = new byte[rowBytes * this.height];

            if (!this.interlaced)
            {
                Unfilter(raw, 0, image, rowBytes, this.height, bytesPerPixel);
            }
            else
            {
                int[] startX = { 0, 4, 0, 2, 0, 1, 0 };
                int[] startY = { 0, 0, 4, 0, 2, 0, 1 };
                int[] stepX = { 8, 8, 4, 4, 2, 2, 1 };
                int[] stepY = { 8, 8, 8, 4, 4, 2, 2 };
                int offset = 0;
                for (int pass = 0; pass < 7; pass++)
                {
                    int passWidth = (this.width - startX[pass] + stepX[pass] - 1) / stepX[pass];
                    int passHeight = (this.height - startY[pass] + stepY[pass] - 1) / stepY[pass];
                    if (passWidth <= 0 || passHeight <= 0)
                    {
                        continue;
                    }

                    int passRowBytes = (passWidth * bitsPerPixel + 7) / 8;
                    byte[] passImage = new byte[passRowBytes * passHeight];
                    offset = Unfilter(raw, offset, passImage, passRowBytes, passHeight, bytesPerPixel);
                    for (int y = 0; y < passHeight; y++)
                    {
                        for (int x = 0; x < passWidth; x++)
                        {
                            CopyPixel(passImage, y * passRowBytes, x, image, (startY[pass] + y * stepY[pass]) * rowBytes, startX[pass] + x * stepX[pass], bitsPerPixel);
                        }
                    }
                }
            }

            if (this.colorType == 4 || this.colorType == 6)
            {
                // split colour and alpha
                int sampleBytes = this.bitDepth / 8;
                int colorChannels = channels - 1;
                int pixels = this.width * this.height;
                this.samples = new byte[pixels * colorChannels * sampleBytes];
                this.alpha = new byte[pixels * sampleBytes];
                for (int p = 0; p < pixels; p++)
                {
                    int source = p * channels * sampleBytes;
                    Array.Copy(image, source, this.samples, p * colorChannels * sampleBytes, colorChannels * sampleBytes);
                    Array.Copy(image, source + colorChannels * sampleBytes, this.alpha, p * sampleBytes, sampleBytes);
                }
            }
            else
            {
                this.samples = image;
                if (this.colorType == 3 && this.paletteAlpha != null)
                {
                    this.alpha = new byte[this.width * this.height];
                    for (int y = 0; y < this.height; y++)
                    {
                        for (int x = 0; x < this.width; x++)
                        {
                            int index = ReadSample(image, y * rowBytes, x, this.bitDepth);
                            this.alpha[y * this.width + x] = index < this.paletteAlpha.Length ? this.paletteAlpha[index] : (byte)255;
                        }
                    }
                }
            }
        }

        private static int Unfilter(byte[] raw, int offset, byte[] image, int rowBytes, int rows, int bytesPerPixel)
        {
            for (int y = 0; y < rows; y++)
            {
                if (offset + 1 + rowBytes > raw.Length)
                {
                    throw new PdfInvalidDataException("Invalid PNG image, image data is too short.");
                }

                int filter = raw[offset++];
                int row = y * rowBytes;
                int prior = row - rowBytes;
                for (int i = 0; i < rowBytes; i++)
                {
                    int a = i >= bytesPerPixel ? image[row + i - bytesPerPixel] : 0;
                    int b = y > 0 ? image[prior + i] : 0;
                    int c = y > 0 && i >= bytesPerPixel ? image[prior + i - bytesPerPixel] : 0;
                    int value = raw[offset + i];
                    switch (filter)
                    {
                        case 1:
                            value += a;
                            break;
                        case 2:
                            value += b;
                            break;
                        case 3:
                            value += (a + b) >> 1;
                            break;
                        case 4:
                            int p = a + b - c;
                            int pa = Math.Abs(p - a);
                            int pb = Math.Abs(p - b);
                            int pc = Math.Abs(p - c);
                            value += pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
                            break;
                    }

                    image[row + i] = (byte)value;
                }

                offset += rowBytes;
            }

            return offset;
        }

        private static void CopyPixel(byte[] source, int sourceRow, int sourceX, byte[] target, int targetRow, int targetX, int bitsPerPixel)
        {
            if (bitsPerPixel >= 8)
            {
                int bytes = bitsPerPixel / 8;
                Array.Copy(source, sourceRow + sourceX * bytes, target, targetRow + targetX * bytes, bytes);
                return;
            }

            int value = ReadSample(source, sourceRow, sourceX, bitsPerPixel);
            int bit = targetX * bitsPerPixel;
            int shift = 8 - bitsPerPixel - (bit % 8);
            target[targetRow + bit / 8] |= (byte)(value << shift);
        }

        private static int ReadSample(byte[] data, int row, int x, int bits)
        {
            if (bits == 8)
            {
                return data[row + x];
            }

            int bit = x * bits;
            int shift = 8 - bits - (bit % 8);
            return (data[row + bit / 8] >> shift) & ((1 << bits) - 1);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0)
                {
                    throw new PdfInvalidDataException("Invalid PNG image, unexpected end of data.");
                }

                read += n;
            }

            return data;
        }
    }
}
