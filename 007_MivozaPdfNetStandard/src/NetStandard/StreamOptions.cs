using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Reads integers of a given byte order from a stream (TIFF files, Windows font metrics).
    /// </summary>
    internal class StreamOptions
    {
        private readonly Stream stream;
        private readonly bool bigEndian;
        private readonly byte[] buffer = new byte[4];

        /// <param name="stream">The stream to read.</param>
        /// <param name="bigEndian">true for Motorola byte order (most significant byte first).</param>
        internal StreamOptions(Stream stream, bool bigEndian)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            this.stream = stream;
            this.bigEndian = bigEndian;
        }

        /// <summary>
        /// Gets the stream read.
        /// </summary>
        internal Stream BaseStream
        {
            get { return this.stream; }
        }

        /// <summary>
        /// Gets whether the byte order is big-endian.
        /// </summary>
        internal bool BigEndian
        {
            get { return this.bigEndian; }
        }

        /// <summary>
        /// Reads one byte.
        /// </summary>
        internal int ReadByte()
        {
            int value = this.stream.ReadByte();
            if (value < 0)
            {
                throw new EndOfStreamException();
            }

            return value;
        }

        /// <summary>
        /// Reads an unsigned 16-bit integer.
        /// </summary>
        internal ushort ReadUInt16()
        {
            this.Fill(2);
            return this.bigEndian
                ? (ushort)((this.buffer[0] << 8) | this.buffer[1])
                : (ushort)((this.buffer[1] << 8) | this.buffer[0]);
        }

        /// <summary>
        /// Reads a signed 16-bit integer.
        /// </summary>
        internal short ReadInt16()
        {
            return unchecked((short)this.ReadUInt16());
        }

        /// <summary>
        /// Reads an unsigned 32-bit integer.
        /// </summary>
        internal uint ReadUInt32()
        {
            this.Fill(4);
            return this.bigEndian
                ? (uint)((this.buffer[0] << 24) | (this.buffer[1] << 16) | (this.buffer[2] << 8) | this.buffer[3])
                : (uint)((this.buffer[3] << 24) | (this.buffer[2] << 16) | (this.buffer[1] << 8) | this.buffer[0]);
        }

        /// <summary>
        /// Reads count bytes.
        /// </summary>
        internal byte[] ReadBytes(int count)
        {
            byte[] result = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = this.stream.Read(result, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }

                read += n;
            }

            return result;
        }

        private void Fill(int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = this.stream.Read(this.buffer, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }

                read += n;
            }
        }
    }

    /// <summary>
    /// Little-endian reader (Windows .pfm font metrics).
    /// </summary>
    internal class DatabaseEventArgs : StreamOptions
    {
        internal DatabaseEventArgs(Stream stream)
            : base(stream, false)
        {
        }
    }
}
