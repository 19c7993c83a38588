using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Read-only view of the next length bytes of a stream (a TIFF strip), read from the stream's current position.
    /// </summary>
    internal class ToolboxResolver : Stream
    {
        private readonly Stream source;
        private readonly long length;
        private long position;

        internal ToolboxResolver(Stream source, long length)
        {
            this.source = source;
            this.length = length;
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
            get { return this.length; }
        }

        public override long Position
        {
            get { return this.position; }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            long left = this.length - this.position;
            if (left <= 0)
            {
                return 0;
            }

            int n = this.source.Read(buffer, offset, (int)Math.Min(count, left));
            if (n > 0)
            {
                this.position += n;
            }

            return n;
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
