using System;
using System.Collections.Generic;
using System.IO;

using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// CCITTFaxDecode filter: Group 3 one-dimensional (K = 0), mixed (K &gt; 0) and Group 4 (K &lt; 0) data, with the
    /// /Columns, /Rows, /EncodedByteAlign and /BlackIs1 parameters. Rows are written 1 bit per pixel, padded to bytes;
    /// black is 0 unless BlackIs1.
    /// </summary>
    internal class PluginList
    {
        private readonly int k;
        private readonly int columns;
        private readonly int rows;
        private readonly bool byteAlign;
        private readonly bool blackIs1;

        internal PluginList(PdfCosDictionary decodeParameters)
        {
            this.k = 0;
            this.columns = 1728;
            if (decodeParameters != null)
            {
                this.k = (int)Number(decodeParameters["/K"], 0);
                this.columns = (int)Number(decodeParameters["/Columns"], 1728);
                this.rows = (int)Number(decodeParameters["/Rows"], 0);
                this.byteAlign = Bool(decodeParameters["/EncodedByteAlign"]);
                this.blackIs1 = Bool(decodeParameters["/BlackIs1"]);
            }
        }

        /// <summary>
        /// Decodes the input to rows of pixels.
        /// </summary>
        internal void Decode(Stream input, Stream output)
        {
            BitReader reader = new BitReader(input);
            bool[] reference = new bool[this.columns];
            bool[] coding = new bool[this.columns];
            byte[] row = new byte[(this.columns + 7) / 8];
            int decodedRows = 0;

            while (this.rows <= 0 || decodedRows < this.rows)
            {
                bool twoDimensional = this.k < 0;
                if (this.k >= 0)
                {
                    if (this.byteAlign)
                    {
                        reader.Align();
                    }

                    if (reader.SkipEol() && reader.SkipEol())
                    {
                        break; // RTC (several EOLs): end of data
                    }

                    if (this.k > 0)
                    {
                        int tag = reader.ReadBit();
                        if (tag < 0)
                        {
                            break;
                        }

                        twoDimensional = tag == 0;
                    }
                }
                else if (this.byteAlign)
                {
                    reader.Align();
                }

                if (reader.AtEnd)
                {
                    break;
                }

                bool ok = twoDimensional ? this.DecodeTwoDimensional(reader, reference, coding) : this.DecodeOneDimensional(reader, coding);
                if (!ok)
                {
                    break;
                }

                Array.Clear(row, 0, row.Length);
                for (int x = 0; x < this.columns; x++)
                {
                    if (coding[x] == this.blackIs1)
                    {
                        row[x >> 3] |= (byte)(0x80 >> (x & 7));
                    }
                }

                output.Write(row, 0, row.Length);
                decodedRows++;

                bool[] swap = reference;
                reference = coding;
                coding = swap;
            }
        }

        /// <summary>
        /// Ends one image; the next Decode starts from a white reference line.
        /// </summary>
        internal void EndImage()
        {
        }

        private bool DecodeOneDimensional(BitReader reader, bool[] line)
        {
            int x = 0;
            bool black = false;
            while (x < this.columns)
            {
                int run = ReadRun(reader, black);
                if (run < 0)
                {
                    return false;
                }

                Fill(line, x, Math.Min(this.columns, x + run), black);
                x += run;
                black = !black;
            }

            return true;
        }

        private bool DecodeTwoDimensional(BitReader reader, bool[] reference, bool[] line)
        {
            int a0 = -1;
            bool color = false;
            while (a0 < this.columns)
            {
                int b1 = CcittEncoder.NextChangeOfColor(reference, a0, !color, this.columns);
                int b2 = b1 < this.columns ? CcittEncoder.NextColor(reference, b1, color, this.columns) : this.columns;
                string mode = reader.ReadMode();
                if (mode == null)
                {
                    return false;
                }

                int start = Math.Max(a0, 0);
                if (mode == CcittTables.Pass)
                {
                    Fill(line, start, b2, color);
                    a0 = b2;
                }
                else if (mode == CcittTables.Horizontal)
                {
                    int run1 = ReadRun(reader, color);
                    int run2 = run1 < 0 ? -1 : ReadRun(reader, !color);
                    if (run2 < 0)
                    {
                        return false;
                    }

                    int a1 = Math.Min(this.columns, start + run1);
                    int a2 = Math.Min(this.columns, a1 + run2);
                    Fill(line, start, a1, color);
                    Fill(line, a1, a2, !color);
                    a0 = a2;
                }
                else if (mode == CcittTables.Eol)
                {
                    return false;
                }
                else
                {
                    int delta = Array.IndexOf(CcittTables.Vertical, mode) - 3;
                    int a1 = Math.Max(0, Math.Min(this.columns, b1 + delta));
                    Fill(line, start, a1, color);
                    a0 = a1;
                    color = !color;
                }
            }

            return true;
        }

        private static void Fill(bool[] line, int from, int to, bool black)
        {
            for (int i = Math.Max(from, 0); i < to && i < line.Length; i++)
            {
                line[i] = black;
            }
        }

        /// <summary>
        /// Reads make-up codes and a terminating code; the total run, or -1 at an invalid code or the end of the data.
        /// </summary>
        private static int ReadRun(BitReader reader, bool black)
        {
            Dictionary<string, int> runs = CcittTables.Runs(black);
            int total = 0;
            while (true)
            {
                string code = string.Empty;
                int run = -1;
                while (code.Length < 13)
                {
                    int bit = reader.ReadBit();
                    if (bit < 0)
                    {
                        return -1;
                    }

                    code += bit == 1 ? "1" : "0";
                    if (runs.TryGetValue(code, out run))
                    {
                        break;
                    }
                }

                if (run < 0 || code.Length >= 13 && !runs.ContainsKey(code))
                {
                    return -1;
                }

                total += run;
                if (run < 64)
                {
                    return total;
                }
            }
        }

        private static double Number(PdfCosObject value, double defaultValue)
        {
            PdfCosNumber number = value as PdfCosNumber;
            return number != null ? number.Value : defaultValue;
        }

        private static bool Bool(PdfCosObject value)
        {
            PdfCosBoolean boolean = value as PdfCosBoolean;
            return boolean != null && boolean.Value;
        }

        private sealed class BitReader
        {
            private static readonly string[] Modes =
            {
                CcittTables.Pass, CcittTables.Horizontal, "1", "011", "000011", "0000011", "010", "000010", "0000010", CcittTables.Eol
            };

            private readonly Stream stream;
            private readonly List<int> pending = new List<int>();
            private int current;
            private int count;
            private bool end;

            internal BitReader(Stream stream)
            {
                this.stream = stream;
            }

            internal bool AtEnd
            {
                get
                {
                    if (this.pending.Count > 0)
                    {
                        return false;
                    }

                    if (this.count == 0 && !this.end)
                    {
                        int b = this.stream.ReadByte();
                        if (b < 0)
                        {
                            this.end = true;
                        }
                        else
                        {
                            this.current = b;
                            this.count = 8;
                        }
                    }

                    return this.count == 0 && this.end;
                }
            }

            internal int ReadBit()
            {
                if (this.pending.Count > 0)
                {
                    int pendingBit = this.pending[0];
                    this.pending.RemoveAt(0);
                    return pendingBit;
                }

                if (this.count == 0)
                {
                    int b = this.stream.ReadByte();
                    if (b < 0)
                    {
                        this.end = true;
                        return -1;
                    }

                    this.current = b;
                    this.count = 8;
                }

                this.count--;
                return (this.current >> this.count) & 1;
            }

            internal void Align()
            {
                this.count = 0;
            }

            /// <summary>
            /// Skips an EOL (eleven or more 0 bits and a 1) if one comes next; returns whether one was skipped.
            /// </summary>
            internal bool SkipEol()
            {
                if (this.AtEnd)
                {
                    return false;
                }

                // look ahead without consuming: only whole bytes can be peeked, so test bit by bit on a copy
                long position = this.stream.CanSeek ? this.stream.Position : -1;
                int savedCurrent = this.current;
                int savedCount = this.count;
                int zeros = 0;
                int bit;
                while ((bit = this.ReadBit()) == 0)
                {
                    zeros++;
                }

                if (bit == 1 && zeros >= 11)
                {
                    return true;
                }

                if (position >= 0)
                {
                    this.stream.Position = position;
                    this.current = savedCurrent;
                    this.count = savedCount;
                    this.end = false;
                    return false;
                }

                List<int> read = new List<int>(new int[zeros]);
                if (bit == 1)
                {
                    read.Add(1);
                }

                this.pending.InsertRange(0, read);
                return false;
            }

            /// <summary>
            /// Reads a two-dimensional mode code.
            /// </summary>
            internal string ReadMode()
            {
                string code = string.Empty;
                while (code.Length < 12)
                {
                    int bit = this.ReadBit();
                    if (bit < 0)
                    {
                        return null;
                    }

                    code += bit == 1 ? "1" : "0";
                    if (Array.IndexOf(Modes, code) >= 0)
                    {
                        return code;
                    }
                }

                return null;
            }
        }
    }
}
