using System;
using System.IO;

using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.NetStandard
{
    internal class ImageToken : PdfStream
    {
        private Stream stream; // reference to source stream
        private byte[] buffer; // buffer
        private int size; // current buffer size
        private int offset; // current buffer offset
        private long virtualPosition; // virtual position

        internal ImageToken(Stream stream)
        {
            this.stream = stream;
            this.offset = 0;

            this.virtualPosition = stream.Position;

            this.buffer = new byte[65536]; // buffer 64K
            this.size = stream.Read(this.buffer, 0, this.buffer.Length);
        }

        public override long Length
        {
            get { return this.stream.Length; }
        }

        public override long Position
        {
            get { return this.virtualPosition + this.offset; }

            set
            {
                if (value == this.Position)
                    return;

                if (value == this.virtualPosition)
                {
                    // operation on buffer
                    this.offset = 0;
                    return;
                }

                if (value < this.virtualPosition)
                {
                    // seek stream and reset everything
                    this.stream.Position = value;
                    this.virtualPosition = this.stream.Position;
                    this.offset = 0;
                    this.size = this.stream.Read(this.buffer, 0, this.buffer.Length);
                    return;
                }

                if (value - this.virtualPosition < this.size)
                {
                    // operation on buffer
                    this.offset = (int)(value - this.virtualPosition);
                    return;
                }

                // stream position is different

                this.stream.Position = value;
                this.virtualPosition = this.stream.Position;
                this.offset = 0;
                this.size = this.stream.Read(this.buffer, 0, this.buffer.Length);
            }
        }

        public override bool CanRead
        {
            get { return this.stream.CanRead; }
        }

        public override bool CanWrite
        {
            get { return this.stream.CanWrite; }
        }

        public override bool CanSeek
        {
            get { return this.stream.CanSeek; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int n;
            int rn = count < this.size - this.offset ? count : this.size - this.offset;
            Array.Copy(this.buffer, this.offset, buffer, offset, rn);
            this.offset += rn;
            count -= rn;
            offset += rn;
            n = rn;
            bool newBufferRequired = false;

            if (count > 0)
            {
                n += this.stream.Read(buffer, offset, count);
                newBufferRequired = true;
            }
            else if (this.offset == this.size)
            {
                // update internal buffer
                this.stream.Position = virtualPosition + size;
                newBufferRequired = true;
            }

            if (newBufferRequired)
            {
                this.virtualPosition = this.stream.Position;
                this.offset = 0;
                this.size = this.stream.Read(this.buffer, 0, this.buffer.Length);
            }

            return n;
        }

        public override int ReadByte()
        {
            if (this.offset == this.size)
            {
                this.virtualPosition += this.size;
                this.stream.Position = this.virtualPosition;
                this.offset = 0;
                this.size = this.stream.Read(this.buffer, 0, this.buffer.Length);
            }

            if (this.offset < this.size)
            {
                return this.buffer[this.offset++];
            }

            return -1;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.stream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            this.stream.WriteByte(value);
        }

        public override void SetLength(long value)
        {
            this.stream.SetLength(value);
        }

        public override void Flush()
        {
            this.stream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    {
                        this.Position = offset;
                        break;
                    }

                case SeekOrigin.Current:
                    {
                        this.Position = this.Position + offset;
                        break;
                    }

                case SeekOrigin.End:
                    {
                        this.Position = this.stream.Length + offset;
                        break;
                    }
            }

            return this.Position;
        }

        internal int ReadLine(byte[] bytes)
        {
            int c = 0;
            int b = 0;

            while (c < bytes.Length && b != -1)
            {
                b = this.ReadByte();
                if (b == -1)
                    break;
                bytes[c] = (byte)b;
                c++;

                if (b == '\r')
                {
                    // read one more

                    b = this.Peek();

                    if (b == '\n')
                    {
                        b = this.ReadByte();
                        if (c < bytes.Length)
                        {
                            bytes[c] = (byte)b;
                            c++;
                        }
                    }
                    else
                    {
                        b = '\n';
                    }
                }

                if (b == '\n')
                    break;
            }

            return c;
        }

        public override int Peek()
        {
            int c = -1;

            if (this.offset < this.size)
            {
                c = this.buffer[this.offset];
            }
            else
            {
                long savePosition = this.stream.Position;
                c = this.stream.ReadByte();

                if (c != -1)
                {
                    this.stream.Position = savePosition;
                }
            }

            return c;
        }
    }
}
