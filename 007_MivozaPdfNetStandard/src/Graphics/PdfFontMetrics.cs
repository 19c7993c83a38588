/*
 * Builds and holds the measurements that text layout reads from a font: a fixed set of vertical
 * and horizontal dimensions, plus a width lookup by code. CreateFromFontDictionary reads a font
 * dictionary and takes one of four paths: Type3 fonts; simple fonts with a font descriptor; simple
 * fonts without one, which fall back to the built-in tables in DomainCollection; and composite
 * fonts, read through /DescendantFonts. The first three paths produce a PcitureHelper, which
 * stores widths in an array indexed by code. The composite path produces a ConfigEditor, which
 * stores a sparse map plus a default. Callers then ask GetWidth for a code, which the base type
 * answers with 0.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Fixed after construction: every field is assigned only in a constructor, and the public
    /// properties expose getters only.
    /// </summary>
    public class PdfFontMetrics
    {
        private string name;
        private double ascent;
        private double descent;
        private double leading;
        private double capHeight;
        private double xHeight;
        private double stemV;
        private double stemH;
        private double averageWidth;
        private double maxWidth;
        private PdfStandardRectangle boundingBox;

        /// <summary>
        /// boundingBox must hold at least four numbers. Elements 0 to 3 are passed in that order to
        /// PdfStandardRectangle, and any further elements are ignored. A null or shorter array
        /// throws here.
        /// </summary>
        internal PdfFontMetrics(string name, double ascent, double descent, double leading, double capHeight, double xHeight, double stemV, double stemH, double averageWidth, double maxWidth, double[] boundingBox)
        {
            this.name = name;
            this.ascent = ascent;
            this.descent = descent;
            this.leading = leading;
            this.capHeight = capHeight;
            this.xHeight = xHeight;
            this.stemV = stemV;
            this.stemH = stemH;
            this.averageWidth = averageWidth;
            this.maxWidth = maxWidth;
            this.boundingBox = new PdfStandardRectangle(boundingBox[0], boundingBox[1], boundingBox[2], boundingBox[3]);
        }

        /// <summary>
        /// Copies each of the eleven fields from metrics but none of a subclass's width data. A
        /// PdfFontMetrics created from a PcitureHelper or ConfigEditor therefore answers GetWidth
        /// with 0.
        /// </summary>
        internal PdfFontMetrics(PdfFontMetrics metrics)
        {
            this.name = metrics.name;
            this.ascent = metrics.ascent;
            this.descent = metrics.descent;
            this.leading = metrics.leading;
            this.capHeight = metrics.capHeight;
            this.xHeight = metrics.xHeight;
            this.stemV = metrics.stemV;
            this.stemH = metrics.stemH;
            this.averageWidth = metrics.averageWidth;
            this.maxWidth = metrics.maxWidth;
            this.boundingBox = metrics.boundingBox;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public double Ascent
        {
            get
            {
                return this.ascent;
            }
        }

        public double Descent
        {
            get
            {
                return this.descent;
            }
        }

        public double Leading
        {
            get
            {
                return this.leading;
            }
        }

        public double CapHeight
        {
            get
            {
                return this.capHeight;
            }
        }

        public double XHeight
        {
            get
            {
                return this.xHeight;
            }
        }

        public double StemV
        {
            get
            {
                return this.stemV;
            }
        }

        public double StemH
        {
            get
            {
                return this.stemH;
            }
        }

        public double AverageWidth
        {
            get
            {
                return this.averageWidth;
            }
        }

        public double MaxWidth
        {
            get
            {
                return this.maxWidth;
            }
        }

        public PdfStandardRectangle BoundingBox
        {
            get
            {
                return this.boundingBox;
            }
        }

        /// <summary>
        /// The base answer for any code is 0. PcitureHelper and ConfigEditor override this with
        /// their own width storage, so the metrics built by CreateFromFontDictionary return real
        /// widths through this call.
        /// </summary>
        internal virtual int GetWidth(int code)
        {
            return 0;
        }

        /// <summary>
        /// Returns null when the dictionary has neither /DescendantFonts nor a font descriptor and
        /// its /BaseFont matches no entry of DomainCollection.baseFontNames and none of the alias
        /// cases below. encoding is read only on the table path, for table rows 0 to 7.
        /// </summary>
        internal static PdfFontMetrics CreateFromFontDictionary(PdfCosDictionary fontDictionary, PdfEncoding encoding)
        {
            PdfFontMetrics metrics = null;
            string baseFont = fontDictionary.GetKeyValueAsString("/BaseFont", "");
            // Type3 fonts get no descriptor values here. Ascent and cap height default to 750 and
            // descent to 0, unless a /FontBBox with exactly four elements is present.
            if (fontDictionary.GetKeyValueAsString(Mivoza.Pdf.Core.PdfNames.Subtype, "") == "/Type3")
            {
                double ascent = 750;
                double descent = 0;
                double capHeight = 750;
                PdfCosArray fontBBox = fontDictionary[Mivoza.Pdf.Core.PdfNames.FontBBox] as PdfCosArray;
                if (fontBBox != null && fontBBox.Length == 4)
                {
                    double[] bbox = fontBBox.ToDoubleArray();
                    // Ascent becomes the box height whatever the sign order of the corners. For a
                    // FontBBox of [0 -200 1000 800], |800 - (-200)| = 1000, and cap height takes
                    // the same value.
                    ascent = Math.Abs(bbox[3] - bbox[1]);
                    capHeight = ascent;
                }
                // Only name, ascent, descent and cap height are known here. The other measures are
                // passed as 0, and the bounding box as a fresh four-element array of zeros.
                NetStandard.PcitureHelper type3Metrics = new Mivoza.Pdf.NetStandard.PcitureHelper(baseFont, ascent, descent, 0, capHeight, 0, 0, 0, 0, 0, new double[4]);
                type3Metrics.Widths = new int[256];
                // When /Widths is absent, the widths start from row 8 of
                // DomainCollection.codeWidths. That row is then fitted into the
                // FirstChar..LastChar window exactly like a /Widths array would be.
                int[] widths = Mivoza.Pdf.NetStandard.DomainCollection.codeWidths[8];
                PdfCosArray widthsArray = fontDictionary[Mivoza.Pdf.Core.PdfNames.Widths] as PdfCosArray;
                if (widthsArray != null)
                {
                    widths = widthsArray.ToIntArray();
                }
                // FirstChar and LastChar default to 0 and 255. A font without them therefore maps
                // its widths array from code 0 across the whole 256-code table.
                int firstChar = fontDictionary.GetKeyValueAsInt("/FirstChar", 0);
                int lastChar = fontDictionary.GetKeyValueAsInt("/LastChar", 255);
                // Codes outside FirstChar..LastChar get 500. Inside the window, a code gets
                // widths[code - firstChar], or the last entry once the array runs short. With
                // FirstChar 32, LastChar 126 and /Widths [250 333 408]: code 31 gets 500, code 33
                // gets 333, code 40 gets 408 and code 127 gets 500.
                for (int code = 0; code < type3Metrics.Widths.Length; code++)
                {
                    if (code < firstChar || code > lastChar)
                    {
                        type3Metrics.Widths[code] = 500;
                    }
                    else if (widths.Length != 0)
                    {
                        // Reached only when the widths array is non-empty, so the last-entry
                        // fallback always has an element. With an empty array, in-range codes keep
                        // the 0 the fresh array starts with.
                        type3Metrics.Widths[code] = code - firstChar < widths.Length ? widths[code - firstChar] : widths[widths.Length - 1];
                    }
                }

                metrics = type3Metrics;
            }
            else
            {
                PdfCosDictionary fontDescriptor = null;
                // A /DescendantFonts array marks a composite font. Its first descendant, not the
                // top-level dictionary, supplies the descriptor and the CID widths.
                PdfCosArray descendantFonts = fontDictionary[Mivoza.Pdf.Core.PdfNames.DescendantFonts] as PdfCosArray;
                if (descendantFonts == null)
                {
                    fontDescriptor = fontDictionary[Mivoza.Pdf.Core.PdfNames.FontDescriptor] as PdfCosDictionary;
                    if (fontDescriptor == null)
                    {
                        // Without a font descriptor, the name must belong to a built-in face. It
                        // is first looked up in DomainCollection.baseFontNames. If that fails, the
                        // alternative names in the switch map to fixed table rows.
                        int fontIndex = Array.IndexOf<string>(Mivoza.Pdf.NetStandard.DomainCollection.baseFontNames, baseFont);
                        if (fontIndex == -1)
                        {
                            switch (baseFont)
                            {
                                case "/Arial":
                                    fontIndex = 0;
                                    break;
                                case "/TimesNewRoman":
                                    fontIndex = 4;
                                    break;
                                case "/CourierNew":
                                    fontIndex = 8;
                                    break;
                                case "/CourierNew,Bold":
                                    fontIndex = 9;
                                    break;
                            }
                        }

                        // An unmatched name leaves fontIndex at -1, so metrics stays null.
                        if (fontIndex != -1)
                        {
                            // Every DomainCollection table is read at the same row.
                            // captionPosition becomes ascent, sessionSet descent, addressCache cap
                            // height, childVersion x-height, messageHandle average width and
                            // windowCount the bounding box. Leading, both stems and maximum width
                            // are 0.
                            NetStandard.PcitureHelper standardMetrics = new Mivoza.Pdf.NetStandard.PcitureHelper(baseFont, Mivoza.Pdf.NetStandard.DomainCollection.captionPosition[fontIndex], Mivoza.Pdf.NetStandard.DomainCollection.sessionSet[fontIndex], 0, Mivoza.Pdf.NetStandard.DomainCollection.addressCache[fontIndex], Mivoza.Pdf.NetStandard.DomainCollection.childVersion[fontIndex], 0, 0, Mivoza.Pdf.NetStandard.DomainCollection.messageHandle[fontIndex], 0, Mivoza.Pdf.NetStandard.DomainCollection.windowCount[fontIndex]);
                            // The row is cloned because the loop below overwrites entries. Writing
                            // into the shared table would change it for every later lookup of that
                            // face.
                            standardMetrics.Widths = (int[])Mivoza.Pdf.NetStandard.DomainCollection.codeWidths[fontIndex].Clone();
                            // Rows 0 to 7 are re-keyed through the font's encoding. Each code is
                            // turned into its character, and if the face has a width for that
                            // character, the code takes that width. Codes whose character has no
                            // entry keep the cloned value. Rows 8 and above keep their per-code
                            // table widths unchanged.
                            if (fontIndex >= 0 && fontIndex < 8)
                            {
                                Dictionary<char, int> charWidths = Mivoza.Pdf.NetStandard.DomainCollection.GetCharWidths(fontIndex);
                                for (int code = 0; code < 256; code++)
                                {
                                    // Only the first character a code maps to is used. A null or
                                    // empty result keeps the table width.
                                    char[] chars = encoding.GetCharacters(code);
                                    if (chars != null && chars.Length != 0 && charWidths.ContainsKey(chars[0]))
                                    {
                                        standardMetrics.Widths[code] = charWidths[chars[0]];
                                    }
                                }
                            }

                            metrics = standardMetrics;
                        }
                    }
                    else
                    {
                        // Descriptor values default to 750 ascent, -250 descent and 750 cap height
                        // when the keys are missing.
                        double ascent = fontDescriptor.GetKeyValueAsNumber("/Ascent", 750);
                        double descent = fontDescriptor.GetKeyValueAsNumber("/Descent", -250);
                        double capHeight = fontDescriptor.GetKeyValueAsNumber("/CapHeight", 750);
                        NetStandard.PcitureHelper simpleMetrics = new Mivoza.Pdf.NetStandard.PcitureHelper(baseFont, ascent, descent, 0, capHeight, 0, 0, 0, 0, 0, new double[4]);
                        simpleMetrics.Widths = new int[256];
                        // Without /Widths, this path starts from row 0 of
                        // DomainCollection.codeWidths, unlike the Type3 path, which starts from
                        // row 8.
                        int[] widths = Mivoza.Pdf.NetStandard.DomainCollection.codeWidths[0];
                        PdfCosArray widthsArray = fontDictionary[Mivoza.Pdf.Core.PdfNames.Widths] as PdfCosArray;
                        if (widthsArray != null)
                        {
                            widths = widthsArray.ToIntArray();
                        }
                        int firstChar = fontDictionary.GetKeyValueAsInt("/FirstChar", 0);
                        int lastChar = fontDictionary.GetKeyValueAsInt("/LastChar", 255);
                        // Uses the same windowing as the Type3 path. Out-of-range codes get 500,
                        // and in-range codes read widths[code - firstChar] or, past the array's
                        // end, the last entry.
                        for (int code = 0; code < simpleMetrics.Widths.Length; code++)
                        {
                            if (code < firstChar || code > lastChar)
                            {
                                simpleMetrics.Widths[code] = 500;
                            }
                            else if (widths.Length != 0)
                            {
                                simpleMetrics.Widths[code] = code - firstChar < widths.Length ? widths[code - firstChar] : widths[widths.Length - 1];
                            }
                        }

                        metrics = simpleMetrics;
                    }
                }
                else
                {
                    // From here on, fontDictionary refers to the first descendant. /DW and /W are
                    // read from it, while baseFont keeps the top-level /BaseFont read earlier.
                    fontDictionary = descendantFonts[0] as PdfCosDictionary;
                    fontDescriptor = fontDictionary[Mivoza.Pdf.Core.PdfNames.FontDescriptor] as PdfCosDictionary;
                    double ascent = fontDescriptor.GetKeyValueAsNumber("/Ascent", 750);
                    double descent = fontDescriptor.GetKeyValueAsNumber("/Descent", -250);
                    double capHeight = fontDescriptor.GetKeyValueAsNumber("/CapHeight", 750);
                    NetStandard.ConfigEditor cidMetrics = new Mivoza.Pdf.NetStandard.ConfigEditor(baseFont, ascent, descent, 0, capHeight, 0, 0, 0, 0, 0, new double[4]);
                    // /DW defaults to 1000. It answers GetWidth for every code that /W does not
                    // list.
                    cidMetrics.DefaultWidth = fontDictionary.GetKeyValueAsNumber("/DW", 1000);
                    // /W mixes two forms. One is a start code followed by an array of widths for
                    // consecutive codes. The other is a first code, a last code and a single width
                    // for that range. For [1 [500 600] 10 12 300], codes 1 and 2 get 500 and 600,
                    // and codes 10 to 12 get 300.
                    PdfCosArray widthsArray = fontDictionary[Mivoza.Pdf.Core.PdfNames.W] as PdfCosArray;
                    if (widthsArray != null)
                    {
                        for (int index = 0; index < widthsArray.Length; index++)
                        {
                            // An element that is not a number, where a start code is expected, is
                            // skipped, and the scan moves on by one.
                            PdfCosNumber firstEntry = widthsArray[index] as PdfCosNumber;
                            if (firstEntry != null)
                            {
                                int firstCode = (int)firstEntry.Value;
                                if (index + 1 < widthsArray.Length)
                                {
                                    PdfCosArray widthList = widthsArray[index + 1] as PdfCosArray;
                                    if (widthList != null)
                                    {
                                        double[] widthValues = widthList.ToDoubleArray();
                                        for (int offset = 0; offset < widthValues.Length; offset++)
                                        {
                                            // Stores through the dictionary indexer, so a code
                                            // listed twice keeps the width that appears later in
                                            // /W.
                                            cidMetrics.Widths[firstCode + offset] = widthValues[offset];
                                        }

                                        // Together with the loop increment, this steps past both
                                        // the start code and its array.
                                        index++;
                                    }
                                    else
                                    {
                                        PdfCosNumber lastEntry = widthsArray[index + 1] as PdfCosNumber;
                                        if (lastEntry != null)
                                        {
                                            // A start code followed by a number needs a third,
                                            // numeric element. If it is missing or not a number,
                                            // nothing is stored and the scan resumes at the next
                                            // element.
                                            if (index + 2 < widthsArray.Length)
                                            {
                                                PdfCosNumber widthEntry = widthsArray[index + 2] as PdfCosNumber;
                                                if (widthEntry != null)
                                                {
                                                    int lastCode = (int)lastEntry.Value;
                                                    double width = widthEntry.Value;
                                                    // The range includes lastCode. If lastCode is below
                                                    // firstCode, no code is written.
                                                    for (int code = firstCode; code <= lastCode; code++)
                                                    {
                                                        cidMetrics.Widths[code] = width;
                                                    }

                                                    // Together with the loop increment, this steps over
                                                    // all three elements of the range entry.
                                                    index += 2;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    metrics = cidMetrics;
                }
            }

            return metrics;
        }
    }
}
