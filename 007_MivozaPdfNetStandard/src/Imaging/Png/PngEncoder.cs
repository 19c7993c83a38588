using System;
using System.IO;

using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Imaging.Png
{
    /// <summary>
    /// Writes image samples as a PNG file. The samples are read row by row from the input; with 8 or 16 bits per
    /// component the number of channels (gray, gray+alpha, RGB, RGBA) follows from the input length, with fewer
    /// bits the image is gray or indexed.
    /// </summary>
    internal class PngEncoder
    {
        private static readonly uint[] CrcTable = CreateCrcTable();

        private readonly int width;
        private readonly int height;
        private readonly Stream input;

        internal PngEncoder(int width, int height, Stream input)
        {
            this.width = width;
            this.height = height;
            this.input = input;
            this.BitsPerComponent = 8;
            this.ColorSpaceType = PdfColorSpaceType.Rgb;
        }

        internal int BitsPerComponent { get; set; }

        internal PdfColorSpaceType ColorSpaceType { get; set; }

        /// <summary>
        /// Gets or sets the palette (RGB triplets) of an indexed image.
        /// </summary>
        internal byte[] Palette { get; set; }

        /// <summary>
        /// Writes the PNG file.
        /// </summary>
        internal void Encode(Stream output)
        {
            int bits = this.BitsPerComponent;
            bool indexed = this.ColorSpaceType == PdfColorSpaceType.Indexed && this.Palette != null;
            int channels = 1;
            int colorType = indexed ? 3 : 0;
            if (bits >= 8 && !indexed)
            {
                long pixels = (long)this.width * this.height * (bits / 8);
                long length = this.input.CanSeek ? this.input.Length - this.input.Position : pixels;
                channels = pixels > 0 ? (int)Math.Max(1, Math.Min(4, length / pixels)) : 1;
                colorType = channels == 1 ? 0 : channels == 2 ? 4 : channels == 3 ? 2 : 6;
            }

            int rowBytes = (this.width * channels * bits + 7) / 8;

            output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            byte[] ihdr = new byte[13];
            WriteU32(ihdr, 0, (uint)this.width);
            WriteU32(ihdr, 4, (uint)this.height);
            ihdr[8] = (byte)bits;
            ihdr[9] = (byte)colorType;
            WriteChunk(output, "IHDR", ihdr, ihdr.Length);

            if (indexed)
            {
                int entries = Math.Min(this.Palette.Length / 3, 1 << bits);
                WriteChunk(output, "PLTE", this.Palette, entries * 3);
            }

            MemoryStream compressed = new MemoryStream();
            ToolboxQueue zlib = new ToolboxQueue(compressed, StreamCollection.propStoreID, ReferenceProvider.childAddress);
            byte[] row = new byte[rowBytes + 1];
            for (int y = 0; y < this.height; y++)
            {
                row[0] = 0; // filter: none
                int read = 0;
                while (read < rowBytes)
                {
                    int n = this.input.Read(row, 1 + read, rowBytes - read);
                    if (n <= 0)
                    {
                        Array.Clear(row, 1 + read, rowBytes - read);
                        break;
                    }

                    read += n;
                }

                zlib.Push(row, 0, row.Length);
            }

            zlib.Finish();
            zlib.Reset();
            WriteChunk(output, "IDAT", compressed.GetBuffer(), (int)compressed.Length);
            WriteChunk(output, "IEND", new byte[0], 0);
        }

        private static void WriteChunk(Stream output, string type, byte[] data, int length)
        {
            byte[] header = new byte[8];
            WriteU32(header, 0, (uint)length);
            for (int i = 0; i < 4; i++)
            {
                header[4 + i] = (byte)type[i];
            }

            output.Write(header, 0, 8);
            output.Write(data, 0, length);

            uint crc = 0xFFFFFFFF;
            crc = UpdateCrc(crc, header, 4, 4);
            crc = UpdateCrc(crc, data, 0, length);
            byte[] trailer = new byte[4];
            WriteU32(trailer, 0, crc ^ 0xFFFFFFFF);
            output.Write(trailer, 0, 4);
        }

        private static uint UpdateCrc(uint crc, byte[] data, int offset, int length)
        {
            for (int i = offset; i < offset + length; i++)
            {
                crc = CrcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }

            return crc;
        }

        private static uint[] CreateCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }

                table[n] = c;
            }

            return table;
        }

        private static void WriteU32(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }
    }
}
