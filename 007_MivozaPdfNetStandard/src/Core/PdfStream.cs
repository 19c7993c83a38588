using System;
using System.IO;

namespace Mivoza.Pdf.Core
{
    /// <summary>
    /// Base class of the streams the library keeps PDF data in.
    /// </summary>
    public abstract class PdfStream : Stream
    {
        /// <summary>
        /// Returns the next byte without moving the position, or -1 at the end of the stream.
        /// </summary>
        /// <returns>The next byte or -1.</returns>
        public virtual int Peek()
        {
            long position = this.Position;
            int value = this.ReadByte();
            this.Position = position;
            return value;
        }

        /// <summary>
        /// Writes the whole content of this stream, from its start, to another stream. The position is kept.
        /// </summary>
        /// <param name="stream">The target stream.</param>
        public virtual void WriteTo(Stream stream)
        {
            long position = this.Position;
            this.Position = 0;

            byte[] buffer = new byte[65536];
            int count;
            while ((count = this.Read(buffer, 0, buffer.Length)) > 0)
            {
                stream.Write(buffer, 0, count);
            }

            this.Position = position;
        }

        /// <summary>
        /// Creates a stream with the same content, positioned at its start.
        /// </summary>
        /// <returns>The copy.</returns>
        public virtual PdfStream Clone()
        {
            PdfMemoryStream copy = new PdfMemoryStream((int)Math.Min(this.Length, int.MaxValue));
            this.WriteTo(copy);
            copy.Position = 0;
            return copy;
        }

        /// <summary>
        /// Writes a string to the stream, one byte per character.
        /// </summary>
        /// <param name="text">The text to write.</param>
        public void SupportBatchWrite(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                bytes[i] = (byte)text[i];
            }

            this.Write(bytes, 0, bytes.Length);
        }
    }
}
