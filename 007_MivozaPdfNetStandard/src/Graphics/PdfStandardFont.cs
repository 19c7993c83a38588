/*
 * Represents a standard or extended font face as a PdfFont that carries its PDF font dictionary,
 * its encoding, its metrics and its character widths. The selected face drives everything.
 * Whenever it changes, CreateFontDictionary rebuilds the dictionary, picks the encoding and then
 * calls InitializeMetrics, keeping the three in step. Face values below 100 are served from the
 * DomainCollection tables and NetworkToken encoding. Face values of 100 or more are handed to a
 * BookmarkToken, which then answers width, ascent, line height, simple-font and encoding queries.
 * Bold and Italic are read from the face, and setting them swaps the face for its counterpart
 * within the same family.
 */
using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics
{
    public class PdfStandardFont : PdfFont
    {
        /// <summary>
        /// CreateFontDictionary sets this for face values of 100 or more and clears it for smaller
        /// ones. Every face-dependent member below branches on whether it is null.
        /// </summary>
        private BookmarkToken extendedFont;
        /// <summary>
        /// The face's integer value is the row index into every DomainCollection table for table
        /// faces. It also decides, at 100, whether BookmarkToken takes over.
        /// </summary>
        private PdfStandardFontFace fontFace;

        /// <summary>
        /// Wraps a dictionary taken from an existing document. The given dictionary is kept as it
        /// is rather than rebuilt; only the face is derived from /BaseFont. A name outside the
        /// fourteen cases below, or a missing /BaseFont, leaves fontFace at the enum's default
        /// value. extendedFont is never set on this path, so metrics always come from the tables.
        /// </summary>
        internal PdfStandardFont(PdfCosDictionary fontDictionary)
        {
            this.FontDictionary = fontDictionary;
            string baseFont = fontDictionary.GetKeyValueAsString("/BaseFont", null);
            if (baseFont == "/Helvetica")
            {
                this.fontFace = PdfStandardFontFace.Helvetica;
            }
            else if (baseFont == "/Helvetica-Bold")
            {
                this.fontFace = PdfStandardFontFace.HelveticaBold;
            }
            else if (baseFont == "/Helvetica-Oblique")
            {
                this.fontFace = PdfStandardFontFace.HelveticaItalic;
            }
            else if (baseFont == "/Helvetica-BoldOblique")
            {
                this.fontFace = PdfStandardFontFace.HelveticaBoldItalic;
            }
            else if (baseFont == "/Times-Roman")
            {
                this.fontFace = PdfStandardFontFace.TimesRoman;
            }
            else if (baseFont == "/Times-Bold")
            {
                this.fontFace = PdfStandardFontFace.TimesRomanBold;
            }
            else if (baseFont == "/Times-Italic")
            {
                this.fontFace = PdfStandardFontFace.TimesRomanItalic;
            }
            else if (baseFont == "/Times-BoldItalic")
            {
                this.fontFace = PdfStandardFontFace.TimesRomanBoldItalic;
            }
            else if (baseFont == "/Courier")
            {
                this.fontFace = PdfStandardFontFace.Courier;
            }
            else if (baseFont == "/Courier-Bold")
            {
                this.fontFace = PdfStandardFontFace.CourierBold;
            }
            else if (baseFont == "/Courier-Oblique")
            {
                this.fontFace = PdfStandardFontFace.CourierItalic;
            }
            else if (baseFont == "/Courier-BoldOblique")
            {
                this.fontFace = PdfStandardFontFace.CourierBoldItalic;
            }
            else if (baseFont == "/Symbol")
            {
                this.fontFace = PdfStandardFontFace.Symbol;
            }
            else if (baseFont == "/ZapfDingbats")
            {
                this.fontFace = PdfStandardFontFace.ZapfDingbats;
            }

            // Must run after the face is chosen, because InitializeMetrics indexes the tables by
            // it.
            this.InitializeMetrics();
        }

        /// <summary>
        /// The default font is Helvetica at size 10.
        /// </summary>
        public PdfStandardFont()
          : this(PdfStandardFontFace.Helvetica, 10)
        {
        }

        /// <summary>
        /// Size is assigned before the dictionary is built because CreateFontDictionary passes it
        /// to BookmarkToken for extended faces. The face is written to the field and the build is
        /// called directly, so the dictionary is built even when the face equals the field's
        /// default. Going through FontFace would skip the build in that case.
        /// </summary>
        public PdfStandardFont(PdfStandardFontFace fontFace, double size)
        {
            this.Size = size;
            this.fontFace = fontFace;
            this.Underline = false;
            this.Strikethrough = false;
            this.FontDictionary = this.CreateFontDictionary();
        }

        /// <summary>
        /// Copies face, size and style flags from font, then builds a fresh dictionary, encoding
        /// and metrics rather than reusing the source's. Italic and Bold are set after the face is
        /// already copied. Their setters therefore find no face to change and only pass the flags
        /// on to the base class.
        /// </summary>
        public PdfStandardFont(PdfStandardFont font)
        {
            this.Size = font.Size;
            this.fontFace = font.FontFace;
            this.Italic = font.Italic;
            this.Bold = font.Bold;
            this.Underline = font.Underline;
            this.Strikethrough = font.Strikethrough;
            this.FontDictionary = this.CreateFontDictionary();
        }

        /// <summary>
        /// Assigning a different face rebuilds the dictionary, encoding and metrics. Assigning the
        /// current face does nothing.
        /// </summary>
        public PdfStandardFontFace FontFace
        {
            get
            {
                return this.fontFace;
            }

            set
            {
                if (this.fontFace != value)
                {
                    this.fontFace = value;
                    this.FontDictionary = this.CreateFontDictionary();
                }
            }
        }

        public override bool Bold
        {
            get
            {
                // Starts from true and clears it only for the eight non-bold faces listed. Any
                // other face, such as HelveticaBold or an extended face value, reads as bold.
                bool isBold = true;
                switch (this.fontFace)
                {
                    case PdfStandardFontFace.Helvetica:
                        isBold = false;
                        break;
                    case PdfStandardFontFace.HelveticaItalic:
                        isBold = false;
                        break;
                    case PdfStandardFontFace.TimesRoman:
                        isBold = false;
                        break;
                    case PdfStandardFontFace.TimesRomanItalic:
                        isBold = false;
                        break;
                    case PdfStandardFontFace.Courier:
                        isBold = false;
                        break;
                    case PdfStandardFontFace.CourierItalic:
                        isBold = false;
                        break;
                    case PdfStandardFontFace.Symbol:
                        isBold = false;
                        break;
                    case PdfStandardFontFace.ZapfDingbats:
                        isBold = false;
                        break;
                }

                return isBold;
            }

            set
            {
                // The flag is passed to the base class first, whatever happens to the face.
                base.Bold = value;
                PdfStandardFontFace newFace = this.fontFace;
                // Each family maps to its bold or regular counterpart and keeps its italic state.
                // TimesRomanItalic set to true becomes TimesRomanBoldItalic, and HelveticaBold set
                // to false becomes Helvetica. Symbol, ZapfDingbats and any face not listed keep
                // their face.
                switch (this.fontFace)
                {
                    case PdfStandardFontFace.Helvetica:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.HelveticaBold;
                        }

                        break;
                    case PdfStandardFontFace.HelveticaBold:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.Helvetica;
                        }

                        break;
                    case PdfStandardFontFace.HelveticaItalic:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.HelveticaBoldItalic;
                        }

                        break;
                    case PdfStandardFontFace.HelveticaBoldItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.HelveticaItalic;
                        }

                        break;
                    case PdfStandardFontFace.Courier:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.CourierBold;
                        }

                        break;
                    case PdfStandardFontFace.CourierBold:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.Courier;
                        }

                        break;
                    case PdfStandardFontFace.CourierItalic:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.CourierBoldItalic;
                        }

                        break;
                    case PdfStandardFontFace.CourierBoldItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.CourierItalic;
                        }

                        break;
                    case PdfStandardFontFace.TimesRoman:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.TimesRomanBold;
                        }

                        break;
                    case PdfStandardFontFace.TimesRomanBold:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.TimesRoman;
                        }

                        break;
                    case PdfStandardFontFace.TimesRomanItalic:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.TimesRomanBoldItalic;
                        }

                        break;
                    case PdfStandardFontFace.TimesRomanBoldItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.TimesRomanItalic;
                        }

                        break;
                    case PdfStandardFontFace.Symbol:
                        newFace = this.fontFace;
                        break;
                    case PdfStandardFontFace.ZapfDingbats:
                        newFace = this.fontFace;
                        break;
                }

                // Assigning through FontFace rather than the field rebuilds the dictionary,
                // encoding and metrics for the new face. When the face is unchanged, nothing is
                // rebuilt.
                if (newFace != this.fontFace)
                {
                    this.FontFace = newFace;
                }
            }
        }

        public override bool Italic
        {
            get
            {
                // Starts from true and clears it only for the eight non-italic faces listed. Any
                // other face, such as CourierBoldItalic or an extended face value, reads as
                // italic.
                bool isItalic = true;
                switch (this.fontFace)
                {
                    case PdfStandardFontFace.Helvetica:
                        isItalic = false;
                        break;
                    case PdfStandardFontFace.HelveticaBold:
                        isItalic = false;
                        break;
                    case PdfStandardFontFace.TimesRoman:
                        isItalic = false;
                        break;
                    case PdfStandardFontFace.TimesRomanBold:
                        isItalic = false;
                        break;
                    case PdfStandardFontFace.Courier:
                        isItalic = false;
                        break;
                    case PdfStandardFontFace.CourierBold:
                        isItalic = false;
                        break;
                    case PdfStandardFontFace.Symbol:
                        isItalic = false;
                        break;
                    case PdfStandardFontFace.ZapfDingbats:
                        isItalic = false;
                        break;
                }

                return isItalic;
            }

            set
            {
                base.Italic = value;
                PdfStandardFontFace newFace = this.fontFace;
                // Mirrors the Bold setter along the other axis and keeps the bold state.
                // CourierBold set to true becomes CourierBoldItalic, and TimesRomanItalic set to
                // false becomes TimesRoman. Symbol, ZapfDingbats and unlisted faces stay as they
                // are.
                switch (this.fontFace)
                {
                    case PdfStandardFontFace.Helvetica:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.HelveticaItalic;
                        }

                        break;
                    case PdfStandardFontFace.HelveticaBold:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.HelveticaBoldItalic;
                        }

                        break;
                    case PdfStandardFontFace.HelveticaItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.Helvetica;
                        }

                        break;
                    case PdfStandardFontFace.HelveticaBoldItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.HelveticaBold;
                        }

                        break;

                    case PdfStandardFontFace.Courier:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.CourierItalic;
                        }

                        break;
                    case PdfStandardFontFace.CourierBold:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.CourierBoldItalic;
                        }

                        break;
                    case PdfStandardFontFace.CourierItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.Courier;
                        }

                        break;
                    case PdfStandardFontFace.CourierBoldItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.CourierBold;
                        }

                        break;

                    case PdfStandardFontFace.TimesRoman:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.TimesRomanItalic;
                        }

                        break;
                    case PdfStandardFontFace.TimesRomanBold:
                        if (value)
                        {
                            newFace = PdfStandardFontFace.TimesRomanBoldItalic;
                        }

                        break;
                    case PdfStandardFontFace.TimesRomanItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.TimesRoman;
                        }

                        break;
                    case PdfStandardFontFace.TimesRomanBoldItalic:
                        if (!value)
                        {
                            newFace = PdfStandardFontFace.TimesRomanBold;
                        }

                        break;

                    case PdfStandardFontFace.Symbol:
                        newFace = this.fontFace;
                        break;
                    case PdfStandardFontFace.ZapfDingbats:
                        newFace = this.fontFace;
                        break;
                }

                // Same rebuild rule as the Bold setter: only a changed face goes through FontFace.
                if (newFace != this.fontFace)
                {
                    this.FontFace = newFace;
                }
            }
        }

        /// <summary>
        /// For table faces, the character is encoded with the shared NetworkToken instance. Its
        /// first byte is the index into the face's row of DomainCollection.codeWidths, and the raw
        /// table entry is returned without scaling by Size. Extended faces answer through
        /// BookmarkToken.GetCjkCharWidth.
        /// </summary>
        internal override double GetCharacterWidth(char ch)
        {
            if (this.extendedFont == null)
            {
                byte[] codes = NetworkToken.Instance.Encode(ch.ToString());
                return DomainCollection.codeWidths[(int)this.fontFace][(int)codes[0]];
            }

            return this.extendedFont.GetCjkCharWidth(ch);
        }

        internal override double Ascent
        {
            get
            {
                if (this.extendedFont == null)
                {
                    // Takes the face's addressCache entry, divides it by 1000 and multiplies by
                    // Size. An entry of 700 at Size 12 gives 8.4.
                    return this.Size * DomainCollection.addressCache[(int)this.fontFace] / 1000d;
                }

                return this.extendedFont.Ascent;
            }
        }

        internal override double LineHeight
        {
            get
            {
                if (this.extendedFont == null)
                {
                    // Table faces use the font size itself as the line height.
                    return this.Size;
                }

                return this.extendedFont.LineHeight;
            }
        }

        internal override bool IsSimpleFont
        {
            get
            {
                if (this.extendedFont == null)
                {
                    // Table faces always report a simple font. Extended faces report
                    // BookmarkToken's own value.
                    return true;
                }

                return this.extendedFont.IsSimpleFont;
            }
        }

        /// <summary>
        /// Rebuilds the face-dependent state in this order: extendedFont, the dictionary, the
        /// encoding and finally the metrics. Metrics must come last because InitializeMetrics
        /// branches on extendedFont. Face values below 100 get a Type1 dictionary. Values of 100 or
        /// more take their dictionary and metrics from a new BookmarkToken built for the current
        /// Size.
        /// </summary>
        private PdfCosDictionaryContainer CreateFontDictionary()
        {
            PdfCosDictionaryContainer fontDictionary = null;
            int faceIndex = (int)this.fontFace;
            if (faceIndex < 100)
            {
                // Cleared so that a font switched from an extended face back to a table face stops
                // delegating to the old BookmarkToken.
                this.extendedFont = null;
                fontDictionary = new PdfCosDictionaryContainer();
                fontDictionary[PdfNames.Type] = Mivoza.Pdf.Core.PdfNames.Font;
                fontDictionary[PdfNames.Subtype] = Mivoza.Pdf.Core.PdfNames.Type1;
                // Only face values below 12 get a /WinAnsiEncoding entry. Values from 12 to 99
                // have no /Encoding entry in the dictionary.
                if (faceIndex < 12)
                {
                    fontDictionary[PdfNames.Encoding] = Mivoza.Pdf.Core.PdfNames.WinAnsiEncoding;
                }

                // The table name is used whole as the /BaseFont name object.
                fontDictionary[PdfNames.BaseFont] = new PdfCosName(DomainCollection.baseFontNames[faceIndex]);
                this.encoding = new NetworkToken();
            }
            else
            {
                this.extendedFont = new BookmarkToken(this.fontFace, this.Size);
                // The as cast yields null if BookmarkToken exposes a dictionary of another type.
                fontDictionary = this.extendedFont.FontDictionary as PdfCosDictionaryContainer;
                this.encoding = new EmulatorDesigner();
            }

            this.InitializeMetrics();
            return fontDictionary;
        }

        /// <summary>
        /// Table faces take every metric from DomainCollection at the face's row. These are the
        /// same columns CreateFromFontDictionary reads on its built-in path. Extended faces reuse
        /// BookmarkToken.Metrics.
        /// </summary>
        private void InitializeMetrics()
        {
            if (this.extendedFont == null)
            {
                int faceIndex = (int)this.fontFace;
                // Drops the first character of the stored name, the same string
                // CreateFontDictionary writes whole as the /BaseFont name.
                string name = DomainCollection.baseFontNames[faceIndex].Substring(1);
                double[] boundingBox = DomainCollection.windowCount[faceIndex];
                double ascent = DomainCollection.captionPosition[faceIndex];
                double descent = DomainCollection.sessionSet[faceIndex];
                // Leading, both stems and maximum width have no table source here and are 0.
                double leading = 0;
                double capHeight = DomainCollection.addressCache[faceIndex];
                double xHeight = DomainCollection.childVersion[faceIndex];
                double stemV = 0;
                double stemH = 0;
                double averageWidth = DomainCollection.messageHandle[faceIndex];
                double maxWidth = 0;
                this.fontMetrics = new PdfFontMetrics(name, ascent, descent, leading, capHeight, xHeight, stemV, stemH, averageWidth, maxWidth, boundingBox);
            }
            else
            {
                this.fontMetrics = this.extendedFont.Metrics;
            }
        }

        internal override byte[] EncodeText(string text)
        {
            if (this.extendedFont == null)
            {
                // Wraps the escaped text in parentheses, the PDF literal string form, and encodes
                // the result, parentheses included, with the shared NetworkToken. Extended faces
                // produce their own bytes through BookmarkToken.
                text = "(" + EscapeText(text) + ")";
                return NetworkToken.Instance.Encode(text);
            }

            return this.extendedFont.EncodeText(text);
        }
    }
}
