/*
 * Builds a Type 1 simple font for PDF output in one of two ways. From metric and font-program
 * streams, it parses AFM or PFM metrics into a ToolboxScope, fills a 256-entry width table and a
 * font dictionary with descriptor, and can embed the font file. From an existing font dictionary,
 * it rebuilds the width table from Widths, FirstChar and LastChar and takes the encoding from the
 * Encoding entry. Both constructors end by calling LoadFontMetrics, which reads the descriptor
 * back from FontDictionary. That is why FontDictionary must be assigned first.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfType1Font : PdfFont
    {
        /// <summary>
        /// Width per one-byte character code 0..255, indexed by the encoded byte in
        /// GetCharacterWidth. Stays null when a wrapped dictionary has no Widths array, and every
        /// width then reads as 0.
        /// </summary>
        private double[] urlHandle;

        #region Constructors

        /// <summary>
        /// keywordsList picks the metrics parser (true for AFM, false for PFM); colorLength is the
        /// font program, used only when childData is true; filterDisposed becomes Size. A malformed
        /// AFM stream throws from ReadMetrics before any dictionary is built.
        /// </summary>
        internal PdfType1Font(Stream propStoreID, bool keywordsList, Stream colorLength, double filterDisposed, bool childData)
        {
            Size = filterDisposed;

            ToolboxScope fontMetrics;
            if (keywordsList)
            {
                fontMetrics = DeploymentStack.ReadMetrics(propStoreID);
            }
            else
            {
                // The PFM path goes through an Emulator instance instead of the static AFM reader;
                // both yield a ToolboxScope.
                Emulator application = new Emulator("");
                fontMetrics = application.ReadMetrics(propStoreID);
            }

            // Passing null makes CreateFontDictionary omit the FontFile entry, so the font is
            // referenced by name only.
            Stream fileStream = childData ? colorLength : null;
            FontDictionary = CreateFontDictionary(fontMetrics, fileStream);

            // The same NetworkToken instance is used by GetCharacterWidth, so encoded bytes and
            // width-table indexes agree.
            encoding = NetworkToken.Instance;

            LoadFontMetrics();
        }

        internal PdfType1Font (PdfCosDictionary propStoreID)
        {
            FontDictionary = propStoreID;

            // First and Last chars will be 0 and 255 by default,
            // even if Widths array is not provided.
            PdfCosArray widths = propStoreID[PdfNames.Widths] as PdfCosArray;
            if (widths != null)
            {
                double[] direct = widths.ToDoubleArray();
                int offset = propStoreID.GetKeyValueAsInt("/FirstChar", 0);
                int last = propStoreID.GetKeyValueAsInt("/LastChar", 255);

                urlHandle = new double[256];
                // The loop stops at whichever ends first: LastChar, the 256-slot table, or the
                // Widths array. Example: FirstChar 32, LastChar 126 and 95 widths fill codes
                // 32..126 from direct[0..94]; other codes stay 0.
                for (int i = offset; i <= last && i < urlHandle.Length && i - offset < direct.Length; i++)
                {
                    urlHandle[i] = direct[i - offset];
                }
            }

            encoding = PdfEncoding.FromEncodingEntry(propStoreID[PdfNames.Encoding]);

            LoadFontMetrics();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a Type1 font object from AFM metrics.
        /// </summary>
        /// <param name="metricsStream">The AFM metrics stream.</param>
        /// <param name="fontStream">The Type1 font file stream.</param>
        /// <param name="size">The size of font.</param>
        /// <param name="embed">The value that specifies wether to embed font in the PDF document.</param>
        /// <returns>The Type1 font object</returns>
        public static PdfType1Font CreateWithAfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
        {
            // true routes to the AFM parser in the internal constructor.
            return new PdfType1Font(metricsStream, true, fontStream, size, embed);
        }

        /// <summary>
        /// Create a Type1 font object from PFM metrics.
        /// </summary>
        /// <param name="metricsStream">The PFM metrics stream.</param>
        /// <param name="fontStream">The Type1 font file stream.</param>
        /// <param name="size">The size of font.</param>
        /// <param name="embed">The value that specifies wether to embed font in the PDF document.</param>
        /// <returns>The Type1 font object</returns>
        public static PdfType1Font CreateWithPfmMetrics(Stream metricsStream, Stream fontStream, double size, bool embed)
        {
            // false routes to the PFM parser in the internal constructor.
            return new PdfType1Font(metricsStream, false, fontStream, size, embed);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Create a Type1 font dictionary.
        /// </summary>
        /// <param name="propStoreID">The font metrics object.</param>
        /// <param name="keywordsList">The Type1 font stream.</param>
        /// <returns>The Type1 font dictionary.</returns>
        private PdfCosDictionaryContainer CreateFontDictionary(ToolboxScope propStoreID, Stream keywordsList)
        {
            // Every code 0..255 gets a width. Codes the AFM did not list fall back to SpaceWidth,
            // which the AFM parser sets to the width of code 32. For example, if code 200 is
            // absent and code 32 is 250 wide, slot 200 becomes 250.
            urlHandle = new double[256];
            for (int i = 0; i < 256; i++)
            {
                if (propStoreID.CharWidths.ContainsKey(i))
                {
                    urlHandle[i] = propStoreID.CharWidths[i];
                }
                else
                {
                    urlHandle[i] = propStoreID.SpaceWidth;
                }
            }

            // Create font descriptor.
            PdfCosDictionaryContainer fontDescriptor = new PdfCosDictionaryContainer();
            fontDescriptor[PdfNames.Type] = PdfNames.FontDescriptor;
            // Names are escaped and given a leading slash; LoadFontMetrics reverses this with
            // Substring(1) and UnescapeName.
            fontDescriptor[PdfNames.FontName] = new PdfCosName("/" + StubType.EscapeName(propStoreID.FontName));
            fontDescriptor[PdfNames.CapHeight] = new PdfCosNumber(propStoreID.CapHeight);
            fontDescriptor[PdfNames.Ascent] = new PdfCosNumber(propStoreID.Ascender);
            fontDescriptor[PdfNames.Descent] = new PdfCosNumber(propStoreID.Descender);
            fontDescriptor[PdfNames.ItalicAngle] = new PdfCosNumber(propStoreID.ItalicAngle);
            fontDescriptor[PdfNames.StemV] = new PdfCosNumber(propStoreID.StdVW);
            fontDescriptor[PdfNames.FontBBox] = new PdfCosArray(propStoreID.FontBBox);
            // Flags is computed from pitch, encoding scheme, italic angle, name and weight; see
            // ToolboxScope.Flags.
            fontDescriptor[PdfNames.Flags] = new PdfCosNumber(propStoreID.Flags);

            if (keywordsList != null)
            {
                int[] fragmentSizes = new int[3];

                // Returns the three segment bodies concatenated without their headers, plus the
                // three lengths read from the segment headers.
                PdfBlockStream pfbStream = ToolbarScope.ReadPfbSegments(keywordsList, out fragmentSizes);

                // embed font file in flate encoded stream
                PdfCosStream fontFileStream = new PdfCosStream();
                // Only the compressed copy is kept, so the uncompressed block stream is disposed
                // right after encoding.
                fontFileStream.InternalStream = LineType.FlateEncode(pfbStream);
                pfbStream.Dispose();
                pfbStream = null;
                fontFileStream[PdfNames.Filter] = PdfNames.FlateDecode;

                // Length1..Length3 carry the per-segment lengths so a reader can split the decoded
                // program back into its parts.
                fontFileStream[PdfNames.Length1] = new PdfCosNumber(fragmentSizes[0]);
                fontFileStream[PdfNames.Length2] = new PdfCosNumber(fragmentSizes[1]);
                fontFileStream[PdfNames.Length3] = new PdfCosNumber(fragmentSizes[2]);

                fontDescriptor[PdfNames.FontFile] = fontFileStream;
            }

            // Create font dictionary.
            PdfCosDictionaryContainer fontDictionary = new PdfCosDictionaryContainer();
            fontDictionary[PdfNames.Type] = PdfNames.Font;
            fontDictionary[PdfNames.Subtype] = PdfNames.Type1;
            fontDictionary[PdfNames.BaseFont] = new PdfCosName("/" + StubType.EscapeName(propStoreID.FontName));
            fontDictionary[PdfNames.Name] = new PdfCosName("/" + StubType.EscapeName(propStoreID.FontName));
            // The dictionary always declares codes 0..255, matching the 256-entry width array
            // built above.
            fontDictionary[PdfNames.Encoding] = PdfNames.WinAnsiEncoding;
            fontDictionary[PdfNames.FirstChar] = new PdfCosNumber(0);
            fontDictionary[PdfNames.LastChar] = new PdfCosNumber(255);
            PdfCosArray widths = new PdfCosArray(urlHandle);
            fontDictionary[PdfNames.Widths] = widths;
            fontDictionary[PdfNames.FontDescriptor] = fontDescriptor;

            return fontDictionary;
        }

        /// <summary>
        /// Fills fontMetrics from the descriptor's entries. If there is no descriptor dictionary,
        /// fontMetrics is left as it was.
        /// </summary>
        private void LoadFontMetrics()
        {
            PdfCosDictionary fontDescriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;
            if (fontDescriptor != null)
            {
                // A missing FontName defaults to "/", which becomes an empty name after the slash
                // is stripped.
                string fontName = StubType.UnescapeName(fontDescriptor.GetKeyValueAsString("/FontName", "/").Substring(1));
                PdfCosArray fontBBox = fontDescriptor[PdfNames.FontBBox] as PdfCosArray;
                if (fontBBox == null)
                {
                    fontBBox = new PdfCosArray(new double[4]);
                }
                // If missing, use the default value of 0.
                double ascent = fontDescriptor.GetKeyValueAsNumber("/Ascent", 0);
                double descent = fontDescriptor.GetKeyValueAsNumber("/Descent", 0);
                double leading = fontDescriptor.GetKeyValueAsNumber("/Leading", 0);
                double capHeight = fontDescriptor.GetKeyValueAsNumber("/CapHeight", 0);
                double xHeight = fontDescriptor.GetKeyValueAsNumber("/XHeight", 0);
                double stemV = fontDescriptor.GetKeyValueAsNumber("/StemV", 0);
                double stemH = fontDescriptor.GetKeyValueAsNumber("/StemH", 0);
                double avgWidth = fontDescriptor.GetKeyValueAsNumber("/AvgWidth", 0);
                double maxWidth = fontDescriptor.GetKeyValueAsNumber("/MaxWidth", 0);

                fontMetrics = new PdfFontMetrics(
                        fontName,
                        ascent,
                        descent,
                        leading,
                        capHeight,
                        xHeight,
                        stemV,
                        stemH,
                        avgWidth,
                        maxWidth,
                        fontBBox.ToDoubleArray());
            }
        }

        #endregion

        #region Internal Properties

        internal override double Ascent
        {
            get
            {
                double capitalHeight = 750.0;

                // PDF 1.7 Reference: Table 5.9 Entries common to all font descriptors
                // The height for uppercase "H" characters (measured from the baseline).
                // If capHeight is not defined use Ascent instead.
                PdfCosDictionary descriptor = FontDictionary[PdfNames.FontDescriptor] as PdfCosDictionary;

                capitalHeight = descriptor != null ? descriptor.GetKeyValueAsNumber("/CapHeight", -1) : -1;

                // Only negative values count as missing, so a CapHeight of 0 is used as is. A
                // negative or absent CapHeight falls back to Ascent, then to 750.
                if (capitalHeight < 0.0)
                {
                    capitalHeight = descriptor != null ? descriptor.GetKeyValueAsNumber("/Ascent", -1) : -1;
                    if (capitalHeight < 0.0)
                    {
                        capitalHeight = 750.0;
                    }
                }

                // Descriptor values are in thousandths of the font size. Example: Size 12 and
                // CapHeight 700 give 12 * 700 / 1000 = 8.4.
                return Size * capitalHeight / 1000;
            }
        }

        /// <summary>
        /// Line height is taken as the font size itself, with no leading added.
        /// </summary>
        internal override double LineHeight
        {
            get
            {
                return Size;
            }
        }

        internal override bool IsSimpleFont
        {
            get
            {
                return true;
            }
        }

        internal override byte[] EncodeText(string propStoreID)
        {
            // Wraps the escaped text in parentheses to form a PDF literal string before byte
            // encoding.
            propStoreID = "(" + EscapeText(propStoreID) + ")";
            return encoding.Encode(propStoreID);
        }

        internal override double GetCharacterWidth(char propStoreID)
        {
            // Only the first encoded byte is used as the table index.
            byte[] encoded = NetworkToken.Instance.Encode(propStoreID.ToString());
            double width = 0.0;

            // Guards against a missing table; any index that fails the check yields width 0.
            if (urlHandle != null && encoded[0] < urlHandle.Length)
            {
                width = urlHandle[encoded[0]];
            }

            return width;
        }

        #endregion
    }
}
