using System;
using System.Collections.Generic;
using System.IO;

using Mivoza.Pdf.Imaging.Tiff;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// One entry of a TIFF image file directory: tag, field type, value count, and the value itself when it fits
    /// in the 4-byte value field (otherwise the offset of the values).
    /// </summary>
    internal class AssemblyToken
    {
        internal AssemblyToken(DatabaseScope tag, ActivityCollection type, uint count, uint value)
        {
            this.Tag = tag;
            this.FieldType = type;
            this.Count = count;
            this.Value = value;
        }

        internal DatabaseScope Tag { get; private set; }

        /// <summary>
        /// Gets the field type (ASCII, SHORT, LONG, RATIONAL).
        /// </summary>
        internal ActivityCollection FieldType { get; private set; }

        /// <summary>
        /// Gets the number of values.
        /// </summary>
        internal uint Count { get; private set; }

        /// <summary>
        /// Gets the value (first value for inline fields) or the offset of the values.
        /// </summary>
        internal uint Value { get; private set; }
    }

    /// <summary>
    /// Reads the header and the image file directories of a TIFF file, one frame per directory.
    /// </summary>
    internal class LineInfo
    {
        private readonly List<SelectionHelper> frames = new List<SelectionHelper>();

        /// <summary>
        /// Gets the frames read.
        /// </summary>
        internal List<SelectionHelper> Frames
        {
            get { return this.frames; }
        }

        /// <summary>
        /// Reads a whole TIFF file from the start of the stream, loading the image data of every frame.
        /// </summary>
        internal void Read(Stream stream)
        {
            this.Read(stream, 0, false, false);
        }

        /// <summary>
        /// Reads a TIFF file starting at an offset of the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="offset">Where the TIFF header is.</param>
        /// <param name="firstFrameOnly">true to read the first directory only.</param>
        /// <param name="deferData">true to leave the image data in the stream, to be copied when the PDF is saved.</param>
        internal void Read(Stream stream, long offset, bool firstFrameOnly, bool deferData)
        {
            this.frames.Clear();
            stream.Seek(offset, SeekOrigin.Begin);
            int b0 = stream.ReadByte();
            int b1 = stream.ReadByte();
            bool bigEndian;
            if (b0 == 'I' && b1 == 'I')
            {
                bigEndian = false;
            }
            else if (b0 == 'M' && b1 == 'M')
            {
                bigEndian = true;
            }
            else
            {
                throw new TiffDecodeException("Invalid TIFF image, unknown byte order.");
            }

            StreamOptions reader = new StreamOptions(stream, bigEndian);
            if (reader.ReadUInt16() != 42)
            {
                throw new TiffDecodeException("Invalid TIFF image, bad header.");
            }

            long ifdOffset = reader.ReadUInt32();
            HashSet<long> visited = new HashSet<long>();
            while (ifdOffset != 0 && visited.Add(ifdOffset) && offset + ifdOffset < stream.Length)
            {
                stream.Seek(offset + ifdOffset, SeekOrigin.Begin);
                int entryCount = reader.ReadUInt16();
                SelectionHelper frame = new SelectionHelper(reader, deferData);
                for (int i = 0; i < entryCount; i++)
                {
                    ushort tag = reader.ReadUInt16();
                    ushort type = reader.ReadUInt16();
                    uint count = reader.ReadUInt32();
                    byte[] field = reader.ReadBytes(4);
                    uint value = ReadValue(field, type, count, bigEndian);
                    frame.Entries[(DatabaseScope)tag] = new AssemblyToken((DatabaseScope)tag, (ActivityCollection)type, count, value);
                }

                ifdOffset = reader.ReadUInt32();
                long next = stream.Position;

                // values stored outside the directory: colour map, bits per sample, extra samples
                frame.ReadColorMap();
                frame.ReadBitsPerSample();
                frame.ReadExtraSamples();
                if (!deferData)
                {
                    // the strips (or tiles) themselves
                    frame.ReadImageData();
                }

                stream.Position = next;
                this.frames.Add(frame);
                if (firstFrameOnly)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reads the value field: the first value when the values fit in it, the offset of the values otherwise.
        /// </summary>
        private static uint ReadValue(byte[] field, ushort type, uint count, bool bigEndian)
        {
            int size;
            switch (type)
            {
                case 1:
                case 2:
                case 6:
                case 7:
                    size = 1;
                    break;
                case 3:
                case 8:
                    size = 2;
                    break;
                case 4:
                case 9:
                case 11:
                    size = 4;
                    break;
                default:
                    size = 8;
                    break;
            }

            if (size * (long)count > 4 || size == 8)
            {
                return ReadUInt32(field, bigEndian);
            }

            switch (size)
            {
                case 1:
                    return field[0];
                case 2:
                    return bigEndian ? (uint)((field[0] << 8) | field[1]) : (uint)((field[1] << 8) | field[0]);
                default:
                    return ReadUInt32(field, bigEndian);
            }
        }

        private static uint ReadUInt32(byte[] field, bool bigEndian)
        {
            return bigEndian
                ? (uint)((field[0] << 24) | (field[1] << 16) | (field[2] << 8) | field[3])
                : (uint)((field[3] << 24) | (field[2] << 16) | (field[1] << 8) | field[0]);
        }
    }
}
