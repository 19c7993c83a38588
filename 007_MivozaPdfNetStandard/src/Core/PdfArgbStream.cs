using System;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Core
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfArgbStream : PdfStream
    {
        private const int StorageUnitSize = 4; // size of unit in bytes
        private int[] data;
        private long position;

        public PdfArgbStream(int size)
        {
            this.data = new int[size];
            this.position = 0;
        }

        public PdfArgbStream(int[] data)
        {
            this.data = data;
            this.position = 0;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int[] Buffer
        {
            get { return this.data; }
        }

        public override long Length
        {
            get { return this.data.Length * StorageUnitSize; }
        }

        public override long Position
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value > (this.data.Length * StorageUnitSize) ? (this.data.Length * StorageUnitSize) : value;
            }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (this.data.Length == 0 || this.position == this.data.Length* StorageUnitSize)
                return 0;

            int n = (int)Math.Min(this.data.Length * StorageUnitSize - this.position, count);

            System.Buffer.BlockCopy(this.data, (int)this.position, buffer, offset, n);

            this.position += n;

            return n;
        }

        public override int ReadByte()
        {
            if (this.position == this.data.Length * StorageUnitSize)
                return -1;

            return System.Buffer.GetByte(this.data, (int)this.position++);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
        }

        public override void WriteByte(byte value)
        {
        }

        public override void SetLength(long value)
        {
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    this.position = offset;
                    break;

                case SeekOrigin.Current:
                    this.position += offset;
                    break;

                case SeekOrigin.End:
                    this.position = this.data.Length * StorageUnitSize + offset;
                    break;
            }

            if (this.position < 0)
            {
                this.position = 0;
            }

            if (this.position > this.data.Length * StorageUnitSize)
            {
                this.position = this.data.Length * StorageUnitSize;
            }

            return this.position;
        }

        public override int Peek()
        {
            if (this.position == this.data.Length * StorageUnitSize)
                return -1;

            return System.Buffer.GetByte(this.data, (int)this.position);
        }

        public override void WriteTo(Stream stream)
        {
        }

        public override PdfStream Clone()
        {
            return new PdfArgbStream(this.data) { position = 0 };
        }
    }
}
