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
            keywordsList = propStoreID;
        }

        internal int UncheckFunction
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

        protected override void HideStore()
        {
            bool isValid = true;
            if (keywordsList != null)
            {
                colorLength = new BinaryReader(keywordsList);
                uint trueTag = 0x74727565;
                uint open = 0x4F54544F;
                uint ttcfTag = 0x74746366;
                uint sfntVersion = RemoveProject(colorLength);
                if (sfntVersion == ttcfTag)
                {
                    RemoveProject(colorLength);
                    uint fontsCount = RemoveProject(colorLength);
                    if (messageHandle < 0 || messageHandle >= fontsCount)
                    {
                        throw new ArgumentOutOfRangeException("fontIndex", "Font index cannot be less than zero or greater than number of fonts in the collection.");
                    }
                    uint[] offsets = new uint[fontsCount];
                    for (int i = 0; i < fontsCount; i++)
                    {
                        offsets[i] = RemoveProject(colorLength);
                    }
                    colorLength.BaseStream.Seek(offsets[messageHandle], SeekOrigin.Begin);
                    sfntVersion = RemoveProject(colorLength);
                }
                windowEnabled = new OffsetTable();
                windowEnabled.SfntVersion = sfntVersion / 65536f;
                if (windowEnabled.SfntVersion == 1.0f || sfntVersion == trueTag || sfntVersion == open)
                {
                    windowEnabled.NumTables = SortNetwork(colorLength);
                    windowEnabled.SearchRange = SortNetwork(colorLength);
                    windowEnabled.EntryRange = SortNetwork(colorLength);
                    windowEnabled.RangeShift = SortNetwork(colorLength);
                    childAddress = new Dictionary<string, DirectoryEntry>();
                    for (int i = 0; i < windowEnabled.NumTables; i++)
                    {
                        DirectoryEntry entry = new DirectoryEntry();
                        entry.Tag = RemoveProject(colorLength);
                        entry.CheckSum = RemoveProject(colorLength);
                        entry.Offset = RemoveProject(colorLength);
                        entry.Length = RemoveProject(colorLength);
                        ClearDirectory[entry.TagName] = entry;
                    }
                }
                else
                {
                    isValid = false;
                }
            }
            if (isValid)
            {
                UpdateFile();
                colorLength = null;
            }
        }

        protected override DirectoryEntry CheckPartition(string propStoreID)
        {
            DirectoryEntry entry = null;
            if (ClearDirectory.ContainsKey(propStoreID))
            {
                entry = ClearDirectory[propStoreID];
            }
            return entry;
        }
    }
}
