using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// The sfnt offset table (start of a TrueType/OpenType file).
    /// </summary>
    internal class OffsetTable
    {
        internal float SfntVersion { get; set; }

        internal ushort NumTables { get; set; }

        internal ushort SearchRange { get; set; }

        internal ushort EntryRange { get; set; }

        internal ushort RangeShift { get; set; }
    }

    /// <summary>
    /// An entry of the sfnt table directory.
    /// </summary>
    internal class DirectoryEntry
    {
        internal uint Tag { get; set; }

        internal uint CheckSum { get; set; }

        internal uint Offset { get; set; }

        internal uint Length { get; set; }

        /// <summary>
        /// Gets the tag as its four characters ("glyf", "OS/2").
        /// </summary>
        internal string TagName
        {
            get
            {
                return new string(new char[] { (char)(this.Tag >> 24), (char)((this.Tag >> 16) & 0xFF), (char)((this.Tag >> 8) & 0xFF), (char)(this.Tag & 0xFF) });
            }
        }
    }

    /// <summary>
    /// TrueType font program: reads the tables the PDF needs (head, hhea, hmtx, maxp, cmap, name, OS/2, post),
    /// maps characters to glyphs, gives widths, builds the PDF font dictionaries, and writes the font file to embed,
    /// reduced to the glyphs used when subsetting. The file header and directory are read by the derived reader.
    /// </summary>
    internal abstract class DiskService
    {
        private static readonly Dictionary<string, string> systemFonts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static bool systemFontsScanned;

        /// <summary>
        /// The font file.
        /// </summary>
        protected Stream fontStream;

        /// <summary>
        /// Reader over the font file while it is parsed.
        /// </summary>
        protected BinaryReader fontReader;

        /// <summary>
        /// The offset table.
        /// </summary>
        protected OffsetTable offsetTable;

        /// <summary>
        /// The table directory, by tag.
        /// </summary>
        protected Dictionary<string, DirectoryEntry> tableDirectory;

        private readonly Dictionary<string, byte[]> tables = new Dictionary<string, byte[]>(StringComparer.Ordinal);
        private readonly Dictionary<int, int> charToGlyph = new Dictionary<int, int>();
        private readonly SortedDictionary<int, char> usedGlyphs = new SortedDictionary<int, char>();
        private ushort[] advances;
        private int unitsPerEm = 1000;
        private short xMin, yMin, xMax, yMax;
        private short ascent, descent, capHeight;
        private double italicAngle;
        private bool isFixedPitch;
        private bool isSymbolic;
        private bool longLoca;
        private int glyphCount;
        private string postScriptName = "Font";
        private string subsetTag;
        private bool subset = true;

        /// <summary>
        /// Gets the table directory, by tag.
        /// </summary>
        protected Dictionary<string, DirectoryEntry> TableDirectory
        {
            get { return this.tableDirectory; }
        }

        /// <summary>
        /// Gets the PostScript name of the font.
        /// </summary>
        internal string PostScriptName
        {
            get { return this.postScriptName; }
        }

        /// <summary>
        /// Gets or sets whether the embedded font is reduced to the glyphs used.
        /// </summary>
        internal bool Subset
        {
            get { return this.subset; }
            set { this.subset = value; }
        }

        /// <summary>
        /// Gets the CIDSet stream (one bit per glyph used) of a subset, or null when the whole font is embedded.
        /// </summary>
        internal PdfBlockStream CidSet
        {
            get
            {
                if (!this.subset)
                {
                    return null;
                }

                int maxGlyph = 0;
                foreach (int glyph in this.usedGlyphs.Keys)
                {
                    maxGlyph = Math.Max(maxGlyph, glyph);
                }

                byte[] bits = new byte[maxGlyph / 8 + 1];
                bits[0] |= 0x80; // glyph 0 is always kept
                foreach (int glyph in this.usedGlyphs.Keys)
                {
                    bits[glyph / 8] |= (byte)(0x80 >> (glyph % 8));
                }

                PdfBlockStream stream = new PdfBlockStream();
                stream.Write(bits, 0, bits.Length);
                stream.Position = 0;
                return stream;
            }
        }

        /// <summary>
        /// Finds a font installed on the system by name ("Arial", "Arial,Bold", "Arial-BoldMT") and opens it; null when none is found.
        /// </summary>
        internal static Stream OpenSystemFont(string fontName, int index)
        {
            if (string.IsNullOrEmpty(fontName))
            {
                return null;
            }

            string key = NormalizeName(fontName);
            lock (systemFonts)
            {
                if (!systemFontsScanned)
                {
                    ScanSystemFonts();
                    systemFontsScanned = true;
                }

                string path;
                if (systemFonts.TryGetValue(key, out path) && File.Exists(path))
                {
                    return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the font.
        /// </summary>
        internal void ReadFont()
        {
            this.ReadTableDirectory();
        }

        /// <summary>
        /// Reads the file header and the table directory, then calls ReadTables.
        /// </summary>
        protected abstract void ReadTableDirectory();

        /// <summary>
        /// Returns the directory entry of a table, or null.
        /// </summary>
        protected abstract DirectoryEntry GetDirectoryEntry(string tag);

        /// <summary>
        /// Reads a big-endian unsigned 32-bit integer.
        /// </summary>
        protected static uint ReadUInt32(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(4);
            if (b.Length < 4)
            {
                throw new EndOfStreamException();
            }

            return (uint)((b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3]);
        }

        /// <summary>
        /// Reads a big-endian unsigned 16-bit integer.
        /// </summary>
        protected static ushort ReadUInt16(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(2);
            if (b.Length < 2)
            {
                throw new EndOfStreamException();
            }

            return (ushort)((b[0] << 8) | b[1]);
        }

        /// <summary>
        /// Reads the tables listed in the directory and the metrics the PDF needs.
        /// </summary>
        protected void ReadTables()
        {
            foreach (KeyValuePair<string, DirectoryEntry> entry in this.tableDirectory)
            {
                this.fontReader.BaseStream.Seek(entry.Value.Offset, SeekOrigin.Begin);
                this.tables[entry.Key] = this.fontReader.ReadBytes((int)entry.Value.Length);
            }

            byte[] head = this.Table("head");
            byte[] hhea = this.Table("hhea");
            byte[] maxp = this.Table("maxp");
            if (head == null || hhea == null || maxp == null)
            {
                throw new Mivoza.Pdf.Core.Exceptions.PdfInvalidDataException("Invalid TrueType font, a required table is missing.");
            }

            this.unitsPerEm = U16(head, 18);
            if (this.unitsPerEm == 0)
            {
                this.unitsPerEm = 1000;
            }

            this.xMin = S16(head, 36);
            this.yMin = S16(head, 38);
            this.xMax = S16(head, 40);
            this.yMax = S16(head, 42);
            this.longLoca = S16(head, 50) != 0;
            this.glyphCount = U16(maxp, 4);
            this.ascent = S16(hhea, 4);
            this.descent = S16(hhea, 6);
            this.capHeight = this.ascent;

            int metricsCount = U16(hhea, 34);
            byte[] hmtx = this.Table("hmtx");
            this.advances = new ushort[Math.Max(this.glyphCount, 1)];
            for (int i = 0; i < this.advances.Length; i++)
            {
                int m = Math.Min(i, metricsCount - 1);
                this.advances[i] = hmtx != null && m >= 0 && m * 4 + 2 <= hmtx.Length ? (ushort)U16(hmtx, m * 4) : (ushort)0;
            }

            byte[] os2 = this.Table("OS/2");
            if (os2 != null && os2.Length >= 78)
            {
                this.ascent = S16(os2, 68);
                this.descent = S16(os2, 70);
                this.capHeight = os2.Length >= 90 && U16(os2, 0) >= 2 ? S16(os2, 88) : this.ascent;
            }

            byte[] post = this.Table("post");
            if (post != null && post.Length >= 16)
            {
                this.italicAngle = S16(post, 4) + U16(post, 6) / 65536.0;
                this.isFixedPitch = U32(post, 12) != 0;
            }

            this.ReadCmap();
            this.ReadName();
            this.subsetTag = MakeSubsetTag(this.postScriptName);
        }

        /// <summary>
        /// Returns the glyph of a character (0, the missing glyph, when the font has none).
        /// </summary>
        internal int GetGlyph(int character)
        {
            int glyph;
            if (this.charToGlyph.TryGetValue(character, out glyph))
            {
                return glyph;
            }

            // symbol fonts map their characters to U+F000-U+F0FF
            if (this.isSymbolic && character < 0x100 && this.charToGlyph.TryGetValue(0xF000 | character, out glyph))
            {
                return glyph;
            }

            return 0;
        }

        /// <summary>
        /// Returns the advance width of a glyph in font units.
        /// </summary>
        internal ushort GetAdvanceWidth(int glyph)
        {
            if (glyph < 0 || this.advances == null || this.advances.Length == 0)
            {
                return 0;
            }

            return this.advances[Math.Min(glyph, this.advances.Length - 1)];
        }

        /// <summary>
        /// Returns the advance width of a glyph in 1/1000 em.
        /// </summary>
        internal double GetGlyphWidth(int glyph)
        {
            return Math.Round(this.GetAdvanceWidth(glyph) * 1000.0 / this.unitsPerEm);
        }

        /// <summary>
        /// Records glyphs as used.
        /// </summary>
        internal void AddUsedGlyphs(int[] glyphs)
        {
            foreach (int glyph in glyphs)
            {
                if (glyph >= 0 && !this.usedGlyphs.ContainsKey(glyph))
                {
                    this.usedGlyphs[glyph] = '\0';
                }
            }
        }

        /// <summary>
        /// Records the glyphs of a text as used, remembering their characters for the ToUnicode map.
        /// </summary>
        internal void AddUsedGlyphs(string text)
        {
            foreach (char c in text)
            {
                int glyph = this.GetGlyph(c);
                this.usedGlyphs[glyph] = c;
            }
        }

        /// <summary>
        /// Builds the font dictionary.
        /// </summary>
        /// <param name="embed">true to embed the font program (the page writes it when the document is saved).</param>
        /// <param name="unicode">true for a Type0 font with Identity-H encoding (glyph ids); false for a simple
        /// TrueType font with WinAnsi encoding.</param>
        internal PdfCosDictionaryContainer CreateFontDictionary(bool embed, bool unicode)
        {
            string baseFont = "/" + StubType.EscapeName(this.subset && embed ? this.subsetTag + "+" + this.postScriptName : this.postScriptName);
            PdfCosDictionaryContainer descriptor = this.CreateFontDescriptor(baseFont);
            PdfCosDictionaryContainer font = new PdfCosDictionaryContainer();
            font[PdfNames.Type] = PdfNames.Font;
            font[PdfNames.BaseFont] = new PdfCosName(baseFont);

            if (unicode)
            {
                font[PdfNames.Subtype] = PdfNames.Type0;
                font[PdfNames.Encoding] = new PdfCosName("/Identity-H");

                PdfCosDictionaryContainer cidFont = new PdfCosDictionaryContainer();
                cidFont[PdfNames.Type] = PdfNames.Font;
                cidFont[PdfNames.Subtype] = PdfNames.CIDFontType2;
                cidFont[PdfNames.BaseFont] = new PdfCosName(baseFont);
                PdfCosDictionary systemInfo = new PdfCosDictionary();
                systemInfo[PdfNames.Registry] = new PdfCosString("Adobe");
                systemInfo[PdfNames.Ordering] = new PdfCosString("Identity");
                systemInfo[PdfNames.Supplement] = new PdfCosNumber(0);
                cidFont[PdfNames.CIDSystemInfo] = systemInfo;
                cidFont[PdfNames.FontDescriptor] = descriptor;
                cidFont[PdfNames.DW] = new PdfCosNumber(this.GetGlyphWidth(0));
                cidFont[PdfNames.W] = new PdfCosArray();
                cidFont["/CIDToGIDMap"] = new PdfCosName("/Identity");

                PdfCosArray descendants = new PdfCosArray();
                descendants.Add(cidFont);
                font[PdfNames.DescendantFonts] = descendants;
            }
            else
            {
                font[PdfNames.Subtype] = new PdfCosName("/TrueType");
                font[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
                font[PdfNames.FirstChar] = new PdfCosNumber(32);
                font[PdfNames.LastChar] = new PdfCosNumber(255);
                double[] widths = new double[224];
                string table = NetworkToken.Table;
                for (int code = 32; code < 256; code++)
                {
                    char c = table[code];
                    if (c != '\0')
                    {
                        int glyph = this.GetGlyph(c);
                        widths[code - 32] = this.GetGlyphWidth(glyph);
                        this.usedGlyphs[glyph] = c;
                    }
                }

                font[PdfNames.Widths] = new PdfCosArray(widths);
                font[PdfNames.FontDescriptor] = descriptor;
            }

            if (embed)
            {
                font["/XFPDF:P"] = new PackageType(this);
            }

            return font;
        }

        /// <summary>
        /// Builds the ToUnicode CMap of the glyphs used.
        /// </summary>
        internal PdfCosStream CreateToUnicodeCMap()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
            sb.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
            sb.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
            sb.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");

            List<KeyValuePair<int, char>> mapped = new List<KeyValuePair<int, char>>();
            foreach (KeyValuePair<int, char> pair in this.usedGlyphs)
            {
                if (pair.Value != '\0')
                {
                    mapped.Add(pair);
                }
            }

            for (int start = 0; start < mapped.Count; start += 100)
            {
                int count = Math.Min(100, mapped.Count - start);
                sb.Append(count.ToString(CultureInfo.InvariantCulture)).Append(" beginbfchar\n");
                for (int i = start; i < start + count; i++)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "<{0:X4}> <{1:X4}>\n", mapped[i].Key, (int)mapped[i].Value);
                }

                sb.Append("endbfchar\n");
            }

            sb.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");

            PdfCosStream stream = new PdfCosStream();
            stream.InternalStream = new PdfBlockStream();
            PluginSite.WriteString(stream.InternalStream, sb.ToString());
            stream.InternalStream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Writes the font file to embed: a single-font sfnt with the tables a PDF viewer needs, its glyf table reduced to
        /// the glyphs used (and the components they are built from) when subsetting.
        /// </summary>
        internal PdfBlockStream WriteFontFile()
        {
            string[] keep = { "cmap", "cvt ", "fpgm", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "name", "OS/2", "post", "prep" };
            Dictionary<string, byte[]> output = new Dictionary<string, byte[]>(StringComparer.Ordinal);
            foreach (string tag in keep)
            {
                byte[] data = this.Table(tag);
                if (data != null)
                {
                    output[tag] = data;
                }
            }

            if (this.subset && output.ContainsKey("glyf") && output.ContainsKey("loca"))
            {
                this.SubsetGlyphs(output);
            }

            return WriteSfnt(output);
        }

        private PdfCosDictionaryContainer CreateFontDescriptor(string baseFont)
        {
            double scale = 1000.0 / this.unitsPerEm;
            int flags = this.isSymbolic ? 4 : 32;
            if (this.isFixedPitch)
            {
                flags |= 1;
            }

            if (this.italicAngle != 0)
            {
                flags |= 64;
            }

            PdfCosDictionaryContainer descriptor = new PdfCosDictionaryContainer();
            descriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            descriptor[PdfNames.FontName] = new PdfCosName(baseFont);
            descriptor[PdfNames.Flags] = new PdfCosNumber(flags);
            descriptor[PdfNames.FontBBox] = new PdfCosArray(new double[] { Math.Round(this.xMin * scale), Math.Round(this.yMin * scale), Math.Round(this.xMax * scale), Math.Round(this.yMax * scale) });
            descriptor[PdfNames.ItalicAngle] = new PdfCosNumber(this.italicAngle);
            descriptor[PdfNames.Ascent] = new PdfCosNumber(Math.Round(this.ascent * scale));
            descriptor[PdfNames.Descent] = new PdfCosNumber(Math.Round(this.descent * scale));
            descriptor[PdfNames.CapHeight] = new PdfCosNumber(Math.Round(this.capHeight * scale));
            descriptor[PdfNames.StemV] = new PdfCosNumber(80);
            descriptor[PdfNames.MissingWidth] = new PdfCosNumber(this.GetGlyphWidth(0));
            return descriptor;
        }

        private void SubsetGlyphs(Dictionary<string, byte[]> output)
        {
            byte[] glyf = output["glyf"];
            byte[] loca = output["loca"];
            int count = this.glyphCount;
            uint[] offsets = new uint[count + 1];
            for (int i = 0; i <= count; i++)
            {
                offsets[i] = this.longLoca
                    ? (i * 4 + 4 <= loca.Length ? U32(loca, i * 4) : (uint)glyf.Length)
                    : (i * 2 + 2 <= loca.Length ? (uint)U16(loca, i * 2) * 2 : (uint)glyf.Length);
            }

            // glyphs used, glyph 0, and the components of composite glyphs
            HashSet<int> keep = new HashSet<int> { 0 };
            Stack<int> pending = new Stack<int>(this.usedGlyphs.Keys);
            while (pending.Count > 0)
            {
                int glyph = pending.Pop();
                if (glyph < 0 || glyph >= count || !keep.Add(glyph) && glyph != 0)
                {
                    continue;
                }

                int start = (int)offsets[glyph];
                int end = (int)Math.Min(offsets[glyph + 1], (uint)glyf.Length);
                if (end - start < 10 || S16(glyf, start) >= 0)
                {
                    continue;
                }

                int p = start + 10;
                while (p + 4 <= end)
                {
                    int componentFlags = U16(glyf, p);
                    int component = U16(glyf, p + 2);
                    if (!keep.Contains(component))
                    {
                        pending.Push(component);
                    }

                    p += 4 + ((componentFlags & 0x0001) != 0 ? 4 : 2);
                    if ((componentFlags & 0x0008) != 0)
                    {
                        p += 2;
                    }
                    else if ((componentFlags & 0x0040) != 0)
                    {
                        p += 4;
                    }
                    else if ((componentFlags & 0x0080) != 0)
                    {
                        p += 8;
                    }

                    if ((componentFlags & 0x0020) == 0)
                    {
                        break;
                    }
                }
            }

            MemoryStream newGlyf = new MemoryStream();
            byte[] newLoca = new byte[(count + 1) * 4];
            for (int i = 0; i < count; i++)
            {
                WriteU32(newLoca, i * 4, (uint)newGlyf.Length);
                if (keep.Contains(i))
                {
                    int start = (int)offsets[i];
                    int end = (int)Math.Min(offsets[i + 1], (uint)glyf.Length);
                    if (end > start)
                    {
                        newGlyf.Write(glyf, start, end - start);
                        while (newGlyf.Length % 4 != 0)
                        {
                            newGlyf.WriteByte(0);
                        }
                    }
                }
            }

            WriteU32(newLoca, count * 4, (uint)newGlyf.Length);
            output["glyf"] = newGlyf.ToArray();
            output["loca"] = newLoca;

            byte[] head = (byte[])output["head"].Clone();
            head[50] = 0;
            head[51] = 1; // long loca offsets
            output["head"] = head;
        }

        private static PdfBlockStream WriteSfnt(Dictionary<string, byte[]> tables)
        {
            List<string> tags = new List<string>(tables.Keys);
            tags.Sort(StringComparer.Ordinal);
            int numTables = tags.Count;
            int entrySelector = 0;
            while ((1 << (entrySelector + 1)) <= numTables)
            {
                entrySelector++;
            }

            int searchRange = (1 << entrySelector) * 16;
            byte[] header = new byte[12 + numTables * 16];
            WriteU32(header, 0, 0x00010000);
            WriteU16(header, 4, numTables);
            WriteU16(header, 6, searchRange);
            WriteU16(header, 8, entrySelector);
            WriteU16(header, 10, numTables * 16 - searchRange);

            uint offset = (uint)header.Length;
            for (int i = 0; i < numTables; i++)
            {
                byte[] data = tables[tags[i]];
                int entry = 12 + i * 16;
                for (int c = 0; c < 4; c++)
                {
                    header[entry + c] = (byte)tags[i][c];
                }

                WriteU32(header, entry + 4, CheckSum(data));
                WriteU32(header, entry + 8, offset);
                WriteU32(header, entry + 12, (uint)data.Length);
                offset += (uint)((data.Length + 3) & ~3);
            }

            PdfBlockStream stream = new PdfBlockStream();
            stream.Write(header, 0, header.Length);
            byte[] padding = new byte[3];
            foreach (string tag in tags)
            {
                byte[] data = tables[tag];
                stream.Write(data, 0, data.Length);
                stream.Write(padding, 0, ((data.Length + 3) & ~3) - data.Length);
            }

            stream.Position = 0;
            return stream;
        }

        private void ReadCmap()
        {
            byte[] cmap = this.Table("cmap");
            if (cmap == null || cmap.Length < 4)
            {
                return;
            }

            int best = -1;
            int bestRank = 0;
            int count = U16(cmap, 2);
            for (int i = 0; i < count && 4 + i * 8 + 8 <= cmap.Length; i++)
            {
                int platform = U16(cmap, 4 + i * 8);
                int encoding = U16(cmap, 6 + i * 8);
                int offset = (int)U32(cmap, 8 + i * 8);
                if (offset + 2 > cmap.Length)
                {
                    continue;
                }

                int format = U16(cmap, offset);
                int rank = 0;
                if (platform == 3 && encoding == 10 && format == 12)
                {
                    rank = 5;
                }
                else if (platform == 0 && format == 12)
                {
                    rank = 4;
                }
                else if (platform == 3 && encoding == 1 && format == 4)
                {
                    rank = 3;
                }
                else if (platform == 0 && format == 4)
                {
                    rank = 2;
                }
                else if (platform == 3 && encoding == 0 && format == 4)
                {
                    rank = 1;
                }

                if (rank > bestRank)
                {
                    bestRank = rank;
                    best = offset;
                }
            }

            if (best < 0)
            {
                return;
            }

            this.isSymbolic = bestRank == 1;
            if (U16(cmap, best) == 4)
            {
                int segCountX2 = U16(cmap, best + 6);
                int ends = best + 14;
                int starts = ends + segCountX2 + 2;
                int deltas = starts + segCountX2;
                int rangeOffsets = deltas + segCountX2;
                for (int s = 0; s < segCountX2 / 2; s++)
                {
                    int end = U16(cmap, ends + s * 2);
                    int start = U16(cmap, starts + s * 2);
                    int delta = S16(cmap, deltas + s * 2);
                    int rangeOffset = U16(cmap, rangeOffsets + s * 2);
                    for (int c = start; c <= end && c != 0xFFFF; c++)
                    {
                        int glyph;
                        if (rangeOffset == 0)
                        {
                            glyph = (c + delta) & 0xFFFF;
                        }
                        else
                        {
                            int p = rangeOffsets + s * 2 + rangeOffset + (c - start) * 2;
                            glyph = p + 2 <= cmap.Length ? U16(cmap, p) : 0;
                            if (glyph != 0)
                            {
                                glyph = (glyph + delta) & 0xFFFF;
                            }
                        }

                        if (glyph != 0)
                        {
                            this.charToGlyph[c] = glyph;
                        }
                    }
                }
            }
            else
            {
                uint groups = U32(cmap, best + 12);
                for (uint g = 0; g < groups && best + 16 + g * 12 + 12 <= cmap.Length; g++)
                {
                    int p = (int)(best + 16 + g * 12);
                    uint start = U32(cmap, p);
                    uint end = U32(cmap, p + 4);
                    uint glyph = U32(cmap, p + 8);
                    for (uint c = start; c <= end && c <= 0xFFFF; c++)
                    {
                        this.charToGlyph[(int)c] = (int)(glyph + c - start);
                    }
                }
            }
        }

        private void ReadName()
        {
            byte[] name = this.Table("name");
            if (name == null || name.Length < 6)
            {
                return;
            }

            int count = U16(name, 2);
            int storage = U16(name, 4);
            string family = null;
            for (int i = 0; i < count && 6 + i * 12 + 12 <= name.Length; i++)
            {
                int p = 6 + i * 12;
                int platform = U16(name, p);
                int nameId = U16(name, p + 6);
                int length = U16(name, p + 8);
                int offset = storage + U16(name, p + 10);
                if (offset + length > name.Length || (nameId != 6 && nameId != 1))
                {
                    continue;
                }

                string value = platform == 3 || platform == 0
                    ? Encoding.BigEndianUnicode.GetString(name, offset, length)
                    : Encoding.ASCII.GetString(name, offset, length);
                if (nameId == 6)
                {
                    this.postScriptName = value.Replace(" ", string.Empty);
                    return;
                }

                family = family ?? value;
            }

            if (family != null)
            {
                this.postScriptName = family.Replace(" ", string.Empty);
            }
        }

        private byte[] Table(string tag)
        {
            byte[] data;
            return this.tables.TryGetValue(tag, out data) ? data : null;
        }

        private static string MakeSubsetTag(string name)
        {
            uint hash = TemplateLoader.Fnv1aHash(name);

            char[] tag = new char[6];
            for (int i = 0; i < 6; i++)
            {
                tag[i] = (char)('A' + hash % 26);
                hash /= 26;
            }

            return new string(tag);
        }

        private static string NormalizeName(string name)
        {
            StringBuilder sb = new StringBuilder(name.Length);
            foreach (char c in name.TrimStart('/'))
            {
                if (char.IsLetterOrDigit(c))
                {
                    sb.Append(char.ToLowerInvariant(c));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Indexes the fonts of the usual font folders by their normalized names (family, full and PostScript names
        /// from the name table, and the file name).
        /// </summary>
        private static void ScanSystemFonts()
        {
            List<string> folders = new List<string>
            {
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                "/system/fonts",
                "/usr/share/fonts",
                "/usr/local/share/fonts",
                "/Library/Fonts",
                "/System/Library/Fonts",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library/Fonts"),
            };

            // full and PostScript names first; a family name only names a font no other font is named after
            List<KeyValuePair<string, string>> families = new List<KeyValuePair<string, string>>();
            foreach (string folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    continue;
                }

                string[] files;
                try
                {
                    files = Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories);
                }
                catch (Exception)
                {
                    continue;
                }

                foreach (string file in files)
                {
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    if (extension != ".ttf" && extension != ".otf")
                    {
                        continue;
                    }

                    List<string> familyNames = new List<string>();
                    List<string> names = ReadFontNames(file, familyNames);
                    names.Add(Path.GetFileNameWithoutExtension(file));
                    foreach (string name in names)
                    {
                        string key = NormalizeName(name);
                        if (key.Length > 0)
                        {
                            systemFonts[key] = file;
                        }
                    }

                    foreach (string name in familyNames)
                    {
                        families.Add(new KeyValuePair<string, string>(NormalizeName(name), file));
                    }
                }
            }

            foreach (KeyValuePair<string, string> family in families)
            {
                if (family.Key.Length > 0 && !systemFonts.ContainsKey(family.Key))
                {
                    systemFonts[family.Key] = family.Value;
                }
            }
        }

        /// <summary>
        /// Reads the full and PostScript names (name ids 4 and 6) of a font file, and its family names (id 1) into
        /// familyNames; empty lists when the file cannot be read.
        /// </summary>
        private static List<string> ReadFontNames(string file, List<string> familyNames)
        {
            List<string> names = new List<string>();
            try
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    byte[] header = new byte[12];
                    if (stream.Read(header, 0, 12) != 12)
                    {
                        return names;
                    }

                    int tableCount = U16(header, 4);
                    byte[] directory = new byte[tableCount * 16];
                    if (stream.Read(directory, 0, directory.Length) != directory.Length)
                    {
                        return names;
                    }

                    for (int i = 0; i < tableCount; i++)
                    {
                        if (directory[i * 16] != 'n' || directory[i * 16 + 1] != 'a' || directory[i * 16 + 2] != 'm' || directory[i * 16 + 3] != 'e')
                        {
                            continue;
                        }

                        uint offset = U32(directory, i * 16 + 8);
                        uint length = U32(directory, i * 16 + 12);
                        if (length > 1 << 20)
                        {
                            break;
                        }

                        byte[] table = new byte[length];
                        stream.Seek(offset, SeekOrigin.Begin);
                        if (stream.Read(table, 0, table.Length) != table.Length || table.Length < 6)
                        {
                            break;
                        }

                        int count = U16(table, 2);
                        int storage = U16(table, 4);
                        for (int r = 0; r < count && 6 + r * 12 + 12 <= table.Length; r++)
                        {
                            int p = 6 + r * 12;
                            int platform = U16(table, p);
                            int nameId = U16(table, p + 6);
                            int nameLength = U16(table, p + 8);
                            int nameOffset = storage + U16(table, p + 10);
                            if ((nameId == 1 || nameId == 4 || nameId == 6) && nameOffset + nameLength <= table.Length)
                            {
                                string value = platform == 3 || platform == 0
                                    ? Encoding.BigEndianUnicode.GetString(table, nameOffset, nameLength)
                                    : Encoding.ASCII.GetString(table, nameOffset, nameLength);
                                (nameId == 1 ? familyNames : names).Add(value);
                            }
                        }

                        break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return names;
        }

        private static int U16(byte[] data, int offset)
        {
            return (data[offset] << 8) | data[offset + 1];
        }

        private static short S16(byte[] data, int offset)
        {
            return unchecked((short)((data[offset] << 8) | data[offset + 1]));
        }

        private static uint U32(byte[] data, int offset)
        {
            return (uint)((data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3]);
        }

        private static void WriteU16(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 8);
            data[offset + 1] = (byte)value;
        }

        private static void WriteU32(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }

        private static uint CheckSum(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i += 4)
            {
                uint word = 0;
                for (int j = 0; j < 4; j++)
                {
                    word = (word << 8) | (i + j < data.Length ? data[i + j] : (uint)0);
                }

                sum += word;
            }

            return sum;
        }
    }
}
