using System;
using System.IO;

using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Imaging
{
    /// <summary>
    /// CCITT Group 4 (T.6) encoder for bilevel images: 1 bit per pixel, rows padded to whole bytes, a 0 bit is black
    /// (the /CCITTFaxDecode parameters are K -1, BlackIs1 false).
    /// </summary>
    internal class CcittEncoder
    {
        private readonly int width;
        private readonly int height;
        private readonly Stream input;

        internal CcittEncoder(int width, int height, Stream input)
        {
            this.width = width;
            this.height = height;
            this.input = input;
        }

        /// <summary>
        /// Encodes the image, ending the data with EOFB.
        /// </summary>
        internal PdfStream Encode()
        {
            CcittEncodedStream output = new CcittEncodedStream(Math.Max(256, this.width * this.height / 32));
            BitWriter writer = new BitWriter(output);
            int rowBytes = (this.width + 7) / 8;
            byte[] row = new byte[rowBytes];
            bool[] reference = new bool[this.width];
            bool[] coding = new bool[this.width];

            for (int y = 0; y < this.height; y++)
            {
                int read = 0;
                while (read < rowBytes)
                {
                    int n = this.input.Read(row, read, rowBytes - read);
                    if (n <= 0)
                    {
                        // missing data is white
                        for (int i = read; i < rowBytes; i++)
                        {
                            row[i] = 0xFF;
                        }

                        break;
                    }

                    read += n;
                }

                for (int x = 0; x < this.width; x++)
                {
                    coding[x] = (row[x >> 3] & (0x80 >> (x & 7))) == 0;
                }

                this.EncodeLine(writer, reference, coding);
                bool[] swap = reference;
                reference = coding;
                coding = swap;
            }

            writer.Write(CcittTables.Eol);
            writer.Write(CcittTables.Eol);
            writer.Flush();
            output.Position = 0;
            return output;
        }

        private void EncodeLine(BitWriter writer, bool[] reference, bool[] coding)
        {
            int a0 = -1;
            bool color = false;
            while (a0 < this.width)
            {
                int a1 = NextColor(coding, a0, !color, this.width);
                int b1 = NextChangeOfColor(reference, a0, !color, this.width);
                int b2 = b1 < this.width ? NextColor(reference, b1, color, this.width) : this.width;

                if (b2 < a1)
                {
                    writer.Write(CcittTables.Pass);
                    a0 = b2;
                }
                else if (Math.Abs(a1 - b1) <= 3)
                {
                    writer.Write(CcittTables.Vertical[a1 - b1 + 3]);
                    a0 = a1;
                    color = !color;
                }
                else
                {
                    int a2 = a1 < this.width ? NextColor(coding, a1, color, this.width) : this.width;
                    writer.Write(CcittTables.Horizontal);
                    WriteRun(writer, a1 - Math.Max(a0, 0), color);
                    WriteRun(writer, a2 - a1, !color);
                    a0 = a2;
                }
            }
        }

        /// <summary>
        /// First position after start (at least 0) whose pixel has the given colour; width when none.
        /// </summary>
        internal static int NextColor(bool[] line, int start, bool black, int width)
        {
            for (int i = Math.Max(start + 1, 0); i < width; i++)
            {
                if (line[i] == black)
                {
                    return i;
                }
            }

            return width;
        }

        /// <summary>
        /// First changing element after start (at least 0) that changes to the given colour; width when none.
        /// The pixel before the line is white.
        /// </summary>
        internal static int NextChangeOfColor(bool[] line, int start, bool black, int width)
        {
            for (int i = Math.Max(start + 1, 0); i < width; i++)
            {
                bool previous = i > 0 && line[i - 1];
                if (line[i] == black && previous != black)
                {
                    return i;
                }
            }

            return width;
        }

        private static void WriteRun(BitWriter writer, int run, bool black)
        {
            while (run >= 2560)
            {
                writer.Write(CcittTables.ExtendedMakeUp[12]);
                run -= 2560;
            }

            if (run >= 64)
            {
                int makeUp = run / 64;
                writer.Write(makeUp <= 27 ? (black ? CcittTables.BlackMakeUp : CcittTables.WhiteMakeUp)[makeUp - 1] : CcittTables.ExtendedMakeUp[makeUp - 28]);
                run -= makeUp * 64;
            }

            writer.Write((black ? CcittTables.BlackTerminating : CcittTables.WhiteTerminating)[run]);
        }

        private sealed class BitWriter
        {
            private readonly Stream stream;
            private int current;
            private int count;

            internal BitWriter(Stream stream)
            {
                this.stream = stream;
            }

            internal void Write(string bits)
            {
                foreach (char bit in bits)
                {
                    this.current = (this.current << 1) | (bit == '1' ? 1 : 0);
                    if (++this.count == 8)
                    {
                        this.stream.WriteByte((byte)this.current);
                        this.current = 0;
                        this.count = 0;
                    }
                }
            }

            internal void Flush()
            {
                if (this.count > 0)
                {
                    this.stream.WriteByte((byte)(this.current << (8 - this.count)));
                    this.current = 0;
                    this.count = 0;
                }
            }
        }
    }

    /// <summary>
    /// Data produced by CcittEncoder, so that writers (TIFF) know it is Group 4 encoded.
    /// </summary>
    internal sealed class CcittEncodedStream : PdfMemoryStream
    {
        internal CcittEncodedStream(int capacity)
            : base(capacity)
        {
        }
    }
}
