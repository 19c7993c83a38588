using System;
using System.Collections.Generic;
using System.IO;

namespace Mivoza.Pdf.Imaging.Tiff
{
    /// <summary>
    /// Writes an image as a single-strip little-endian TIFF file: uncompressed samples, or Group 4 data when the
    /// input comes from CcittEncoder.
    /// </summary>
    internal class TiffEncoder
    {
        private readonly int width;
        private readonly int height;

        internal TiffEncoder(int width, int height, Stream input)
        {
            this.width = width;
            this.height = height;
            this.Input = input;
            this.BitsPerComponent = 8;
            this.PhotometricInterpretation = 2;
        }

        internal Stream Input { get; set; }

        internal int BitsPerComponent { get; set; }

        /// <summary>
        /// Gets or sets the TIFF photometric interpretation: 0 white is zero, 1 black is zero, 2 RGB, 3 palette, 5 CMYK.
        /// </summary>
        internal short PhotometricInterpretation { get; set; }

        /// <summary>
        /// Gets or sets the palette (RGB triplets, 8 bits each) of a palette image.
        /// </summary>
        internal byte[] Palette { get; set; }

        internal void Encode(Stream output)
        {
            bool ccitt = this.Input is CcittEncodedStream;
            int samplesPerPixel = this.PhotometricInterpretation == 2 ? 3 : this.PhotometricInterpretation == 5 ? 4 : 1;
            int bits = ccitt ? 1 : this.BitsPerComponent;

            byte[] data;
            if (ccitt)
            {
                data = ReadAll(this.Input, -1);
            }
            else
            {
                int rowBytes = (this.width * samplesPerPixel * bits + 7) / 8;
                data = ReadAll(this.Input, (long)rowBytes * this.height);
            }

            List<ushort[]> entries = new List<ushort[]>();
            MemoryStream extra = new MemoryStream();
            int entryCount = 11 + (this.PhotometricInterpretation == 3 && this.Palette != null ? 1 : 0);
            int ifdSize = 2 + entryCount * 12 + 4;
            long extraStart = 8 + ifdSize;

            // values that do not fit in an entry go after the directory, then the image data
            long bitsOffset = extraStart + extra.Length;
            for (int i = 0; i < samplesPerPixel; i++)
            {
                WriteU16(extra, bits);
            }

            long resolutionOffset = extraStart + extra.Length;
            WriteU32(extra, 72);
            WriteU32(extra, 1);

            long colorMapOffset = 0;
            int colorMapCount = 0;
            if (entryCount == 12)
            {
                colorMapOffset = extraStart + extra.Length;
                colorMapCount = 3 * (1 << bits);
                int entriesInPalette = 1 << bits;
                for (int channel = 0; channel < 3; channel++)
                {
                    for (int i = 0; i < entriesInPalette; i++)
                    {
                        int value = i * 3 + channel < this.Palette.Length ? this.Palette[i * 3 + channel] : 0;
                        WriteU16(extra, value * 257);
                    }
                }
            }

            long dataOffset = extraStart + extra.Length;

            MemoryStream header = new MemoryStream();
            header.WriteByte((byte)'I');
            header.WriteByte((byte)'I');
            WriteU16(header, 42);
            WriteU32(header, 8);
            WriteU16(header, entryCount);
            WriteEntry(header, 256, 4, 1, (uint)this.width);
            WriteEntry(header, 257, 4, 1, (uint)this.height);
            if (samplesPerPixel == 1)
            {
                WriteEntry(header, 258, 3, 1, (uint)bits);
            }
            else if (samplesPerPixel == 2)
            {
                WriteEntry(header, 258, 3, 2, (uint)(bits | (bits << 16)));
            }
            else
            {
                WriteEntry(header, 258, 3, (uint)samplesPerPixel, (uint)bitsOffset);
            }

            WriteEntry(header, 259, 3, 1, ccitt ? 4u : 1u);
            WriteEntry(header, 262, 3, 1, (uint)this.PhotometricInterpretation);
            WriteEntry(header, 273, 4, 1, (uint)dataOffset);
            WriteEntry(header, 277, 3, 1, (uint)samplesPerPixel);
            WriteEntry(header, 278, 4, 1, (uint)this.height);
            WriteEntry(header, 279, 4, 1, (uint)data.Length);
            WriteEntry(header, 282, 5, 1, (uint)resolutionOffset);
            WriteEntry(header, 283, 5, 1, (uint)resolutionOffset);
            if (entryCount == 12)
            {
                WriteEntry(header, 320, 3, (uint)colorMapCount, (uint)colorMapOffset);
            }

            WriteU32(header, 0);

            header.WriteTo(output);
            extra.WriteTo(output);
            output.Write(data, 0, data.Length);
        }

        private static void WriteEntry(Stream stream, int tag, int type, uint count, uint value)
        {
            WriteU16(stream, tag);
            WriteU16(stream, type);
            WriteU32(stream, count);
            WriteU32(stream, value);
        }

        private static void WriteU16(Stream stream, int value)
        {
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
        }

        private static void WriteU32(Stream stream, uint value)
        {
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 24));
        }

        private static byte[] ReadAll(Stream input, long length)
        {
            MemoryStream data = new MemoryStream();
            byte[] buffer = new byte[65536];
            while (length < 0 || data.Length < length)
            {
                int wanted = length < 0 ? buffer.Length : (int)Math.Min(buffer.Length, length - data.Length);
                int n = input.Read(buffer, 0, wanted);
                if (n <= 0)
                {
                    break;
                }

                data.Write(buffer, 0, n);
            }

            if (length > 0 && data.Length < length)
            {
                data.SetLength(length);
            }

            return data.ToArray();
        }
    }
}
