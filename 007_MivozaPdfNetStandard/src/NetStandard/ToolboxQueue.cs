using System;
using System.IO;
using System.IO.Compression;

using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// zlib codec (RFC 1950) fed by pushes. StreamCollection.propStoreID compresses: the zlib header, the BCL's raw
    /// deflate and the Adler-32 trailer go to the target. StreamCollection.keywordsList decompresses to the target
    /// (a zlib stream, or raw deflate data when no zlib header is present).
    /// Reset ends the data; the codec can then take the next, separate stream (TIFF strips).
    /// </summary>
    internal class ToolboxQueue
    {
        private readonly Stream target;
        private readonly bool compress;
        private readonly int level;
        private uint adler = 1;

        // compression
        private DeflateStream deflater;
        private bool finished;

        // decompression
        private Inflater inflater;

        /// <summary>
        /// Creates the codec.
        /// </summary>
        /// <param name="target">The stream receiving the output; it is never closed by the codec.</param>
        /// <param name="mode">propStoreID to compress, keywordsList to decompress.</param>
        /// <param name="level">Compression level 0-9.</param>
        internal ToolboxQueue(Stream target, StreamCollection mode, ReferenceProvider level)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            this.target = target;
            this.compress = mode == StreamCollection.propStoreID;
            this.level = Math.Max(0, Math.Min(9, (int)level));
            if (!this.compress)
            {
                this.inflater = new Inflater(target);
            }
        }

        /// <summary>
        /// Pushes input. When decompressing, returns the number of input bytes left unused because the compressed
        /// data ended before them; otherwise 0.
        /// </summary>
        internal int Push(byte[] buffer, int offset, int count)
        {
            if (!this.compress)
            {
                return this.inflater.Push(buffer, offset, count);
            }

            this.StartDeflate();
            if (count > 0)
            {
                this.adler = Adler32(this.adler, buffer, offset, count);
                this.deflater.Write(buffer, offset, count);
                // push what is compressed so far to the target, so callers can take it chunk by chunk
                this.deflater.Flush();
            }

            return 0;
        }

        /// <summary>
        /// Ends the data: when compressing, writes the last deflate block and the Adler-32 trailer.
        /// </summary>
        internal void Finish()
        {
            if (!this.compress)
            {
                this.inflater.FlushOutput();
                return;
            }

            if (this.finished)
            {
                return;
            }

            this.StartDeflate();
            long written = this.target.CanSeek ? this.target.Length : -1;
            this.deflater.Dispose();
            this.deflater = null;
            if (written >= 0 && this.target.Length == written)
            {
                // no input: DeflateStream wrote no block at all, so write the empty final block (fixed codes, end of block)
                this.target.WriteByte(0x03);
                this.target.WriteByte(0x00);
            }
            this.target.WriteByte((byte)(this.adler >> 24));
            this.target.WriteByte((byte)(this.adler >> 16));
            this.target.WriteByte((byte)(this.adler >> 8));
            this.target.WriteByte((byte)this.adler);
            this.finished = true;
        }

        /// <summary>
        /// Ends the data (see Finish) and gets ready for another stream; the target stays open.
        /// </summary>
        internal void Reset()
        {
            this.Finish();
            if (this.compress)
            {
                this.finished = false;
                this.adler = 1;
            }
            else
            {
                this.inflater = new Inflater(this.target);
            }
        }

        private void StartDeflate()
        {
            if (this.deflater != null || this.finished)
            {
                return;
            }

            CompressionLevel compressionLevel;
            byte flags;
            if (this.level == 0)
            {
                compressionLevel = CompressionLevel.NoCompression;
                flags = 0x01;
            }
            else if (this.level < 6)
            {
                compressionLevel = CompressionLevel.Fastest;
                flags = 0x5E;
            }
            else
            {
                compressionLevel = CompressionLevel.Optimal;
                flags = 0x9C;
            }

            // CMF 0x78: deflate with a 32K window; FLG makes (CMF * 256 + FLG) a multiple of 31
            this.target.WriteByte(0x78);
            this.target.WriteByte(flags);
            this.deflater = new DeflateStream(this.target, compressionLevel, true);
        }

        /// <summary>
        /// Updates an Adler-32 checksum (RFC 1950).
        /// </summary>
        internal static uint Adler32(uint adler, byte[] buffer, int offset, int count)
        {
            const uint Base = 65521;
            uint s1 = adler & 0xFFFF;
            uint s2 = adler >> 16;
            while (count > 0)
            {
                int n = Math.Min(count, 5552);
                count -= n;
                while (n-- > 0)
                {
                    s1 += buffer[offset++];
                    s2 += s1;
                }

                s1 %= Base;
                s2 %= Base;
            }

            return (s2 << 16) | s1;
        }

        /// <summary>
        /// Inflater (RFC 1951) that takes its input in pieces. Each unit (header, block header, symbol, trailer) is
        /// decoded whole or not at all: when the input runs out inside a unit, the read position goes back to the
        /// start of the unit and decoding resumes there on the next push.
        /// </summary>
        private sealed class Inflater
        {
            private const int StateHeader = 0;
            private const int StateBlock = 1;
            private const int StateStored = 2;
            private const int StateCodes = 3;
            private const int StateTrailer = 4;
            private const int StateDone = 5;

            private static readonly short[] LengthBase = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };
            private static readonly short[] LengthExtra = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };
            private static readonly short[] DistBase = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };
            private static readonly short[] DistExtra = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };
            private static readonly byte[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

            private static Huffman fixedLengths;
            private static Huffman fixedDistances;

            private readonly Stream target;
            private readonly byte[] window = new byte[32768];
            private int windowPos;
            private readonly byte[] output = new byte[65536];
            private int outputCount;

            private byte[] input = new byte[8192];
            private int inputPos;
            private int inputLength;
            private uint bitBuffer;
            private int bitCount;

            private int state = StateHeader;
            private bool zlib;
            private bool lastBlock;
            private int storedRemaining;
            private Huffman lengths;
            private Huffman distances;

            internal Inflater(Stream target)
            {
                this.target = target;
            }

            internal int Push(byte[] buffer, int offset, int count)
            {
                if (this.state == StateDone)
                {
                    return count;
                }

                this.Append(buffer, offset, count);
                this.Run();
                this.FlushOutput();

                if (this.state == StateDone)
                {
                    int unused = this.inputLength - this.inputPos;
                    this.inputPos = this.inputLength;
                    return Math.Min(unused, count);
                }

                return 0;
            }

            internal void FlushOutput()
            {
                if (this.outputCount > 0)
                {
                    this.target.Write(this.output, 0, this.outputCount);
                    this.outputCount = 0;
                }
            }

            private void Append(byte[] buffer, int offset, int count)
            {
                int pending = this.inputLength - this.inputPos;
                if (pending + count > this.input.Length)
                {
                    byte[] bigger = new byte[Math.Max(pending + count, this.input.Length * 2)];
                    Array.Copy(this.input, this.inputPos, bigger, 0, pending);
                    this.input = bigger;
                }
                else if (this.inputPos > 0)
                {
                    Array.Copy(this.input, this.inputPos, this.input, 0, pending);
                }

                this.inputPos = 0;
                this.inputLength = pending;
                Array.Copy(buffer, offset, this.input, this.inputLength, count);
                this.inputLength += count;
            }

            private void Run()
            {
                while (true)
                {
                    int savedPos = this.inputPos;
                    uint savedBits = this.bitBuffer;
                    int savedCount = this.bitCount;
                    bool complete;

                    switch (this.state)
                    {
                        case StateHeader:
                            complete = this.ReadHeader();
                            break;
                        case StateBlock:
                            complete = this.ReadBlockHeader();
                            break;
                        case StateStored:
                            complete = this.CopyStored(ref savedPos);
                            break;
                        case StateCodes:
                            complete = this.DecodeSymbols(ref savedPos, ref savedBits, ref savedCount);
                            break;
                        case StateTrailer:
                            complete = this.ReadTrailer();
                            break;
                        default:
                            return;
                    }

                    if (!complete)
                    {
                        // out of input inside a unit: go back to its start and wait for more
                        this.inputPos = savedPos;
                        this.bitBuffer = savedBits;
                        this.bitCount = savedCount;
                        return;
                    }
                }
            }

            private bool ReadHeader()
            {
                if (this.inputLength - this.inputPos < 2)
                {
                    return false;
                }

                int cmf = this.input[this.inputPos];
                int flg = this.input[this.inputPos + 1];
                if ((cmf & 0x0F) == 8 && (cmf >> 4) <= 7 && ((cmf << 8) | flg) % 31 == 0)
                {
                    if ((flg & 0x20) != 0)
                    {
                        throw new PdfInvalidDataException("zlib data with a preset dictionary is not supported.");
                    }

                    this.zlib = true;
                    this.inputPos += 2;
                }

                this.state = StateBlock;
                return true;
            }

            private bool ReadBlockHeader()
            {
                int header = this.Bits(3);
                if (header < 0)
                {
                    return false;
                }

                this.lastBlock = (header & 1) != 0;
                switch (header >> 1)
                {
                    case 0:
                        // stored: skip to a byte boundary, then LEN and NLEN
                        this.bitBuffer >>= this.bitCount & 7;
                        this.bitCount -= this.bitCount & 7;
                        int len = this.Bits(16);
                        if (len < 0)
                        {
                            return false;
                        }

                        int nlen = this.Bits(16);
                        if (nlen < 0)
                        {
                            return false;
                        }

                        if (len != (~nlen & 0xFFFF))
                        {
                            throw new PdfInvalidDataException("Invalid stored block length in deflate data.");
                        }

                        this.storedRemaining = len;
                        this.state = StateStored;
                        return true;
                    case 1:
                        BuildFixedTables();
                        this.lengths = fixedLengths;
                        this.distances = fixedDistances;
                        this.state = StateCodes;
                        return true;
                    case 2:
                        if (!this.ReadDynamicTables())
                        {
                            return false;
                        }

                        this.state = StateCodes;
                        return true;
                    default:
                        throw new PdfInvalidDataException("Invalid block type in deflate data.");
                }
            }

            private bool ReadDynamicTables()
            {
                int nlen = this.Bits(5);
                int ndist = nlen < 0 ? -1 : this.Bits(5);
                int ncode = ndist < 0 ? -1 : this.Bits(4);
                if (ncode < 0)
                {
                    return false;
                }

                nlen += 257;
                ndist += 1;
                ncode += 4;
                if (nlen > 286 || ndist > 30)
                {
                    throw new PdfInvalidDataException("Invalid code counts in deflate data.");
                }

                short[] codeLengths = new short[19];
                for (int i = 0; i < ncode; i++)
                {
                    int v = this.Bits(3);
                    if (v < 0)
                    {
                        return false;
                    }

                    codeLengths[CodeLengthOrder[i]] = (short)v;
                }

                Huffman codeCode = new Huffman(codeLengths, 0, 19);
                short[] all = new short[nlen + ndist];
                int index = 0;
                while (index < nlen + ndist)
                {
                    int symbol = this.Decode(codeCode);
                    if (symbol == -2)
                    {
                        return false;
                    }

                    if (symbol < 0)
                    {
                        throw new PdfInvalidDataException("Invalid code lengths in deflate data.");
                    }

                    if (symbol < 16)
                    {
                        all[index++] = (short)symbol;
                        continue;
                    }

                    short repeatValue = 0;
                    int repeat;
                    if (symbol == 16)
                    {
                        if (index == 0)
                        {
                            throw new PdfInvalidDataException("Invalid repeat in deflate data.");
                        }

                        repeatValue = all[index - 1];
                        repeat = this.Bits(2);
                        if (repeat < 0)
                        {
                            return false;
                        }

                        repeat += 3;
                    }
                    else if (symbol == 17)
                    {
                        repeat = this.Bits(3);
                        if (repeat < 0)
                        {
                            return false;
                        }

                        repeat += 3;
                    }
                    else
                    {
                        repeat = this.Bits(7);
                        if (repeat < 0)
                        {
                            return false;
                        }

                        repeat += 11;
                    }

                    if (index + repeat > nlen + ndist)
                    {
                        throw new PdfInvalidDataException("Too many code lengths in deflate data.");
                    }

                    while (repeat-- > 0)
                    {
                        all[index++] = repeatValue;
                    }
                }

                if (all[256] == 0)
                {
                    throw new PdfInvalidDataException("Missing end-of-block code in deflate data.");
                }

                this.lengths = new Huffman(all, 0, nlen);
                this.distances = new Huffman(all, nlen, ndist);
                return true;
            }

            private bool CopyStored(ref int savedPos)
            {
                while (this.storedRemaining > 0)
                {
                    if (this.inputPos >= this.inputLength)
                    {
                        // the bytes copied so far are done with: resume after them
                        savedPos = this.inputPos;
                        return false;
                    }

                    this.Emit(this.input[this.inputPos++]);
                    this.storedRemaining--;
                }

                this.state = this.lastBlock ? StateTrailer : StateBlock;
                return true;
            }

            private bool DecodeSymbols(ref int savedPos, ref uint savedBits, ref int savedCount)
            {
                while (true)
                {
                    // each symbol is a unit: move the restart point past every symbol decoded whole
                    savedPos = this.inputPos;
                    savedBits = this.bitBuffer;
                    savedCount = this.bitCount;

                    int symbol = this.Decode(this.lengths);
                    if (symbol == -2)
                    {
                        return false;
                    }

                    if (symbol < 0)
                    {
                        throw new PdfInvalidDataException("Invalid literal/length code in deflate data.");
                    }

                    if (symbol < 256)
                    {
                        this.Emit((byte)symbol);
                        continue;
                    }

                    if (symbol == 256)
                    {
                        this.state = this.lastBlock ? StateTrailer : StateBlock;
                        return true;
                    }

                    symbol -= 257;
                    if (symbol >= 29)
                    {
                        throw new PdfInvalidDataException("Invalid length code in deflate data.");
                    }

                    int extra = this.Bits(LengthExtra[symbol]);
                    if (extra < 0)
                    {
                        return false;
                    }

                    int length = LengthBase[symbol] + extra;
                    int distSymbol = this.Decode(this.distances);
                    if (distSymbol == -2)
                    {
                        return false;
                    }

                    if (distSymbol < 0 || distSymbol >= 30)
                    {
                        throw new PdfInvalidDataException("Invalid distance code in deflate data.");
                    }

                    extra = this.Bits(DistExtra[distSymbol]);
                    if (extra < 0)
                    {
                        return false;
                    }

                    int distance = DistBase[distSymbol] + extra;
                    for (int i = 0; i < length; i++)
                    {
                        this.Emit(this.window[(this.windowPos - distance) & 0x7FFF]);
                    }
                }
            }

            private bool ReadTrailer()
            {
                // drop the bits left in the last byte
                this.bitBuffer >>= this.bitCount & 7;
                this.bitCount -= this.bitCount & 7;
                if (this.zlib)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (this.Bits(8) < 0)
                        {
                            return false;
                        }
                    }
                }

                // whole bytes still held in the bit buffer were not used
                this.inputPos -= this.bitCount / 8;
                this.bitBuffer = 0;
                this.bitCount = 0;
                this.state = StateDone;
                return true;
            }

            private void Emit(byte value)
            {
                this.window[this.windowPos] = value;
                this.windowPos = (this.windowPos + 1) & 0x7FFF;
                this.output[this.outputCount++] = value;
                if (this.outputCount == this.output.Length)
                {
                    this.FlushOutput();
                }
            }

            /// <summary>
            /// Takes n bits (LSB first); -1 when the input runs out.
            /// </summary>
            private int Bits(int n)
            {
                while (this.bitCount < n)
                {
                    if (this.inputPos >= this.inputLength)
                    {
                        return -1;
                    }

                    this.bitBuffer |= (uint)this.input[this.inputPos++] << this.bitCount;
                    this.bitCount += 8;
                }

                int value = (int)(this.bitBuffer & ((1u << n) - 1));
                this.bitBuffer >>= n;
                this.bitCount -= n;
                return value;
            }

            /// <summary>
            /// Decodes one symbol; -2 when the input runs out, -1 for an invalid code.
            /// </summary>
            private int Decode(Huffman huffman)
            {
                int code = 0;
                int first = 0;
                int index = 0;
                for (int len = 1; len <= 15; len++)
                {
                    int bit = this.Bits(1);
                    if (bit < 0)
                    {
                        return -2;
                    }

                    code |= bit;
                    int count = huffman.Count[len];
                    if (code - count < first)
                    {
                        return huffman.Symbol[index + (code - first)];
                    }

                    index += count;
                    first += count;
                    first <<= 1;
                    code <<= 1;
                }

                return -1;
            }

            private static void BuildFixedTables()
            {
                if (fixedLengths != null)
                {
                    return;
                }

                short[] lengths = new short[288 + 30];
                int i = 0;
                for (; i < 144; i++) lengths[i] = 8;
                for (; i < 256; i++) lengths[i] = 9;
                for (; i < 280; i++) lengths[i] = 7;
                for (; i < 288; i++) lengths[i] = 8;
                for (; i < 288 + 30; i++) lengths[i] = 5;
                fixedDistances = new Huffman(lengths, 288, 30);
                fixedLengths = new Huffman(lengths, 0, 288);
            }
        }

        /// <summary>
        /// Canonical Huffman code: number of codes per length and the symbols in code order.
        /// </summary>
        private sealed class Huffman
        {
            internal readonly short[] Count = new short[16];
            internal readonly short[] Symbol;

            internal Huffman(short[] lengths, int start, int n)
            {
                this.Symbol = new short[n];
                for (int i = 0; i < n; i++)
                {
                    this.Count[lengths[start + i]]++;
                }

                short[] offsets = new short[16];
                for (int len = 1; len < 15; len++)
                {
                    offsets[len + 1] = (short)(offsets[len] + this.Count[len]);
                }

                for (int i = 0; i < n; i++)
                {
                    if (lengths[start + i] != 0)
                    {
                        this.Symbol[offsets[lengths[start + i]]++] = (short)i;
                    }
                }
            }
        }
    }
}
