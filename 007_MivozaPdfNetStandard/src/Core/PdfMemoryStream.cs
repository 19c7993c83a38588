using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Core
{
    /// <summary>
    /// PdfStream over a single byte array which grows when written past its end.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfMemoryStream : PdfStream
    {
        private byte[] buffer;
        private long length;
        private long position;

        /// <summary>
        /// Creates an empty stream with the given initial capacity.
        /// </summary>
        /// <param name="capacity">The initial capacity, in bytes.</param>
        public PdfMemoryStream(int capacity)
        {
            if (capacity < 0)
            {
                throw new ArgumentOutOfRangeException("capacity");
            }

            this.buffer = new byte[capacity];
            this.length = 0;
        }

        /// <summary>
        /// Creates a stream over the given data; the array is used as is, not copied.
        /// </summary>
        /// <param name="data">The data.</param>
        public PdfMemoryStream(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.buffer = data;
            this.length = data.Length;
        }

        /// <summary>
        /// Gets the array holding the data. It may be longer than the stream.
        /// </summary>
        public byte[] Buffer
        {
            get { return this.buffer; }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return this.length; }
        }

        public override long Position
        {
            get { return this.position; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                this.position = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            long available = this.length - this.position;
            if (available <= 0)
            {
                return 0;
            }

            int n = (int)Math.Min(available, count);
            Array.Copy(this.buffer, this.position, buffer, offset, n);
            this.position += n;
            return n;
        }

        public override int ReadByte()
        {
            if (this.position >= this.length)
            {
                return -1;
            }

            return this.buffer[this.position++];
        }

        public override int Peek()
        {
            if (this.position >= this.length)
            {
                return -1;
            }

            return this.buffer[this.position];
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.EnsureCapacity(this.position + count);
            Array.Copy(buffer, offset, this.buffer, this.position, count);
            this.position += count;
            if (this.position > this.length)
            {
                this.length = this.position;
            }
        }

        public override void WriteByte(byte value)
        {
            this.EnsureCapacity(this.position + 1);
            this.buffer[this.position++] = value;
            if (this.position > this.length)
            {
                this.length = this.position;
            }
        }

        public override void SetLength(long value)
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }

            this.EnsureCapacity(value);
            if (value > this.length)
            {
                Array.Clear(this.buffer, (int)this.length, (int)(value - this.length));
            }

            this.length = value;
            if (this.position > value)
            {
                this.position = value;
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    this.Position = offset;
                    break;
                case SeekOrigin.Current:
                    this.Position = this.position + offset;
                    break;
                case SeekOrigin.End:
                    this.Position = this.length + offset;
                    break;
            }

            return this.position;
        }

        public override void Flush()
        {
        }

        public override void WriteTo(Stream stream)
        {
            stream.Write(this.buffer, 0, (int)this.length);
        }

        public override PdfStream Clone()
        {
            byte[] copy = new byte[this.length];
            Array.Copy(this.buffer, copy, this.length);
            return new PdfMemoryStream(copy);
        }

        private void EnsureCapacity(long size)
        {
            if (size <= this.buffer.Length)
            {
                return;
            }

            long newSize = Math.Max(size, Math.Max(256, (long)this.buffer.Length * 2));
            if (newSize > int.MaxValue)
            {
                newSize = int.MaxValue;
            }

            byte[] newBuffer = new byte[newSize];
            Array.Copy(this.buffer, newBuffer, this.length);
            this.buffer = newBuffer;
        }
    }
}
