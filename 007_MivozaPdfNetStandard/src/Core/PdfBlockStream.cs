using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Mivoza.Pdf.Core
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PdfBlockStream : PdfStream
    {
        internal const int BlockSize = 1024;
        private List<byte[]> blocks;
        private long length;
        private long position;

        public PdfBlockStream()
        {
            this.blocks = new List<byte[]>();
            this.blocks.Add(new byte[BlockSize]);
            this.position = 0;
            this.length = 0;
        }

        internal List<byte[]> Blocks
        {
            get { return this.blocks; }
        }

        public override long Length
        {
            get { return this.length; }
        }

        public override long Position
        {
            get
            {
                return this.position;
            }

            set
            {
                if (this.length > 0)
                {
                    this.position = value > this.length ? this.length : value;
                }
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
            if (this.length == 0 || this.position == this.length)
                return 0;

            int blockIndex = (int)(this.position / BlockSize);
            int blockOffset = (int)(this.position - (blockIndex * BlockSize));
            int n = (int)Math.Min(this.length - this.position, count);

            if (n <= (BlockSize - blockOffset))
            {
                Array.Copy(this.blocks[blockIndex], blockOffset, buffer, offset, n);
            }
            else
            {
                Array.Copy(this.blocks[blockIndex], blockOffset, buffer, offset, BlockSize - blockOffset);
                offset += BlockSize - blockOffset;
                blockIndex++;

                int remain = n - (BlockSize - blockOffset);

                while (remain > 0)
                {
                    int count2 = Math.Min(remain, BlockSize);
                    Array.Copy(this.blocks[blockIndex], 0, buffer, offset, count2);
                    offset += count2;
                    blockIndex++;
                    remain -= count2;
                }
            }

            this.position += n;

            return n;
        }

        public override int ReadByte()
        {
            if (this.position == this.length)
                return -1;

            int blockIndex = (int)(this.position / BlockSize);
            int blockOffset = (int)(this.position - (blockIndex * BlockSize));

            this.position++;

            return this.blocks[blockIndex][blockOffset];
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (count <= 0)
                return;

            if ((this.position + count) > this.blocks.Count * BlockSize)
            {
                long additionalBlocksCount = ((this.position + count) - ((this.blocks.Count) * BlockSize) + BlockSize - 1) / BlockSize;

                for (int i = 0; i < additionalBlocksCount; i++)
                {
                    this.blocks.Add(new byte[BlockSize]);
                }
            }

            int blockIndex = (int)(this.position / BlockSize);
            int blockOffset = (int)(this.position - (blockIndex * BlockSize));

            if (count <= (BlockSize - blockOffset))
            {
                Array.Copy(buffer, offset, this.blocks[blockIndex], blockOffset, count);
            }
            else
            {
                Array.Copy(buffer, offset, this.blocks[blockIndex], blockOffset, BlockSize - blockOffset);
                offset += BlockSize - blockOffset;
                blockIndex++;

                int remain = count - (BlockSize - blockOffset);

                while (remain > 0)
                {
                    int count2 = Math.Min(remain, BlockSize);
                    Array.Copy(buffer, offset, this.blocks[blockIndex], 0, count2);
                    offset += count2;
                    blockIndex++;
                    remain -= count2;
                }
            }

            this.position += count;

            if (this.position > this.length)
                this.length = this.position;
        }

        public override void WriteByte(byte value)
        {
            if (this.position == (this.blocks.Count * BlockSize))
            {
                byte[] newBlock = new byte[BlockSize];
                newBlock[0] = value;
                this.blocks.Add(newBlock);
            }
            else
            {
                int blockIndex = (int)(this.position / BlockSize);
                int blockOffset = (int)(this.position - (blockIndex * BlockSize));
                this.blocks[blockIndex][blockOffset] = value;
            }

            this.position++;

            if (this.position > this.length)
                this.length = this.position;
        }

        public override void SetLength(long value)
        {
            long count = (value + BlockSize - 1) / BlockSize;

            if (count >= this.blocks.Count)
            {
                count -= this.blocks.Count;

                for (int i = 0; i < count; i++)
                {
                    this.blocks.Add(new byte[BlockSize]);
                }
            }
            else
            {
                for (int i = this.blocks.Count - 1; i >= count; i--)
                {
                    this.blocks.RemoveAt(i);
                }
            }

            this.length = value;

            if (this.position > this.length)
                this.position = this.length;
        }

        public void SetLength(long value, bool truncate)
        {
            if (truncate)
            {
                SetLength(value);
            }
            else
            {
                this.length = value;

                if (this.position > this.length)
                    this.position = this.length;
            }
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
                    this.position = this.length + offset;
                    break;
            }

            if (this.position < 0)
            {
                this.position = 0;
            }

            if (this.position > this.length)
            {
                this.position = this.length;
            }

            return this.position;
        }

        public override int Peek()
        {
            if (this.position == this.length)
                return -1;

            int blockIndex = (int)(this.position / BlockSize);
            int blockOffset = (int)(this.position - (blockIndex * BlockSize));

            return this.blocks[blockIndex][blockOffset];
        }

        public override void WriteTo(Stream stream)
        {
            int bi = 0;
            long l = this.length;

            while (l > 0)
            {
                int n = (int)Math.Min(l, BlockSize);
                stream.Write(this.blocks[bi], 0, n);
                bi++;
                l -= n;
            }
        }

        public override PdfStream Clone()
        {
            return new PdfBlockStream() { blocks = this.blocks, length = this.length, position = 0 };
        }

        internal byte[] ToArray()
        {
            byte[] cloneBlock = new byte[this.length];
            int o = 0;

            int bi = 0;
            long r = this.length;

            while (r > 0)
            {
                int n = (int)Math.Min(r, BlockSize);
                Array.Copy(this.blocks[bi], 0, cloneBlock, o, n);
                o += n;
                r -= n;
                bi++;
            }

            return cloneBlock;
        }

        internal void CopyTo(byte[] bytes)
        {
            int o = 0;

            int bi = 0;
            long r = Math.Min(this.length, bytes.Length);

            while (r > 0)
            {
                int n = (int)Math.Min(r, BlockSize);
                Array.Copy(this.blocks[bi], 0, bytes, o, n);
                o += n;
                r -= n;
                bi++;
            }
        }

        internal int ReadLine(byte[] bytes)
        {
            int c = 0;

            for (int b = this.ReadByte(); b != -1; b = this.ReadByte())
            {
                bytes[c++] = (byte)b;

                if (b == '\r')
                {
                    // read one more

                    b = this.Peek();

                    if (b == '\n')
                    {
                        b = this.ReadByte();
                        bytes[c++] = (byte)b;
                        break;
                    }

                    b = '\n';
                    break;
                }

                if (b == '\n')
                    break;
            }

            return c;
        }
    }
}
