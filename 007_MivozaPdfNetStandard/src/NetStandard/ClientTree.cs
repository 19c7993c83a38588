using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Read-only view of the parts of a saved PDF file covered by a signature's /ByteRange
    /// (pairs of offset and length). A read never crosses the end of a range.
    /// </summary>
    internal class ClientTree : Stream
    {
        private readonly Stream stream;
        private readonly long[] byteRange;
        private int range;
        private long offsetInRange;
        private long position;

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <param name="stream">The saved file; it must be readable and seekable.</param>
        /// <param name="byteRange">Offset and length pairs: { offset1, length1, offset2, length2, ... }.</param>
        internal ClientTree(Stream stream, long[] byteRange)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (byteRange == null || byteRange.Length % 2 != 0)
            {
                throw new ArgumentException("The byte range must hold offset and length pairs.", "byteRange");
            }
            this.stream = stream;
            this.byteRange = byteRange;
        }

        /// <summary>
        /// Reads up to count bytes of the current range; returns 0 after the last range.
        /// </summary>
        internal int ReadRange(byte[] buffer, int offset, int count)
        {
            return this.Read(buffer, offset, count);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            while (this.range * 2 < this.byteRange.Length && this.offsetInRange >= this.byteRange[this.range * 2 + 1])
            {
                this.range++;
                this.offsetInRange = 0;
            }
            if (this.range * 2 >= this.byteRange.Length || count <= 0)
            {
                return 0;
            }

            long remaining = this.byteRange[this.range * 2 + 1] - this.offsetInRange;
            int toRead = (int)Math.Min(count, remaining);
            this.stream.Position = this.byteRange[this.range * 2] + this.offsetInRange;
            int total = 0;
            while (total < toRead)
            {
                int read = this.stream.Read(buffer, offset + total, toRead - total);
                if (read <= 0)
                {
                    break;
                }
                total += read;
            }
            if (total < toRead)
            {
                // the file is shorter than the byte range says: nothing more to read
                this.range = this.byteRange.Length / 2;
            }
            this.offsetInRange += total;
            this.position += total;
            return total;
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get
            {
                long length = 0;
                for (int i = 1; i < this.byteRange.Length; i += 2)
                {
                    length += this.byteRange[i];
                }
                return length;
            }
        }

        public override long Position
        {
            get { return this.position; }
            set { throw new NotSupportedException(); }
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
