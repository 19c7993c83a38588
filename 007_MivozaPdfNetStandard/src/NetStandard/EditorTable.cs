/*
 * Reads the sfnt table directory of a TrueType or OpenType font, either from a single-font stream
 * or from one font inside a collection chosen by FontIndex. It fills tableDirectory with one
 * DirectoryEntry per table tag and then hands off to ReadTables. FontIndex must be set before
 * ReadTableDirectory runs, because the collection offset is picked from it.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics.Fonts.TrueType;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class EditorTable : DiskService
    {
        private int messageHandle;
        internal EditorTable(Stream propStoreID)
        {
            fontStream = propStoreID;
        }

        internal int FontIndex
        {
            get
            {
                return messageHandle;
            }
            set
            {
                messageHandle = value;
            }
        }

        protected override void ReadTableDirectory()
        {
            bool isValid = true;
            if (fontStream != null)
            {
                fontReader = new BinaryReader(fontStream);
                // The first four bytes are compared with these tags. The collection tag redirects
                // to the chosen font's own header; otherwise the value must be version 1.0
                // (0x00010000 / 65536) or one of the other two tags.
                uint trueTag = 0x74727565;
                uint open = 0x4F54544F;
                uint ttcfTag = 0x74746366;
                uint sfntVersion = ReadUInt32(fontReader);
                if (sfntVersion == ttcfTag)
                {
                    // Skips the collection version field, which sits between the tag and the font
                    // count.
                    ReadUInt32(fontReader);
                    uint fontsCount = ReadUInt32(fontReader);
                    // The index is checked against the count before any offsets are read. Example:
                    // with 3 fonts, only 0, 1 and 2 pass.
                    if (messageHandle < 0 || messageHandle >= fontsCount)
                    {
                        throw new ArgumentOutOfRangeException("fontIndex", "Font index cannot be less than zero or greater than number of fonts in the collection.");
                    }
                    uint[] offsets = new uint[fontsCount];
                    for (int i = 0; i < fontsCount; i++)
                    {
                        offsets[i] = ReadUInt32(fontReader);
                    }
                    // Offsets are absolute from the start of the stream, so the seek uses
                    // SeekOrigin.Begin.
                    fontReader.BaseStream.Seek(offsets[messageHandle], SeekOrigin.Begin);
                    sfntVersion = ReadUInt32(fontReader);
                }
                offsetTable = new OffsetTable();
                offsetTable.SfntVersion = sfntVersion / 65536f;
                if (offsetTable.SfntVersion == 1.0f || sfntVersion == trueTag || sfntVersion == open)
                {
                    offsetTable.NumTables = ReadUInt16(fontReader);
                    offsetTable.SearchRange = ReadUInt16(fontReader);
                    offsetTable.EntryRange = ReadUInt16(fontReader);
                    offsetTable.RangeShift = ReadUInt16(fontReader);
                    tableDirectory = new Dictionary<string, DirectoryEntry>();
                    for (int i = 0; i < offsetTable.NumTables; i++)
                    {
                        DirectoryEntry entry = new DirectoryEntry();
                        entry.Tag = ReadUInt32(fontReader);
                        entry.CheckSum = ReadUInt32(fontReader);
                        entry.Offset = ReadUInt32(fontReader);
                        entry.Length = ReadUInt32(fontReader);
                        // Entries are keyed by tag name; a repeated tag overwrites the earlier
                        // entry.
                        TableDirectory[entry.TagName] = entry;
                    }
                }
                else
                {
                    // An unrecognized header skips ReadTables without throwing.
                    isValid = false;
                }
            }
            if (isValid)
            {
                ReadTables();
                // The reader is dropped once the tables are read, so any later table read needs a
                // new reader.
                fontReader = null;
            }
        }

        /// <summary>
        /// Returns null for an absent tag instead of throwing, so callers must check for optional
        /// tables.
        /// </summary>
        protected override DirectoryEntry GetDirectoryEntry(string propStoreID)
        {
            DirectoryEntry entry = null;
            if (TableDirectory.ContainsKey(propStoreID))
            {
                entry = TableDirectory[propStoreID];
            }
            return entry;
        }
    }
}
