using System;
using System.IO;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// LZW decoder (LZWDecode filter, TIFF compression 5): variable-width codes of 9 to 12 bits, most significant
    /// bit first, 256 clears the table, 257 ends the data, /EarlyChange (default 1) widens codes one entry early.
    /// In streaming mode the decoder state carries over from one Decode call to the next, so data can be fed in pieces.
    /// </summary>
    internal class ActionStack
    {
        private const int ClearCode = 256;
        private const int EndCode = 257;

        private readonly byte[][] table = new byte[4096][];
        private int earlyChange = 1;
        private bool streaming;

        private int nextCode;
        private int codeWidth;
        private byte[] previous;
        private int bitBuffer;
        private int bitCount;
        private bool ended;

        internal ActionStack(PdfCosDictionary decodeParameters)
            : this(decodeParameters, false)
        {
        }

        /// <param name="decodeParameters">The filter's decode parameters, or null.</param>
        /// <param name="streaming">true to keep the decoder state between calls of Decode.</param>
        internal ActionStack(PdfCosDictionary decodeParameters, bool streaming)
        {
            for (int i = 0; i < 256; i++)
            {
                this.table[i] = new byte[] { (byte)i };
            }

            this.Initialize(decodeParameters, streaming);
        }

        /// <summary>
        /// Sets the parameters and resets the decoder.
        /// </summary>
        internal void Initialize(PdfCosDictionary decodeParameters, bool streaming)
        {
            this.streaming = streaming;
            this.earlyChange = 1;
            if (decodeParameters != null)
            {
                PdfCosNumber early = decodeParameters["/EarlyChange"] as PdfCosNumber;
                if (early != null)
                {
                    this.earlyChange = (int)early.Value;
                }
            }

            this.Reset();
        }

        /// <summary>
        /// Resets the decoder: empty table, no pending bits.
        /// </summary>
        internal void Reset()
        {
            this.ResetTable();
            this.bitBuffer = 0;
            this.bitCount = 0;
            this.ended = false;
        }

        /// <summary>
        /// Marks the start of the next piece of a streamed input; the decoder state is kept.
        /// </summary>
        internal void BeginNextPiece()
        {
        }

        /// <summary>
        /// Decodes the input into a new stream.
        /// </summary>
        internal PdfBlockStream Decode(Stream input)
        {
            PdfBlockStream output = new PdfBlockStream();
            this.Decode(input, output);
            output.Position = 0;
            return output;
        }

        /// <summary>
        /// Decodes the input up to the end code or the end of the input.
        /// </summary>
        internal void Decode(Stream input, Stream output)
        {
            if (!this.streaming)
            {
                this.Reset();
            }

            int b;
            while (!this.ended && (b = input.ReadByte()) >= 0)
            {
                this.bitBuffer = (this.bitBuffer << 8) | b;
                this.bitCount += 8;
                while (this.bitCount >= this.codeWidth && !this.ended)
                {
                    int code = (this.bitBuffer >> (this.bitCount - this.codeWidth)) & ((1 << this.codeWidth) - 1);
                    this.bitCount -= this.codeWidth;
                    this.bitBuffer &= (1 << this.bitCount) - 1;
                    this.Process(code, output);
                }
            }
        }

        private void Process(int code, Stream output)
        {
            if (code == ClearCode)
            {
                this.ResetTable();
                return;
            }

            if (code == EndCode)
            {
                this.ended = true;
                return;
            }

            byte[] entry;
            if (code < this.nextCode && this.table[code] != null)
            {
                entry = this.table[code];
            }
            else if (code == this.nextCode && this.previous != null)
            {
                entry = new byte[this.previous.Length + 1];
                Array.Copy(this.previous, entry, this.previous.Length);
                entry[this.previous.Length] = this.previous[0];
            }
            else
            {
                throw new Mivoza.Pdf.Core.Exceptions.PdfInvalidDataException("Invalid LZW code.");
            }

            output.Write(entry, 0, entry.Length);

            if (this.previous != null && this.nextCode < 4096)
            {
                byte[] added = new byte[this.previous.Length + 1];
                Array.Copy(this.previous, added, this.previous.Length);
                added[this.previous.Length] = entry[0];
                this.table[this.nextCode++] = added;
                if (this.nextCode + this.earlyChange >= (1 << this.codeWidth) && this.codeWidth < 12)
                {
                    this.codeWidth++;
                }
            }

            this.previous = entry;
        }

        private void ResetTable()
        {
            for (int i = 258; i < 4096; i++)
            {
                this.table[i] = null;
            }

            this.nextCode = 258;
            this.codeWidth = 9;
            this.previous = null;
        }
    }
}
