/*
 * Represents a TrueType font for PDF output, built either from a font dictionary already in a
 * document or from a raw font stream, and turns text into the bytes written in content streams.
 * Metrics and a flat table of width ranges are derived from the font dictionary by LoadFontMetrics
 * and LoadWidths. When a font program is held in fontFile, glyph lookups and widths come from it
 * instead of the dictionary. Simple fonts (Subtype /TrueType) write escaped literal strings, while
 * other subtypes write two-byte glyph ids as hex strings. AddUsedCharacters and AddUsedGlyphs
 * record glyphs on the font program and append entries to the descendant font's width array for
 * glyphs its scan does not find.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{

    /// <summary>
    /// Width and metric data are loaded once at construction and reused by the measuring and
    /// encoding members below.
    /// </summary>
    public class PdfTrueTypeFont : PdfFont
    {

        /// <summary>
        /// Font program used for glyph lookup, advance widths and dictionary creation. It is null
        /// when the font came from a dictionary without loading its embedded stream; width and
        /// encoding then fall back to dictionary data.
        /// </summary>
        private DiskService fontFile;
        /// <summary>
        /// Flat table of triples (first code, last code, width) built by LoadWidths. It is read
        /// only by GetCharacterWidth, and only when fontFile is null.
        /// </summary>
        private ushort[] widths;
        /// <summary>
        /// When true, AddUsedCharacters also passes the source text to the font program along with
        /// the glyph ids. Both the dictionary path and the stream path set it to true.
        /// </summary>
        protected bool enableTextCopy;
        /// <summary>
        /// Starts true for fonts built from a stream. The Subset setter acts only while this is
        /// true.
        /// </summary>
        private bool subset;
        private string fontName;

        /// <summary>
        /// Wraps an existing font dictionary. The font name is the embedded program's PostScript
        /// name when loadFontFile is true and a FontFile2 stream exists, and otherwise comes from
        /// /BaseFont.
        /// </summary>
        internal PdfTrueTypeFont(PdfCosDictionary fontDictionary, bool loadFontFile)
        {
            FontDictionary = fontDictionary;
            PdfCosDictionary fontDescriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (fontDescriptor != null)
            {
                PdfCosStream fontStream = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;
                if (fontStream != null && loadFontFile)
                {
                    fontFile = new EditorTable(fontStream.DecodedStream);
                    fontName = fontFile.PostScriptName;
                }
                else
                {
                    // The leading slash is removed and any prefix up to '+' is dropped. For
                    // example, /ABCDEF+Arial becomes Arial.
                    fontName = fontDictionary.GetKeyValueAsString("/BaseFont", "/").Substring(1);
                    int plusIndex = fontName.IndexOf("+");
                    if (plusIndex != -1)
                    {
                        fontName = fontName.Substring(plusIndex + 1);
                    }
                }
            }
            // Encoding may be a name, or a dictionary whose BaseEncoding holds the name. With
            // neither, an empty name is passed to PdfEncoding.FromName.
            PdfCosName encodingName = fontDictionary[PdfNames.Encoding] as PdfCosName;
            if (encodingName == null)
            {
                PdfCosDictionary encodingDictionary = fontDictionary[PdfNames.Encoding] as PdfCosDictionary;
                if (encodingDictionary != null)
                {
                    encodingName = encodingDictionary[PdfNames.BaseEncoding] as PdfCosName;
                }
            }
            string encodingValue = encodingName != null ? encodingName.Value : "";
            encoding = PdfEncoding.FromName(encodingValue);
            enableTextCopy = true;
            // FontDictionary and encoding are already set at this point, which LoadFontMetrics
            // needs because it reads both widths and descriptor values from the dictionary.
            LoadFontMetrics();
        }
        /// <summary>
        /// Delegates with secondFlag false. Both flags reach CreateFontDictionary unchanged through
        /// InitializeFont.
        /// </summary>
        internal PdfTrueTypeFont(Stream stream, double size, bool firstFlag) : this(stream, size, firstFlag, false)
        {
        }
        internal PdfTrueTypeFont(Stream stream, double size, bool firstFlag, bool secondFlag)
        {
            Size = size;
            fontFile = new EditorTable(stream);
            InitializeFont(firstFlag, secondFlag);
        }
        /// <summary>
        /// Takes the source's font program, dictionary, metrics and encoding references. It does
        /// not set widths, fontName, subset or enableTextCopy, so without a program
        /// GetCharacterWidth finds no table and returns 1000, and Name is null.
        /// </summary>
        internal PdfTrueTypeFont(PdfTrueTypeFont font)
        {
            Size = font.Size;
            fontFile = font.FontFile;
            FontDictionary = font.FontDictionary;
            fontMetrics = font.fontMetrics;
            encoding = font.Encoding;
        }
        /// <summary>
        /// FontIndex is assigned before InitializeFont calls ReadFont, so the index is in place
        /// when the program is read.
        /// </summary>
        internal PdfTrueTypeFont(Stream stream, int fontIndex, double size, bool firstFlag, bool secondFlag)
        {
            Size = size;
            fontFile = new EditorTable(stream);
            (fontFile as EditorTable).FontIndex = fontIndex;
            InitializeFont(firstFlag, secondFlag);
        }

        internal DiskService FontFile
        {
            get
            {
                return fontFile;
            }
            set
            {
                fontFile = value;
            }
        }
        /// <summary>
        /// Setting false while subset is true turns subsetting off on the font program and rewrites
        /// /BaseFont and /Name without the prefix before '+'. For example, /ABCDEF+Arial becomes
        /// /Arial. While subset is already false, any assignment is ignored.
        /// </summary>
        internal bool Subset
        {
            get
            {
                return subset;
            }
            set
            {
                if (subset)
                {
                    subset = value;
                    fontFile.Subset = subset;
                    if (!subset)
                    {
                        string baseFont = FontDictionary.GetKeyValueAsString("/BaseFont", "");
                        int plusIndex = baseFont.IndexOf("+");
                        if (plusIndex >= 0)
                        {
                            baseFont = "/" + baseFont.Substring(plusIndex + 1);
                        }
                        FontDictionary[PdfNames.BaseFont] = new PdfCosName(baseFont);
                        FontDictionary[PdfNames.Name] = new PdfCosName(baseFont);
                    }
                }
            }
        }

        /// <summary>
        /// Reads /Ascent from the simple font's descriptor or from the first descendant font's
        /// descriptor. A missing or negative value falls back to /CapHeight, then to 750. The
        /// result is scaled from 1000-unit space to Size; for example, Ascent 900 at Size 12 gives
        /// 10.8.
        /// </summary>
        internal override double Ascent
        {
            get
            {
                double ascent = 750.0;
                PdfCosDictionary fontDescriptor = null;
                if (IsSimpleFont)
                {
                    fontDescriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
                }
                else
                {
                    fontDescriptor = (FontDictionary[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary;
                    fontDescriptor = fontDescriptor[PdfNames.FontDescriptor] as PdfCosDictionary;
                }
                ascent = fontDescriptor.GetKeyValueAsNumber("/Ascent", -1.0);
                if (ascent < 0.0)
                {
                    ascent = fontDescriptor.GetKeyValueAsNumber("/CapHeight", -1.0);
                    if (ascent < 0.0)
                    {
                        ascent = 750.0;
                    }
                }
                return Size * ascent / 1000.0;
            }
        }
        /// <summary>
        /// Uses Size unless ascent plus the absolute descent exceeds 1000 units. For example,
        /// ascent 905 and descent -212 give 1117, so at Size 10 the height is 11.17.
        /// </summary>
        internal override double LineHeight
        {
            get
            {
                double height = Size;
                double extent = fontMetrics.Ascent + System.Math.Abs(fontMetrics.Descent);
                if (extent > 1000.0)
                {
                    height = extent / 1000d * Size;
                }
                return height;
            }
        }
        /// <summary>
        /// Only the /TrueType subtype counts as simple. Any other subtype takes the glyph-id paths
        /// below.
        /// </summary>
        internal override bool IsSimpleFont
        {
            get
            {
                return FontDictionary.GetKeyValueAsString("/Subtype", "") == "/TrueType";
            }
        }
        public string Name
        {
            get
            {
                return fontName;
            }
        }

        /// <summary>
        /// Order matters here. ReadFont must run before PostScriptName and CreateFontDictionary are
        /// used, and the dictionary must exist before LoadFontMetrics reads from it.
        /// </summary>
        private void InitializeFont(bool firstFlag, bool secondFlag)
        {
            subset = true;
            enableTextCopy = true;
            encoding = NetworkToken.Instance;
            fontFile.ReadFont();
            fontName = fontFile.PostScriptName;
            FontDictionary = fontFile.CreateFontDictionary(firstFlag, secondFlag);
            LoadFontMetrics();
        }
        /// <summary>
        /// Looks for the descriptor on the font itself, then on the first descendant font. When
        /// neither exists, fontMetrics is left unchanged, though the width table is still rebuilt.
        /// </summary>
        private void LoadFontMetrics()
        {
            LoadWidths();
            PdfCosDictionary fontDescriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (fontDescriptor == null)
            {
                PdfCosArray descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
                if (descendantFonts != null)
                {
                    PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
                    if (descendantFont != null)
                    {
                        fontDescriptor = descendantFont[PdfNames.FontDescriptor] as PdfCosDictionary;
                    }
                }
            }
            if (fontDescriptor != null)
            {
                // The /FontName value is stripped of its leading slash and then unescaped, so a
                // missing key gives an empty name.
                string name = StubType.UnescapeName(fontDescriptor.GetKeyValueAsString("/FontName", "/").Substring(1));
                PdfCosArray boundingBox = fontDescriptor[PdfNames.FontBBox] as PdfCosArray;
                if (boundingBox == null)
                {
                    // A missing FontBBox becomes four zeros, so the metrics always receive a
                    // four-element box.
                    boundingBox = new PdfCosArray(new double[4]);
                }
                // Each missing numeric entry defaults to 0.
                double ascent = fontDescriptor.GetKeyValueAsNumber("/Ascent", 0.0);
                double descent = fontDescriptor.GetKeyValueAsNumber("/Descent", 0.0);
                double leading = fontDescriptor.GetKeyValueAsNumber("/Leading", 0.0);
                double capHeight = fontDescriptor.GetKeyValueAsNumber("/CapHeight", 0.0);
                double xHeight = fontDescriptor.GetKeyValueAsNumber("/XHeight", 0.0);
                double stemV = fontDescriptor.GetKeyValueAsNumber("/StemV", 0.0);
                double stemH = fontDescriptor.GetKeyValueAsNumber("/StemH", 0.0);
                double avgWidth = fontDescriptor.GetKeyValueAsNumber("/AvgWidth", 0.0);
                double maxWidth = fontDescriptor.GetKeyValueAsNumber("/MaxWidth", 0.0);
                fontMetrics = new PdfFontMetrics(name, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, boundingBox.ToDoubleArray());
            }
        }
        /// <summary>
        /// Normalizes the width layouts into one triple table. Simple fonts use /Widths counted
        /// from /FirstChar. Otherwise the descendant font's width array is used, or, if only a
        /// default width exists, a single range from 0 to 65535 with that width. With none of these
        /// the table is empty.
        /// </summary>
        private void LoadWidths()
        {
            List<ushort> ranges = new List<ushort>();
            PdfCosArray cidWidths = null;
            PdfCosNumber defaultWidth = null;
            PdfCosArray simpleWidths = FontDictionary[PdfNames.Widths] as PdfCosArray;
            if (simpleWidths == null)
            {
                PdfCosArray descendantFonts = FontDictionary[PdfNames.DescendantFonts] as PdfCosArray;
                if (descendantFonts != null)
                {
                    PdfCosDictionary descendantFont = descendantFonts[0] as PdfCosDictionary;
                    if (descendantFont != null)
                    {
                        cidWidths = descendantFont[PdfNames.W] as PdfCosArray;
                        defaultWidth = descendantFont[PdfNames.DW] as PdfCosNumber;
                    }
                }
            }
            // Each entry becomes a one-code range, and widths are truncated to ushort. For
            // example, FirstChar 32 with Widths [250 333.6] gives {32,32,250, 33,33,333}.
            if (simpleWidths != null)
            {
                int code = FontDictionary.GetKeyValueAsInt("/FirstChar", 0);
                for (int index = 0; index < simpleWidths.Length; index++)
                {
                    double width = simpleWidths.GetElementAsNumber(index);
                    ranges.Add((ushort)code);
                    ranges.Add((ushort)code);
                    ranges.Add((ushort)width);
                    code++;
                }
            }
            else if (cidWidths != null)
            {
                ushort first;
                ushort last;
                ushort width;
                ushort offset;
                int count;
                int widthCount;
                PdfCosArray widthList = null;
                count = cidWidths.Length;
                int index = 0;
                // Each entry is either a first code followed by an array of consecutive widths,
                // which uses two elements, or first, last and one width for the whole range, which
                // uses three. For example, [10 [500 600] 20 25 300] gives {10,10,500, 11,11,600,
                // 20,25,300}.
                while (index < count)
                {
                    first = (ushort)cidWidths.GetElementAsNumber(index);
                    widthList = cidWidths[index + 1] as PdfCosArray;
                    if (widthList != null)
                    {
                        widthCount = widthList.Length;
                        for (offset = 0; offset < widthCount; offset++)
                        {
                            width = (ushort)widthList.GetElementAsNumber(offset);
                            ranges.Add((ushort)(first + offset));
                            ranges.Add((ushort)(first + offset));
                            ranges.Add(width);
                        }
                        index += 2;
                    }
                    else
                    {
                        last = (ushort)cidWidths.GetElementAsNumber(index + 1);
                        width = (ushort)cidWidths.GetElementAsNumber(index + 2);
                        ranges.Add(first);
                        ranges.Add(last);
                        ranges.Add(width);
                        index += 3;
                    }
                }
            }
            else if (defaultWidth != null)
            {
                ranges.Add((ushort)0);
                ranges.Add((ushort)65535);
                ranges.Add((ushort)(defaultWidth.Value));
            }
            widths = ranges.ToArray();
        }
        /// <summary>
        /// Makes sure a font program is available, loading it from the embedded FontFile2 stream or
        /// else from an installed system font found by FontName. It then returns a new font whose
        /// dictionary is regenerated from that program with both flags true. If no program can be
        /// found, this same instance is returned.
        /// </summary>
        internal PdfTrueTypeFont CreateEmbeddedFont()
        {
            PdfTrueTypeFont font = this;
            // Only a font without a program goes through loading. The loaded program is stored on
            // this instance too, so later calls skip this step.
            if (fontFile == null)
            {
                PdfCosDictionary fontDescriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
                if (fontDescriptor != null)
                {
                    PdfCosStream fontStream = fontDescriptor[PdfNames.FontFile2] as PdfCosStream;
                    if (fontStream != null)
                    {
                        fontFile = new EditorTable(fontStream.DecodedStream);
                        fontFile.ReadFont();
                    }
                    else
                    {
                        Stream stream = DiskService.OpenSystemFont(FontName, 0);
                        if (stream != null)
                        {
                            fontFile = new EditorTable(stream);
                            fontFile.ReadFont();
                            stream = null;
                        }
                    }
                }
            }
            if (fontFile != null)
            {
                // The new font starts from the current dictionary without loading its stream. Its
                // dictionary is then replaced by one built from the program, and its metrics are
                // reloaded from that dictionary.
                font = new PdfTrueTypeFont(FontDictionary, false);
                font.FontFile = fontFile;
                font.FontDictionary = fontFile.CreateFontDictionary(true, true);
                font.Size = Size;
                font.LoadFontMetrics();
            }
            return font;
        }
        /// <summary>
        /// Simple fonts yield the escaped text's bytes. Fonts with a program yield two bytes per
        /// UTF-16 unit, high byte first; for example, glyph 0x0123 becomes 0x01 0x23. Characters
        /// with no glyph leave their two bytes as zero. Without a program, the encoding handles the
        /// text.
        /// </summary>
        public override byte[] EncodeString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            byte[] result = null;
            if (IsSimpleFont)
            {
                text = EscapeText(text);
                result = NetworkToken.Instance.Encode(text);
            }
            else if (fontFile != null)
            {
                result = new byte[text.Length * 2];
                for (int index = 0; index < text.Length; index++)
                {
                    int glyph = fontFile.GetGlyph((int)(text[index]));
                    if (glyph >= 0)
                    {
                        result[2 * index] = (byte)((glyph >> 8) & 0xff);
                        result[2 * index + 1] = (byte)(glyph & 0xff);
                    }
                }
            }
            else
            {
                result = encoding.Encode(text);
            }
            return result;
        }
        /// <summary>
        /// Produces the string operand for a content stream. Simple fonts get a parenthesized
        /// escaped literal, and other fonts get a hex string.
        /// </summary>
        internal override byte[] EncodeText(string text)
        {
            byte[] result = null;
            if (IsSimpleFont)
            {
                text = "(" + EscapeText(text) + ")";
                result = encoding.Encode(text);
            }
            else
            {
                StringBuilder hexString = new StringBuilder("<");
                if (fontFile != null)
                {
                    for (int index = 0; index < text.Length; index++)
                    {
                        int glyph = fontFile.GetGlyph((int)text[index]);
                        if (glyph >= 0)
                        {
                            // A character without a glyph is skipped here, unlike in EncodeString,
                            // which writes zeros in its place. For example, glyph 291 appends
                            // 0123.
                            hexString.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (glyph >> 8) & 0xff, glyph & 0xff);
                        }
                    }
                }
                else
                {
                    // Without a program, each byte from the encoding becomes two hex digits.
                    result = encoding.Encode(text);
                    for (int index = 0; index < result.Length; index++)
                    {
                        hexString.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}", result[index]);
                    }
                }
                hexString.Append(">");
                result = NetworkToken.Instance.Encode(hexString.ToString());
            }
            return result;
        }
        /// <summary>
        /// Writes already-resolved glyph ids as four hex digits each and skips negative ids. For
        /// example, {3, -1, 258} gives &lt;00030102&gt;.
        /// </summary>
        internal byte[] EncodeGlyphs(int[] glyphs)
        {
            StringBuilder hexString = new StringBuilder("<");
            for (int index = 0; index < glyphs.Length; index++)
            {
                int glyph = glyphs[index];
                if (glyph >= 0)
                {
                    hexString.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (glyph >> 8) & 0xff, glyph & 0xff);
                }
            }
            hexString.Append(">");
            return NetworkToken.Instance.Encode(hexString.ToString());
        }
        /// <summary>
        /// For non-simple fonts, spreads the width left over after GetTextWidth evenly across the
        /// spaces. Before each space it closes the hex string, inserts an adjustment in thousandths
        /// of text space, and reopens the string.
        /// </summary>
        internal override byte[] EncodeJustifiedText(string text, double width)
        {
            byte[] result = null;
            if (IsSimpleFont)
            {
                result = base.EncodeJustifiedText(text, width);
            }
            else
            {
                int spaceCount = 0;
                for (int index = 0; index < text.Length; index++)
                {
                    if (text[index] == ' ')
                    {
                        spaceCount++;
                    }
                }
                string spacing = "";
                if (spaceCount > 0)
                {
                    // For example, width 200, text width 180, 4 spaces and Size 10 give
                    // 1000*20/4/10 = 500, so each space is preceded by >-500<.
                    double adjustment = 1000.0 * (width - GetTextWidth(text)) / spaceCount / Size;
                    spacing = string.Format(CultureInfo.InvariantCulture, ">-{0:0.######}<", adjustment);
                }
                StringBuilder hexString = new StringBuilder("<");
                for (int index = 0; index < text.Length; index++)
                {
                    if (text[index] == ' ')
                    {
                        hexString.Append(spacing);
                    }
                    // Without a program, each character is encoded on its own and written as hex
                    // bytes.
                    if (fontFile == null)
                    {
                        byte[] encoded = encoding.Encode(text[index].ToString());
                        for (int position = 0; position < encoded.Length; position++)
                        {
                            hexString.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}", encoded[position]);
                        }
                        continue;
                    }
                    int glyph = fontFile.GetGlyph((int)text[index]);
                    // Unmapped characters are written as glyph 0, so the hex string keeps one
                    // entry per character.
                    if (glyph == -1)
                    {
                        glyph = 0;
                    }
                    hexString.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}{1:X02}", (glyph >> 8) & 0xff, glyph & 0xff);
                }
                hexString.Append(">");
                result = NetworkToken.Instance.Encode(hexString.ToString());
            }
            return result;
        }
        /// <summary>
        /// Requires a font program, because the glyphs are recorded on it first. For non-simple
        /// fonts, each non-negative glyph is then looked up in the first descendant font's width
        /// array, and the glyph is appended with a one-element width array when the scan does not
        /// find it.
        /// </summary>
        internal void AddUsedGlyphs(int[] glyphs)
        {
            fontFile.AddUsedGlyphs(glyphs);
            if (!IsSimpleFont)
            {
                PdfCosArray widthArray = ((FontDictionary[PdfNames.DescendantFonts] as PdfCosArray)[0] as PdfCosDictionary)[PdfNames.W] as PdfCosArray;
                for (int index = 0; index < glyphs.Length; index++)
                {
                    bool found = false;
                    int glyph = glyphs[index];
                    if (glyph >= 0)
                    {
                        int position = 0;
                        // An entry of first, last and a number matches glyphs in the inclusive
                        // range. An entry of first followed by an array matches glyphs from first
                        // up to first plus the array length minus one; for example, 10 [500 600]
                        // covers glyphs 10 and 11.
                        while (position < widthArray.Length)
                        {
                            double first = widthArray.GetElementAsNumber(position);
                            PdfCosNumber lastNumber = widthArray.GetElement(position + 1) as PdfCosNumber;
                            if (lastNumber != null)
                            {
                                double last = lastNumber.Value;
                                if (first <= glyph && glyph <= last)
                                {
                                    found = true;
                                    break;
                                }
                                position += 2;
                            }
                            else
                            {
                                PdfCosArray widthList = widthArray[position + 1] as PdfCosArray;
                                if (widthList != null)
                                {
                                    if (first <= glyph && glyph < first + widthList.Length)
                                    {
                                        found = true;
                                        break;
                                    }
                                    position++;
                                }
                            }
                            position++;
                        }
                        if (!found)
                        {
                            // The width comes from the program. For example, glyph 36 with width
                            // 667 appends 36 [667].
                            double width = fontFile.GetGlyphWidth(glyph);
                            PdfCosArray newWidths = new PdfCosArray(new double[] { width });
                            widthArray.Add(new PdfCosNumber((double)glyph));
                            widthArray.Add(newWidths);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps each character to a glyph, drops unmapped characters and records the rest through
        /// AddUsedGlyphs. Nothing happens without a program.
        /// </summary>
        internal override void AddUsedCharacters(string text)
        {
            if (fontFile != null)
            {
                List<int> glyphs = new List<int>();
                for (int index = 0; index < text.Length; index++)
                {
                    int glyph = fontFile.GetGlyph((int)text[index]);
                    if (glyph >= 0)
                    {
                        glyphs.Add(glyph);
                    }
                }
                AddUsedGlyphs(glyphs.ToArray());
                if (enableTextCopy)
                {
                    fontFile.AddUsedGlyphs(text);
                }
            }
        }
        /// <summary>
        /// Returns 0 when there is no font program.
        /// </summary>
        internal ushort GetGlyphAdvanceWidth(int glyph)
        {
            ushort width = 0;
            if (fontFile != null)
            {
                width = fontFile.GetAdvanceWidth(glyph);
            }
            return width;
        }
        /// <summary>
        /// Sums per-glyph advances in the program's units. For example, advances 500, 250 and 500
        /// give 1250, and an empty array gives 0.
        /// </summary>
        internal int GetTotalAdvanceWidth(int[] glyphs)
        {
            int total = 0;
            for (int index = 0; index < glyphs.Length; index++)
            {
                total += GetGlyphAdvanceWidth(glyphs[index]);
            }
            return total;
        }
        /// <summary>
        /// Uses the same lookup as GetGlyphAdvanceWidth, returned as an int.
        /// </summary>
        public int GetGlyphEmWidth(int glyph)
        {
            int width = 0;
            if (fontFile != null)
            {
                width = fontFile.GetAdvanceWidth(glyph);
            }
            return width;
        }
        /// <summary>
        /// Feeds the characters through AddUsedCharacters, so nothing is recorded when there is no
        /// program.
        /// </summary>
        public void UpdateCharsSubset(char[] chars)
        {
            string text = new string(chars);
            AddUsedCharacters(text);
        }
        /// <summary>
        /// Passes straight to AddUsedGlyphs, which requires a font program.
        /// </summary>
        public void UpdateGlyphsSubset(int[] glyphs)
        {
            AddUsedGlyphs(glyphs);
        }
        /// <summary>
        /// With a program, the width is that of the glyph the program maps the character to.
        /// </summary>
        internal override double GetCharacterWidth(char character)
        {
            double width = 0.0;
            if (fontFile != null)
            {
                int glyph = fontFile.GetGlyph((int)character);
                width = fontFile.GetGlyphWidth(glyph);
            }
            else
            {
                if (widths != null)
                {
                    for (int index = 0; index < widths.Length; index += 3)
                    {
                        // The first triple whose range contains the code wins, and no match or a
                        // zero width gives 1000. For example, with {32,32,250}, a space yields 250
                        // and 'A' yields 1000.
                        if (character >= widths[index] && character <= widths[index + 1])
                        {
                            width = widths[index + 2];
                            break;
                        }
                    }
                }
                if (width == 0.0)
                {
                    width = 1000.0;
                }
            }
            return width;
        }
    }
}
